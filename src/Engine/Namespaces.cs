// Namespaces that the particle actions import; they hold no types.
namespace Engine.BaseData
{
}

namespace Engine.Data
{
}

namespace Engine.Graphics
{
}

namespace Engine.World
{
}

namespace Engine.World.Entity
{
}
