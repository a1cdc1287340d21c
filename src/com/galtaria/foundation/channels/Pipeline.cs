using System.Collections.Generic;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.channels
{
    /// <summary>
    /// Ordered steps: incoming packages are decoded first to last, outgoing ones encoded last to
    /// first. A step that returns null has consumed the package.
    /// </summary>
    public class Pipeline : IPipeline
    {
        private readonly List<IPipelineStep> steps = new List<IPipelineStep>();

        public bool HandleIncomingPackage(ByteArray buffer, IConnection session)
        {
            foreach (IPipelineStep step in this.steps)
            {
                buffer = step.DecodePackage(buffer, session);
                if (buffer == null)
                    return false;
            }
            // Decoding may give a new buffer, so the connection gets the last one.
            return session.HandlePackage(buffer);
        }

        public ByteArray HandleOutgoingPackage(ByteArray buffer, IConnection session)
        {
            for (int i = this.steps.Count - 1; i >= 0 && buffer != null; i--)
            {
                buffer = this.steps[i].EncodePackage(buffer, session);
            }
            return buffer;
        }

        public void AddStep(IPipelineStep step)
        {
            this.steps.Add(step);
        }

        public void RemoveStep(IPipelineStep step)
        {
            this.steps.Remove(step);
        }

        public void RemoveStep(int step)
        {
            this.steps.RemoveAt(step);
        }
    }
}
