/*
 * Atomically increments a shared static counter to issue integer IDs, so the first ID returned is
 * 2.
 */
namespace HurricaneX
{
    public class GameObjectIDSystem
    {
        static object m_locker = new object();
        static int m_nextID = 1;

        public static int GenerateNewID()
        {
            return System.Threading.Interlocked.Increment(ref m_nextID);
        }
    }
}
