// Stand-in for XNA 4.0 Storage (Microsoft.Xna.Framework.Storage), which MonoGame DesktopGL lacks:
// the game keeps a StorageDevice field and never opens one; saves are plain files.
namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
    }
}
