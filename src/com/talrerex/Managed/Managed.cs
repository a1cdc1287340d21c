// The engine's managed namespace, named by IScene.cs's usings; nothing in it is used yet.
namespace com.talrerex.Managed
{
}
