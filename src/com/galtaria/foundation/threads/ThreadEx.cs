using System.Threading;

namespace com.galtaria.foundation.threads
{
    /// <summary>
    /// A worker thread that calls its step until stopped; each step returns the milliseconds to
    /// sleep before the next one.
    /// </summary>
    public class ThreadEx
    {
        private readonly Thread thread;
        private volatile bool stopped;

        public ThreadEx(ParamedReturnDelegate<int> step)
        {
            this.thread = new Thread(() =>
            {
                while (!this.stopped)
                {
                    int sleep = step();
                    if (!this.stopped)
                        Thread.Sleep(sleep);
                }
            });
            this.thread.IsBackground = true;
        }

        public void Start()
        {
            this.thread.Start();
        }

        /// <summary>
        /// Ends the loop and waits for the thread, unless called from the thread itself.
        /// </summary>
        public void Stop()
        {
            this.stopped = true;
            if (Thread.CurrentThread != this.thread)
                this.thread.Join();
        }
    }
}
