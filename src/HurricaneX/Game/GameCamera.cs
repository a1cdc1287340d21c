using System;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Microsoft.Xna.Framework;

namespace HurricaneX.Game
{
    /// <summary>
    /// The game camera: its view (position, direction, up, lens) and the settings the arena gives
    /// it; Z is up. Camera solutions and the director camera are kept as state (their data and the
    /// renderer are not rebuilt).
    /// </summary>
    public class GameCamera : IGameCamera
    {
        private readonly CameraView view = new CameraView();
        private Vector3 targetPosition;
        private Vector2 offset;
        private float rotationOffset;
        private float zoomFactor = 1f;
        private float targetHeight;
        private bool isInFocus;
        private GameCameraMode mode;
        private string solutionName;
        private int solutionIndex = -1;
        private PlatformCameraGroup[] platformSolutions;
        private FreeModeCameraGroup[] freeModeSolutions;
        private string platform;
        private string fixedMpSolution;
        private string fixedMpSolutionSP;
        private string directorCamera;
        private bool fightCameraAdjust;
        private int fightCameraAdjustId;
        private float multiplayerFovRatio = 1f;

        /// <summary>
        /// The camera's view, as the frame reads it.
        /// </summary>
        public CameraView GetView()
        {
            return this.view;
        }

        /// <summary>
        /// angle is pitch (up from the ground), yaw (about Z, from +X) and roll, in radians.
        /// </summary>
        public void SetState(ref Vector3 pos, ref Vector3 angle)
        {
            this.view.Position = pos;
            float pitchCos = (float)Math.Cos(angle.X);
            this.view.Direction = new Vector3(pitchCos * (float)Math.Cos(angle.Y), pitchCos * (float)Math.Sin(angle.Y), (float)Math.Sin(angle.X));
            Vector3 right = Vector3.Normalize(Vector3.Cross(this.view.Direction, Vector3.UnitZ));
            this.view.Up = Vector3.Transform(Vector3.Cross(right, this.view.Direction), Matrix.CreateFromAxisAngle(this.view.Direction, angle.Z));
        }

        public void SetFieldOfView(float fov)
        {
            this.view.FieldOfView = fov;
        }

        /// <summary>
        /// Screen position from (0, 0) top left to (1, 1) bottom right.
        /// </summary>
        public void GetScreenPosition(Vector3 pos, out Vector2 screenPos)
        {
            Vector4 clip = Vector4.Transform(new Vector4(pos, 1f), this.view.GetViewMatrix() * this.view.GetProjMatrix());
            screenPos = new Vector2((clip.X / clip.W + 1f) * 0.5f, (1f - clip.Y / clip.W) * 0.5f);
        }

        /// <summary>
        /// The point at the given height seen at a screen position (as GetScreenPosition gives);
        /// false when that ray does not come down to it.
        /// </summary>
        public bool GetSpacePosition(ref Vector2 pos, float height, out Vector3 coordinate)
        {
            Matrix inverse = Matrix.Invert(this.view.GetViewMatrix() * this.view.GetProjMatrix());
            Vector3 near = Vector3.Transform(new Vector3(pos.X * 2f - 1f, 1f - pos.Y * 2f, 0f), inverse);
            Vector3 far = Vector3.Transform(new Vector3(pos.X * 2f - 1f, 1f - pos.Y * 2f, 1f), inverse);
            float? distance = new Ray(near, Vector3.Normalize(far - near)).Intersects(new Plane(Vector3.UnitZ, -height));
            coordinate = distance.HasValue ? near + Vector3.Normalize(far - near) * distance.Value : Vector3.Zero;
            return distance.HasValue;
        }

        public bool SetMode(GameCameraMode mode, string solutionName, float transitionTime)
        {
            this.mode = mode;
            this.solutionName = solutionName;
            return true;
        }

        public bool SetMode(GameCameraMode mode, int solutionIndex, float transitionTime)
        {
            this.mode = mode;
            this.solutionIndex = solutionIndex;
            return true;
        }

        public void SetTargetPosition(ref Vector3 pos)
        {
            this.targetPosition = pos;
        }

        public void SetZoomFactor(float zoomFactor)
        {
            this.zoomFactor = zoomFactor;
        }

        public void SetOffset(Vector2 offset)
        {
            this.offset = offset;
        }

        public void SetRotationOffset(float rotationOffset)
        {
            this.rotationOffset = rotationOffset;
        }

        /// <summary>
        /// The heading the camera looks along, in radians about Z from +X.
        /// </summary>
        public float Direction
        {
            get { return (float)Math.Atan2(this.view.Direction.Y, this.view.Direction.X); }
        }

        public Vector3 Position
        {
            get { return this.view.Position; }
        }

        public float TargetHeight
        {
            set { this.targetHeight = value; }
        }

        public float AspectRatio
        {
            get { return this.view.AspectRatio; }
            set { this.view.AspectRatio = value; }
        }

        public Vector2 Offset
        {
            get { return this.offset; }
        }

        public float ZoomFactor
        {
            get { return this.zoomFactor; }
        }

        public int FightTargetID { get; set; }

        public float BossHeight { get; set; }

        public float BaseHeight { get; set; }

        public bool IsInFocus
        {
            get { return this.isInFocus; }
        }

        public void EnableFocusTarget(float focusFactor, float focusHeight)
        {
            this.isInFocus = true;
        }

        public void DisableFocus(float focusRecoverFactor)
        {
            this.isInFocus = false;
        }

        /// <summary>
        /// Position in 1280×720 screen pixels; true when in front of the camera and on screen.
        /// </summary>
        public bool TestScreenPosition(Vector3 pos, out int screenX, out int screenY)
        {
            return this.TestScreenPosition(pos, 1f, out screenX, out screenY);
        }

