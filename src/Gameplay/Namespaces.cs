// Namespaces MainGame imports that hold nothing it uses.
namespace hurricane_boot
{
}

namespace Win32
{
}

namespace LevelEditor
{
}

namespace com.talrerex.HurricaneXOL.Entity
{
}

namespace Engine.Scene.Actor
{
}
