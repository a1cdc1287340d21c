using System;
using System.Diagnostics;

namespace Engine.Base
{
    /// <summary>
    /// Writes one line per message (level, category, text) to standard output.
    /// </summary>
    public class Log
    {
        public enum Category
        {
            General,
            IO,
        }

        public static readonly Log Instance = new Log();

        private readonly Stopwatch tick = Stopwatch.StartNew();

        public void Info(string format, params object[] args)
        {
            Write("Info", Category.General, format, args);
        }

        public void Warn(string format, params object[] args)
        {
            Write("Warn", Category.General, format, args);
        }

        public void Error(string format, params object[] args)
        {
            Write("Error", Category.General, format, args);
        }

        public void Error(Category category, string format, params object[] args)
        {
            Write("Error", category, format, args);
        }

        /// <summary>
        /// Milliseconds since the previous call; the timer restarts.
        /// </summary>
        public long EndTick()
        {
            long elapsed = this.tick.ElapsedMilliseconds;
            this.tick.Restart();
            return elapsed;
        }

        private void Write(string level, Category category, string format, object[] args)
        {
            // Without arguments the text is written as it is: messages may hold braces.
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            lock (this)
            {
                Console.WriteLine("[{0}] {1}: {2}", level, category, text);
            }
        }
    }
}
