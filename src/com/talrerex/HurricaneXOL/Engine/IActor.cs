/*
 * Contract for a scene actor in a parent-child hierarchy. An actor has a name, children reached by
 * index and a parent. It holds local and global Matrix transforms, an owning scene and an enabled
 * flag, and its updates take a delta time and a ViewState.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface IActor
    {
        void SetName(string name);
        string GetName();
        int GetChildNum();
        IActor GetChild(int index);
        IActor GetParent();
        UpdateTask GetTask();

        void Update( float deltaTime, ViewState viewState);
        void UpdateFaceToCamera(ViewState viewState);
        void UpdatePositionToCamera(ViewState viewState);

        bool NeedCameraUpdate();
        void AddUpdateChild(IActor actor);

        void SetLocalTransform(Matrix local);
        Matrix GetLocalTransform();
        void SetGlobalTransform(Matrix global);
        Matrix GetGlobalTransform();

        int GetAttachPointNum();

        string GetAttachPointName(int index);
        int GetCurrentAttachPointIndexToParent();
        /// <summary>
        /// An actor attaches to its parent through an attach point chosen by name or by index;
        /// GetAttachPointIndexByID turns an int ID into that index.
        /// </summary>
        void AttachTo(IActor parent, string attachPointName);
        void AttachTo(IActor parent, int attachPointIndex);
        void DetachFromParent();

        void SetIScene(IScene scene);
        IScene GetIScene();
        void SetEnable(bool enable);
        bool IsEnabled();

        bool IsDescendantOf(IActor ancestor);

        bool IsVisible();

        string UserProperties { get; set; }

        Matrix GetGlobalTransformByAttachPoint( int attachPointIndex );

        int GetAttachPointIndexByID( int ID );
        
    }
}
