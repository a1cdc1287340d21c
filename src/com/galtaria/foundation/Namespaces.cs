// Namespaces that the channel and network contracts import; they hold no types.
namespace com.galtaria.foundation.collection
{
}

namespace com.galtaria.foundation.diagnostics
{
}
