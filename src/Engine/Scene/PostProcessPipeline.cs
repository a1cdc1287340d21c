namespace Engine.Scene
{
    /// <summary>
    /// A post-process pipeline that special effects take from a pool; it holds no pass.
    /// </summary>
    public class PostProcessPipeline
    {
    }
}
