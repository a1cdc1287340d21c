using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.buffer
{
    /// <summary>
    /// Exception class that indicates there is a restriction on buffer size.
    /// This is a logical exception, which, should not happen in a healthy computer world and must be fixed.
    /// </summary>
    public class BufferOverflowException : LogicException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BufferOverflowException"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferOverflowException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferOverflowException"/> class with a message.
        /// </summary>
        /// <param name="message">An error message that indicates what is logic is not correct.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferOverflowException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferOverflowException"/> class 
        /// with an error message and an <see cref="InnerException"/> attached.
        /// </summary>
        /// <param name="message">An error message that indicates what logic is not correct.</param>
        /// <param name="innerException">Original inner exception of the type <see cref="Exception"/> or inherited.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferOverflowException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferOverflowException"/> class from serialized
        /// data and <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="serializationInfo">Serialization info.</param>
        /// <param name="streamContext">Streaming Context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferOverflowException(SerializationInfo serializationInfo, StreamingContext streamContext)
            : base(serializationInfo, streamContext)
        {
        }
    }
}
