namespace Engine.Scene
{
    /// <summary>
    /// Renderer handles that visible sets hold: a primitive, a light and a reflection plane.
    /// </summary>
    public interface IPrimitiveHandle
    {
    }

    public interface ILightHandle
    {
    }

    public interface IReflectPlaneHandle
    {
    }
}
