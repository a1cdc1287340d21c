/*
 * Contract for a pipeline of steps that can be removed by instance or by index; incoming packages
 * yield a bool and outgoing ones yield a ByteArray.
 */
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.channels
{
    public interface IPipeline
    {
        bool HandleIncomingPackage(ByteArray buffer, IConnection session);

        ByteArray HandleOutgoingPackage(ByteArray buffer, IConnection session);

        void AddStep(IPipelineStep step);

        void RemoveStep(IPipelineStep step);

        void RemoveStep(int step);       
    }
}
