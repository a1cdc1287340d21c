using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Device;

namespace Engine.Scene.Light
{
    /// <summary>
    /// The engine's directional light: it shines along its transform's forward axis, reaches
    /// everything, and keeps the shadow matrix LisPSM fits for a view.
    /// </summary>
    public class DirectionalLight : IDirectionalLight, ILightEx
    {
        private Matrix transform = Matrix.Identity;
        private Matrix shadowMatrix = Matrix.Identity;
        private Vector3 color = Vector3.One;

        public bool EnableShadow { get; set; }

        public float DepthBias { get; set; }

        public Matrix ShadowMatrix
        {
            get { return this.shadowMatrix; }
        }

        public void Update(float deltaTime)
        {
        }

        public LightCategory GetCategory()
        {
            return LightCategory.Directional;
        }

        public int GetDetailedTypeHandle()
        {
            return (int)LightCategory.Directional;
        }

        /// <summary>
        /// A directional light has no bounding sphere.
        /// </summary>
        public bool GetSphere(out Sphere sphere)
        {
            sphere = new Sphere();
            return false;
        }

        public bool IsAffact(Sphere sphere)
        {
            return true;
        }

        public bool IsAffact(AABB aabb)
        {
            return true;
        }

        public bool IsAffact(ref Sphere sphere)
        {
            return true;
        }

        public bool IsAffact(ref AABB aabb)
        {
            return true;
        }

        public void SetTransform(Matrix transform)
        {
            this.transform = transform;
        }

        public Matrix GetTransform()
        {
            return this.transform;
        }

        public void SetColor(ref Vector3 color)
        {
            this.color = color;
        }

        /// <summary>
        /// The direction the light travels, w = 0.
        /// </summary>
        public void GetLightVector(ref Vector4 vector)
        {
            Vector3 direction;
            this.GetDirection(out direction);
            vector = new Vector4(direction, 0f);
        }

        public void GetLightColor(ref Vector4 color)
        {
            color = new Vector4(this.color, 1f);
        }

        public void GetLightRange(ref float nearRange, ref float farRange)
        {
            nearRange = 0f;
            farRange = float.MaxValue;
        }

        public ulong GetLightCode()
        {
            return (ulong)LightCategory.Directional;
        }

        public void GetDirection(out Vector3 direction)
        {
            direction = Vector3.Normalize(this.transform.Forward);
        }

        /// <summary>
        /// Keeps the previous matrix when LisPSM finds nothing to focus on.
        /// </summary>
        public void UpdateShadowMatrix(ViewState viewState, LisPSM lisPSM)
        {
            Vector3 direction;
            this.GetDirection(out direction);
            lisPSM.CalculateShadowMatrix(viewState, ref direction, ref this.shadowMatrix);
        }

        /// <summary>
        /// Nothing is held on the device: drawing reads GetLightVector and GetLightColor.
        /// </summary>
        public void UploadParameters(DeviceManager deviceManager)
        {
        }
    }
}
