using System.Collections.Generic;

namespace FeatureSwitches
{
    /// <summary>
    /// The obfuscator's runtime: guards ask whether an id is on, and hidden strings are looked up
    /// by id. Each spelling below is one of the two calls under another name.
    /// </summary>
    public static class FeatureFlags
    {
        /// <summary>
        /// The ids that are on, each chosen from what its guard wraps (see shared notes per area).
        /// </summary>
        private static readonly HashSet<int> enabledIds = new HashSet<int>
        {
            // foundation and network
            3600,
            // engine base and math
            4704, 2444,
            // device and rendering
            6352, 6356, 6360, 6364,
            // particles and effects
            5748, 5764, 5792, 5800, 5804, 5852,
            // GUI engine and screens
            3528,
            // combat bodies
            3152,
            // arena
            1640,
            // the game and its screens
            40, 68, 72, 80, 88, 144, 152, 156, 160, 168, 172, 176, 188, 204, 212, 216, 228, 1964, 1968, 1972,
        };

        public static bool IsEnabled(int id)
        {
            return enabledIds.Contains(id);
        }

        public static bool IsSet(int id) { return IsEnabled(id); }

        public static bool Check(int id) { return IsEnabled(id); }

        public static bool IsLowerPerformance(int id) { return IsEnabled(id); }

        public static bool ebBxRjYRKEy(int id) { return IsEnabled(id); }

        /// <summary>
        /// Hidden strings are not decoded: the key is the id's digits.
        /// </summary>
        public static string GetString(int id)
        {
            return id.ToString();
        }

        public static string GetMessage(int id) { return GetString(id); }

        public static string DecodeString(int id) { return GetString(id); }

        public static string HsrxRflV6Dj(int id) { return GetString(id); }
    }
}
