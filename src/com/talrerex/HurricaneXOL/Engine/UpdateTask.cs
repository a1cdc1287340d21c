namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// The update task an actor runs on (IActor.GetTask).
    /// </summary>
    public class UpdateTask
    {
    }
}