        /// <summary>
        /// factor scales the position from the centre before the on-screen test, so a smaller one
        /// lets points further out pass.
        /// </summary>
        public bool TestScreenPosition(Vector3 pos, float factor, out int screenX, out int screenY)
        {
            Vector2 screen;
            this.GetScreenPosition(pos, out screen);
            screenX = (int)(screen.X * 1280f);
            screenY = (int)(screen.Y * 720f);
            Vector2 fromCentre = (screen - new Vector2(0.5f)) * factor;
            return Vector3.Dot(pos - this.view.Position, this.view.Direction) > 0f && Math.Abs(fromCentre.X) <= 0.5f && Math.Abs(fromCentre.Y) <= 0.5f;
        }

        /// <summary>
        /// Whether an upright body of the radius and height standing at pos is in the view.
        /// </summary>
        public bool IsInCameraSight(ref Vector3 pos, float radius, float height)
        {
            BoundingBox body = new BoundingBox(pos - new Vector3(radius, radius, 0f), pos + new Vector3(radius, radius, height));
            return new BoundingFrustum(this.view.GetViewMatrix() * this.view.GetProjMatrix()).Intersects(body);
        }

        public bool IsInCameraSight(ref Vector3 pos, float zoomFactor, float radius, float height)
        {
            return this.IsInCameraSight(ref pos, radius, height);
        }

        /// <summary>
        /// Director shots are not played (their camera data is not rebuilt): a director camera
        /// is done on its next update.
        /// </summary>
        public void UpdateDirectorCamera(float deltaTime)
        {
            this.directorCamera = null;
        }

        public void SkipDirectorCamera(float fadeoutTime)
        {
            this.directorCamera = null;
        }

        public void SetDirectorCamera(string fileName)
        {
            this.directorCamera = fileName;
        }

        public bool DirectorModeDone
        {
            get { return this.directorCamera == null; }
        }

        public bool CharacterLightFollowCamera { get; set; }

        /// <summary>
        /// Character lighting belongs to the renderer, which is not rebuilt.
        /// </summary>
        public void RefreshCharacterLight()
        {
        }

        public Vector3 GetCamDirection()
        {
            return this.view.Direction;
        }

        public global::Engine.Func1<float, bool> UpdateHook { get; set; }

        public void RebuildSolution(string platformName, PlatformCameraGroup[] cameraGroup)
        {
            this.platform = platformName;
            this.platformSolutions = cameraGroup;
        }

        public void RebuildSolution(string platformName, FreeModeCameraGroup[] cameraGroup)
        {
            this.platform = platformName;
            this.freeModeSolutions = cameraGroup;
        }

        public void ClearSolutions()
        {
            this.platformSolutions = null;
            this.freeModeSolutions = null;
        }

        public void SetPlatform(string platform)
        {
            this.platform = platform;
        }

        public void SetFixedMpSolution(string FixedMpSolution, string fixedMpSolutionSP)
        {
            this.fixedMpSolution = FixedMpSolution;
            this.fixedMpSolutionSP = fixedMpSolutionSP;
        }

        /// <summary>
        /// An enabled clip range becomes the view's near and far planes.
        /// </summary>
        public bool EnableAutoClip(bool enable, Vector2 clipRange, bool enableSP, Vector2 clipRangeSP)
        {
            if (enable)
                this.view.ClipRange = clipRange;
            return true;
        }

        public void ToggleFightCamera(bool enableAdjust, int adjustId)
        {
            this.fightCameraAdjust = enableAdjust;
            this.fightCameraAdjustId = adjustId;
        }

        public void SetMultiplayerAdjust(float fovRatio)
        {
            this.multiplayerFovRatio = fovRatio;
        }

        /// <summary>
        /// Back to the arena's default mode, unzoomed, unfocused, with no offsets; solutions stay.
        /// </summary>
        public void Restart()
        {
            this.mode = GameCameraMode.Default;
            this.zoomFactor = 1f;
            this.offset = Vector2.Zero;
            this.rotationOffset = 0f;
            this.isInFocus = false;
            this.directorCamera = null;
        }

        /// <summary>
        /// Writes the view into a scene view state (eye, direction, matrices, lens).
        /// </summary>
        public void FillViewState(ViewState viewState)
        {
            viewState.eye = this.view.Position;
            viewState.dir = this.view.Direction;
            viewState.up = this.view.Up;
            viewState.view = this.view.GetViewMatrix();
            viewState.proj = this.view.GetProjMatrix();
            viewState.viewProj = viewState.view * viewState.proj;
            viewState.invView = Matrix.Invert(viewState.view);
            viewState.invViewProj = Matrix.Invert(viewState.viewProj);
            viewState.fovy = this.view.FieldOfView;
            viewState.aspect = this.view.AspectRatio;
            viewState.clipRange = this.view.ClipRange;
        }
    }

    /// <summary>
    /// Where a camera stands and looks, and its lens.
    /// </summary>
    public class CameraView
    {
        public Vector3 Position = Vector3.Zero;
        public Vector3 Direction = Vector3.UnitX;
        public Vector3 Up = Vector3.UnitZ;
        public float FieldOfView = MathHelper.PiOver4;
        public float AspectRatio = 16f / 9f;
        public Vector2 ClipRange = new Vector2(0.1f, 1000f);

        public Matrix GetViewMatrix()
        {
            return Matrix.CreateLookAt(this.Position, this.Position + this.Direction, this.Up);
        }

        public Matrix GetProjMatrix()
        {
            return Matrix.CreatePerspectiveFieldOfView(this.FieldOfView, this.AspectRatio, this.ClipRange.X, this.ClipRange.Y);
        }
    }
}
