namespace com.galtaria.foundation.buffer
{
    // A bit mapping shall be specified if the bit is set.

    // 1<<0     undefined
    // 1<<1     undefined
    // 1<<2     undefined
    // 1<<3     undefined
    // 1<<4     undefined
    // 1<<5     undefined
    // 1<<6     undefined
    // 1<<7     echo
    // 1<<8     delayed
    // 1<<9     proxy (it can be extended to a proxy value shoulders a router policy)
    // 1<<10    urgent
    // 1<<11    package as a carrier
    // 1<<12    buffer after compression is maintained
    // 1<<13    buffer needs compression
    // 1<<14    buffer after decrypted is maintained
    // 1<<15    buffer needs decryption
    public enum BufferFlag : int
    {
        /// <summary>
        /// Flags are combined bitwise, so every member must keep a distinct single bit; bits 0 to 6
        /// are unused and NONE is zero.
        /// </summary>
        NEEDENCRYPTION = 1 << 15,
        ENCRYPTED = 1 << 14,
        NEEDCOMPRESSION = 1 << 13,
        COMPRESSED = 1 << 12,
        CARRIER = 1 << 11,
        URGENT = 1 << 10,
        PROXY = 1 << 9,
        DELAYED = 1 << 8,
        ECHO = 1 << 7,

        NONE = 0,

    }
}
