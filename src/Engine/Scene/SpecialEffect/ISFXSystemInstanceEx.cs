using Engine.Scene;

namespace Engine.Scene.SpecialEffect
{
    /// <summary>
    /// The engine side of an effect instance: hooks set on its nodes by index.
    /// </summary>
    public interface ISFXSystemInstanceEx
    {
        void SetRPC(int nodeIndex, SFXNodeInstanceRPC rpc);
        void SetTransformRPC(int nodeIndex, SFXNodeInstanceRPC rpc);
    }
}
