/*
 * Each Create call runs the creator again, so policies are shared only if the creator returns the
 * same one; PostCreation is read at that moment, so changing it affects only later policies.
 */
using com.galtaria.foundation.util;

namespace com.galtaria.foundation.channels
{
    /// <summary>
    /// Creates session policies with the given delegate, then runs PostCreation on each.
    /// </summary>
    public class SessionFactory : IFactory<ISessionPolicy>
    {
        private readonly ParamedReturnDelegate<ISessionPolicy> creator;

        public SessionFactory(ParamedReturnDelegate<ISessionPolicy> creator)
        {
            this.creator = creator;
        }

        public ParamedDelegate<ISessionPolicy> PostCreation { get; set; }

        public ISessionPolicy Create()
        {
            ISessionPolicy policy = this.creator();
            // A null callback is skipped, and the policy is returned exactly as the creator built
            // it.
            if (this.PostCreation != null)
                this.PostCreation(policy);
            return policy;
        }
    }
}
