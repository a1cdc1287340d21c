/*
 * Keeps 32 on/off flags in one uint. It sets and tests bits with the shared single-bit mask table
 * that Flag64 builds, so the constructor first makes sure that table exists.
 */
namespace Engine.Base
{
    [System.Serializable]
    public class Flag32
    {
        private uint m_Data;

        public Flag32()
        {
            Flag64.Flag64Init();
        }

        public void SetAllFlag(bool enabled)
        {
            m_Data = enabled ? 0xFFFFFFFFu : 0u;
        }

        /// <summary>
        /// The index must be 0 to 31, the size of the mask table.
        /// </summary>
        public void SetFlag(int index, bool enabled)
        {
            if (enabled)
                m_Data = m_Data | Flag64.bitFlags[index];
            else
                m_Data = m_Data & ~Flag64.bitFlags[index];
        }

        public bool IsFlagEnabled(int index)
        {
            return (m_Data & Flag64.bitFlags[index]) != 0u;
        }

        public uint Data
        {
            get
            {
                return m_Data;
            }
        }

        public void Init(uint data)
        {
            m_Data = data;
        }
    }
}
