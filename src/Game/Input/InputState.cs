/*
 * Packs controller button states and a small slot number into one unsigned integer, with a boolean
 * property per button over a single bit. ReadFromInput rebuilds the whole value from an IGameInput
 * each time: it zeroes the bits, sets each button from a key query, then writes the slot. GetSlot
 * and SetSlot read and write a four-bit field above the button bits. Reset clears everything.
 */
using Game.Input;
using com.talrerex.HurricaneXOL.Engine;
using System.Runtime.CompilerServices;

namespace Game.Input
{
    /// <summary>
    /// Bit layout: 1 A, 2 B, 4 X, 8 Y, 16 right trigger, 32 left trigger, mask 960 slot, and 1024,
    /// which only ButtonB reads. As a struct, a copy has its own flags, so setting a property on a
    /// copy leaves the original unchanged.
    /// </summary>
    internal struct InputState
    {
        public uint flags;
        public bool ButtonA
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return (flags & 1) == 1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                // Subtracting only the bits that are set clears bit 1 without touching the others
                // or underflowing; for example, flags 5 set to false gives 5 - 1 = 4.
                flags = (value ? flags | (1) : flags - (flags & 1));
            }
        }

        public bool ButtonB
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Bit 1024 also makes this true, and the setter only changes bit 2, so setting B
                // to false still reads true while bit 1024 is set.
                return ((flags & 2) == 2) || ((flags & 1024) == 1024);
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                flags = (value ? flags | (2) : flags - (flags & 2));
            }
        }

        public bool ButtonX
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return (flags & 4) == 4;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                flags = (value ? flags | (4) : flags - (flags & 4));
            }
        }

        public bool ButtonY
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return (flags & 8) == 8;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                flags = (value ? flags | (8) : flags - (flags & 8));
            }
        }

        public bool RightTrigger
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return (flags & 16) == 16;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                flags = (value ? flags | (16) : flags - (flags & 16));
            }
        }

        public bool LeftTrigger
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return (flags & 32) == 32;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                flags = (value ? flags | (32) : flags - (flags & 32));
            }
        }

        /// <summary>
        /// The slot occupies mask 960 (bits 6 to 9), above the left trigger, so it ranges from 0 to
        /// 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSlot()
        {
            // Example: flags 448 masks to 448, and 448 / 64 gives slot 7.
            return (int)((flags & 960) / 64);
        }
        /// <summary>
        /// Example: with a = 3 the field becomes 192 and the other bits stay, so GetSlot then
        /// returns 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSlot(int a)
        {
            // Clears the slot bits before OR-ing in a*64; values above 15 spill into bits outside
            // the mask.
            flags = flags - (flags & 960) | (uint)a * 64;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromInput(IGameInput a)
        {
            // Zeroing first also drops bit 1024 and any slot or higher bits left from before,
            // since none of the setters below write them.
            flags = 0;
            ButtonA = a.GetKeyPressed(25);
            ButtonB = a.GetKeyPressed(27);
            ButtonX = a.GetKeyPressed(26);
            ButtonY = a.GetKeyPressed(28);
            RightTrigger = a.GetKeyPressed(37);
            LeftTrigger = a.GetKeyPressed(38);

            // Runs after the button setters, so the slot write is the last change to the bits in
            // mask 960.
            int mutation = 0;
            // The slot is written as 0 here, so GetSlot returns 0 after this call.
            SetSlot(mutation);
        }

        /// <summary>
        /// Zeroes every field, including bit 1024 and the slot, matching the first step of
        /// ReadFromInput.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            flags = 0;
        }
    }
}
