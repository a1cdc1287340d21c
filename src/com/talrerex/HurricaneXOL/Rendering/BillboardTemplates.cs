namespace com.talrerex.HurricaneXOL.Rendering
{
    /// <summary>
    /// A billboard renderable; effect appearances keep its templates.
    /// </summary>
    public class BillboardRenderable
    {
        /// <summary>
        /// A billboard's drawing template.
        /// </summary>
        public class TemplateData
        {
        }

        /// <summary>
        /// A billboard tail's drawing template.
        /// </summary>
        public class TailTemplateData
        {
        }
    }

    /// <summary>
    /// A simple billboard renderable; effect appearances keep its template.
    /// </summary>
    public class BillboardSimpleRenderable
    {
        /// <summary>
        /// A simple billboard's drawing template.
        /// </summary>
        public class TemplateData
        {
        }
    }

    /// <summary>
    /// How an effect appearance turns to the camera.
    /// </summary>
    public enum FaceToCameraType
    {
        None
    }

    /// <summary>
    /// Light-group masks.
    /// </summary>
    public static class BuildInLitGroupUtility
    {
        public const uint MaskAll = 4294967295u;
    }
}
