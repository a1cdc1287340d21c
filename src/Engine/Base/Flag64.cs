/*
 * Keeps 64 on/off flags in two uints: indices 0 to 31 map to the low word, and indices 32 to 63
 * map to the high word at index minus 32. Flag64 and Flag32 both read bits from one static mask
 * table, which is built the first time either constructor runs. Init and the High and Low getters
 * let the raw words be saved and restored as a pair.
 */
namespace Engine.Base
{
    public class Flag64
    {
        /// <summary>
        /// This table is shared by every instance; entry i holds only bit i, so 32 entries cover
        /// one uint.
        /// </summary>
        public static uint[] bitFlags;

        private uint m_High;
        private uint m_Low;

        public Flag64()
        {
            Flag64Init();
        }

        public static void Flag64Init()
        {
            // A table that already exists is left as it is, so later constructors do no work here.
            if (bitFlags == null)
            {
                bitFlags = new uint[32];
                uint bit = 1u;
                for (int i = 0; i < bitFlags.Length; i++)
                {
                    bitFlags[i] = bit;
                    // Doubling shifts the single bit left by one, giving 1, 2, 4 and so on up to
                    // the top bit at entry 31.
                    bit += bit;
                }
            }
        }

        public void SetAllFlag(bool enabled)
        {
            m_High = enabled ? 0xFFFFFFFFu : 0u;
            m_Low = enabled ? 0xFFFFFFFFu : 0u;
        }

        public void SetFlag(int index, bool enabled)
        {
            if (index < 32)
            {
                if (enabled)
                    m_Low = m_Low | bitFlags[index];
                else
                    m_Low = m_Low & ~bitFlags[index];
                return;
            }

            // Example: index 40 sets or clears bit 8 of the high word.
            if (enabled)
                m_High = m_High | bitFlags[index - 32];
            else
                m_High = m_High & ~bitFlags[index - 32];
        }

        public bool IsFlagEnabled(int index)
        {
            if (index < 32)
            {
                return (m_Low & bitFlags[index]) != 0u;
            }
            return (m_High & bitFlags[index - 32]) != 0u;
        }

        public uint High
        {
            get
            {
                return m_High;
            }
        }

        public uint Low
        {
            get
            {
                return m_Low;
            }
        }

        public void Init(uint high, uint low)
        {
            m_High = high;
            m_Low = low;
        }
    }
}
