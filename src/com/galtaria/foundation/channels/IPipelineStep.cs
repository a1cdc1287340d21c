/*
 * One pipeline step, which decodes or encodes a ByteArray for a connection and returns the result.
 */
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.channels
{
    public interface IPipelineStep
    {
        ByteArray DecodePackage(ByteArray buffer, IConnection target);
        ByteArray EncodePackage(ByteArray buffer, IConnection target);
    }
}
