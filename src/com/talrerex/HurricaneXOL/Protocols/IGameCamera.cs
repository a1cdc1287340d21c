using System.Linq;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Interface for game camera.
    /// </summary>
    public interface IGameCamera
    {
        /// <summary>
        /// Sets state of this camera.
        /// </summary>
        /// <param name="pos">position of camera in 3D coordinate</param>
        /// <param name="angle">camera's direction represented by pitch, yaw, roll. (shouldn't be zero)</param>
        void SetState(ref Vector3 pos, ref Vector3 angle);

        /// <summary>
        /// Sets field of view(FOV) of this camera.
        /// </summary>
        /// <param name="fov">ranges in 0.1 - 2.0</param>
        void SetFieldOfView(float fov);

        /// <summary>
        /// Transforms to convert world position to screen position.
        /// </summary>
        void GetScreenPosition(Vector3 pos, out Vector2 screenPos);

        /// <summary>
        /// Transforms to convert screen displaying position into a selected height to world coodinate system.
        /// </summary>
        bool GetSpacePosition(ref Vector2 pos, float height, out Vector3 coordinate);

        /// <summary>
        /// Changes camera's working mode.
        /// </summary>
        /// <param name="mode">camera's working mode to be assigned</param>
        /// <param name="solutionName">camera solution's name to be assigned</param>
        /// <param name="transitionTime">transition time to be changed</param>
        bool SetMode(GameCameraMode mode, string solutionName, float transitionTime);

        /// <summary>
        /// Index-based overload of SetMode. The index selects a solution instead of naming it.
        /// </summary>
        bool SetMode(GameCameraMode mode, int solutionIndex, float transitionTime);

        /// <summary>
        /// Sets target position of this camera.
        /// </summary>
        void SetTargetPosition(ref Vector3 pos);

        /// <summary>
        /// Sets zoom factor of this camera.
        /// </summary>
        /// <param name="zoomFactor">zoom factor, ranged in 0 &lt; factor &lt; 1</param>
        void SetZoomFactor(float zoomFactor);

        /// <summary>
        /// Sets 2D offset of this camera.
        /// </summary>
        void SetOffset(Vector2 offset);

        /// <summary>
        /// Sets 2D position offset of this camera.
        /// </summary>
        void SetRotationOffset(float rotationOffset);

        /// <summary>
        /// Gets ray direction.
        /// </summary>
        float Direction { get; }

        /// <summary>
        /// Gets camera position
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// Sets target height.
        /// </summary>
        float TargetHeight { set; }

        /// <summary>
        /// Gets and sets aspect ratio.
        /// </summary>
        float AspectRatio { get; set; }

        /// <summary>
        /// Gets and sets offset.
        /// </summary>
        Vector2 Offset { get; }

        /// <summary>
        /// Gets and sets zoom factor.
        /// </summary>
        float ZoomFactor { get; }

        // Obtains AI reference point.
        int FightTargetID { get; set; }

        /// <summary>
        /// Gets and sets base height of boss in this camera system.
        /// </summary>
        float BossHeight { get; set; }

        /// <summary>
        /// Gets and sets base height in this camera system.
        /// </summary>
        float BaseHeight { get; set; }

        /// <summary>
        /// Gets value whether it's in focus mode.
        /// </summary>
        bool IsInFocus { get; }

        /// <summary>
        /// Force to enable focus function so that it focus sepecfic target.
        /// </summary>
        /// <param name="focusFactor">How fast to zoom into focused target</param>
        /// <param name="focusHeight">SOme depth in ground</param>
        void EnableFocusTarget(float focusFactor, float focusHeight);

        /// <summary>
        /// Force to disable focus function so that this camera isn't in focus mode.
        /// </summary>
        /// <param name="focusRecoverFactor">if larger than 0, it's smooth recovery.</param>
        void DisableFocus(float focusRecoverFactor);

        /// <summary>
        /// Tests whether sepecific position is contained in camera frustum.
        /// </summary>
        /// <param name="pos">A sepecific position in 3D coordinate system.</param>
        /// <param name="screenX">Obtained screen position X.</param>
        /// <param name="screenY">Obtained screen position Y.</param>
        /// <returns>True if camera can project the position.</returns>
        bool TestScreenPosition(Vector3 pos, out int screenX, out int screenY);

        /// <summary>
        /// Tests whether sepecific position is contained in camera frustum.
        /// </summary>
        /// <param name="pos">A sepecific position in 3D coordinate system.</param>
        /// <param name="factor">Test factor in some ratio. the smaller, the more optimistc.</param>
        /// <param name="screenX">Obtained screen position X.</param>
        /// <param name="screenY">Obtained screen position Y.</param>
        /// <returns>True if camera can project the position.</returns>
        bool TestScreenPosition(Vector3 pos, float factor, out int screenX, out int screenY);

        /// <summary>
        /// Gets value whether sepecifc position with some radius in camera area.
        /// </summary>
        bool IsInCameraSight(ref Vector3 pos, float radius, float height);

        /// <summary>
        /// Gets value whether sepecifc position with some radius in camera area.
        /// </summary>
        bool IsInCameraSight(ref Vector3 pos, float zoomFactor, float radius, float height);

        /// <summary>
        /// Updates director camera.
        /// </summary>
        void UpdateDirectorCamera(float deltaTime);

        /// <summary>
        /// Skips current scene for fixed time.
        /// </summary>
        void SkipDirectorCamera(float fadeoutTime);

        /// <summary>
        /// Sets director camera for uploading the file.
        /// </summary>
        void SetDirectorCamera(string fileName);

        /// <summary>
        /// Gets value whether director camera finished uploading the file.
        /// </summary>
        bool DirectorModeDone { get; }

        /// <summary>
        /// Gets value whether character light follows camera's position.
        /// </summary>
        bool CharacterLightFollowCamera { get; set; }

        /// <summary>
        /// Change character's Lighting information from camera's view.
        /// </summary>
        void RefreshCharacterLight();

        /// <summary>
        /// Gets camera's direction vector.
        /// </summary>
        Vector3 GetCamDirection();

        /// <summary>
        /// Hook invoked with a float argument that returns a bool. Its meaning is set by the
        /// implementer.
        /// </summary>
        global::Engine.Func1<float, bool> UpdateHook { get; set; }

        /// <summary>
        /// 기존 카메라 솔루션 정보에 추가할 카메라 솔루션 정보를 더한다.
        /// </summary>
        /// <param name="platformName">PC, X360, PS3</param>
        /// <param name="cameraGroup">솔루션 정보</param>
        void RebuildSolution(string platformName, PlatformCameraGroup[] cameraGroup);

        /// <summary>
        /// Overload for free-mode camera groups, to pair with the Free camera mode.
        /// </summary>
        void RebuildSolution(string platformName, FreeModeCameraGroup[] cameraGroup);

        /// <summary>
        /// 기존 카메라 솔루션들을 포함한 모든 카메라 솔루션 정보를 제거한다.
        /// </summary>
        void ClearSolutions();

        /// <summary>
        /// ignore!!
        /// </summary>
        /// <param name="platform"></param>
        void SetPlatform(string platform);


        /// <summary>
        /// Supplies the solution names used by GameCameraMode.FixedMP, with a second "SP" variant.
        /// </summary>
        void SetFixedMpSolution(string FixedMpSolution, string fixedMpSolutionSP);

        /// <summary>
        /// Clip ranges come in two sets, the second with an "SP" suffix, each enabled separately.
        /// </summary>
        bool EnableAutoClip(bool enable, Vector2 clipRange, bool enableSP, Vector2 clipRangeSP);

        void ToggleFightCamera(bool enableAdjust, int adjustId);

        void SetMultiplayerAdjust(float fovRatio);

        /// <summary>
        /// Resets camera state. No rule is given here on whether solutions survive this call.
        /// </summary>
        void Restart();
    }
}
