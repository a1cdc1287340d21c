using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// The store side of the host: leaving the game.
    /// </summary>
    public interface IGameShop
    {
        void ExitGame();
    }

    /// <summary>
    /// The audio listener, placed each frame by the camera.
    /// </summary>
    public interface IGameListener
    {
        void SetState(ref Vector3 position, ref Vector3 forward, ref Vector3 velocity);
    }

    /// <summary>
    /// The arena's weather; the host returns it and no member is called.
    /// </summary>
    public interface IGameWeather
    {
    }

    /// <summary>
    /// A sound made by IGameEventHandler2.CreateSound; no member is called.
    /// </summary>
    public interface IGameSound
    {
    }

    /// <summary>
    /// A music track made by IGameEventHandler2.CreateMusic; no member is called.
    /// </summary>
    public interface IGameMusic
    {
    }

    /// <summary>
    /// A static scene mesh (the shadow disc, props).
    /// </summary>
    public interface IStaticMesh
    {
        void LoadActor(string name);
        void SetState(ref Vector3 position, float angle, ref Vector3 scale);
        void AttachToScene();
        void DeAttachToScene();
        void Release();
    }

    /// <summary>
    /// The graph the arena's path finder searches: nodes by id and the arcs between them.
    /// </summary>
    public interface IPathFinder
    {
        void Clearup();
        void AddNode(float x, float y, float z, int tag, System.Guid id);
        IArc AddArc(System.Guid from, System.Guid to, float weight);
    }
}
