/*
 * Serves the parameter-error strings from one shared instance.
 * StringManager.Instance.StaticStrings always returns the same StaticStringTable. Each property of
 * that table passes the number in its own name to FeatureSwitches.FeatureFlags.GetString and
 * returns the result.
 */
namespace Engine.Base
{
    /// <summary>
    /// Another spelling of the hidden strings: each parameter-error text is its id's digits.
    /// </summary>
    public class StringManager
    {
        /// <summary>
        /// The parameter-error keys the effect controls throw with.
        /// </summary>
        public class StaticStringTable
        {
            /// <summary>
            /// Nothing is cached, so every read of a property calls GetString again. It returns
            /// whatever that lookup gives at that moment.
            /// </summary>
            public string StaticParamsError160256 { get { return FeatureSwitches.FeatureFlags.GetString(160256); } }
            public string StaticParamsError160288 { get { return FeatureSwitches.FeatureFlags.GetString(160288); } }
            public string StaticParamsError160304 { get { return FeatureSwitches.FeatureFlags.GetString(160304); } }
            public string StaticParamsError160332 { get { return FeatureSwitches.FeatureFlags.GetString(160332); } }
            public string StaticParamsError160452 { get { return FeatureSwitches.FeatureFlags.GetString(160452); } }
            public string StaticParamsError160490 { get { return FeatureSwitches.FeatureFlags.GetString(160490); } }
            public string StaticParamsError160528 { get { return FeatureSwitches.FeatureFlags.GetString(160528); } }
            public string StaticParamsError160560 { get { return FeatureSwitches.FeatureFlags.GetString(160560); } }
            public string StaticParamsError160732 { get { return FeatureSwitches.FeatureFlags.GetString(160732); } }
        }

        public static readonly StringManager Instance = new StringManager();

        /// <summary>
        /// Built once with the manager, so every caller of StaticStrings shares this one table.
        /// </summary>
        private readonly StaticStringTable staticStrings = new StaticStringTable();

        public StaticStringTable StaticStrings
        {
            get { return this.staticStrings; }
        }
    }
}
