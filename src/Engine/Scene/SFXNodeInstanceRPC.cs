namespace Engine.Scene
{
    /// <summary>
    /// A script hook set on an effect node (SetRPC, SetTransformRPC); nothing invokes it yet.
    /// </summary>
    public delegate void SFXNodeInstanceRPC(int nodeIndex);
}
