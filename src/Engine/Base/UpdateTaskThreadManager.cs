using System.Collections.Generic;
using System.Threading;

namespace Engine.Base
{
    /// <summary>
    /// The worker threads that must end before the program does: each is waited for (a short
    /// while) when they are released.
    /// </summary>
    public class UpdateTaskThreadManager
    {
        public const int JoinTimeoutMilliseconds = 2000;

        public static readonly UpdateTaskThreadManager Instance = new UpdateTaskThreadManager();

        private readonly List<Thread> threads = new List<Thread>();

        public void Add(Thread thread)
        {
            lock (this.threads)
            {
                this.threads.Add(thread);
            }
        }

        public void ReleaseAllThread()
        {
            lock (this.threads)
            {
                foreach (Thread thread in this.threads)
                {
                    thread.Join(JoinTimeoutMilliseconds);
                }
                this.threads.Clear();
            }
        }
    }
}
