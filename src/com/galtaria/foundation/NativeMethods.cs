/*
 * Declares P/Invoke bindings to kernel32 that read the high-resolution performance counter and its
 * frequency through a ref argument.
 */
using System.Runtime.InteropServices;


namespace com.galtaria.foundation
{
    public static class NativeMethods
    {
        // High-Res Performance Counter
        [DllImport("kernel32.dll")]
        public static extern short QueryPerformanceCounter(ref long x);

        [DllImport("kernel32.dll")]
        public static extern short QueryPerformanceFrequency(ref long x);
    }
}
