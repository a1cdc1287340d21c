using Engine.Base;

namespace com.galtaria.foundation.log
{
    /// <summary>
    /// The foundation's log: lines go to Engine.Base.Log, prefixed with the sender's type.
    /// </summary>
    public static class LogService
    {
        public static void Info(object sender, string format, params object[] args)
        {
            Log.Instance.Info(sender.GetType().Name + ": " + format, args);
        }

        public static void Warn(object sender, string format, params object[] args)
        {
            Log.Instance.Warn(sender.GetType().Name + ": " + format, args);
        }
    }
}
