using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Threading;

namespace com.galtaria.foundation
{
    using System;
    /// <summary>
    /// Exception class that indicates there is a definite error in the logic somewhere in the application.
    /// </summary>
    /// <remarks>Use this class to signal you ourselves that there is a definite bug in the logic of your application or component</remarks>
    public class LogicException : Exception
    {

        /// <summary>
        /// This contains current thread - that was the cause of the exception.
        /// </summary>
        public Thread _currentThread;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicException"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicException()
            : base()
        {
            // Capturing Thread.CurrentThread in the constructor records the thread that created
            // the exception, which is the one that throws it only when it is created and thrown in
            // the same place.
            _currentThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicException"/> class with a message.
        /// </summary>
        /// <param name="message">An error message that indicates what is logic is not correct.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicException(string message)
            : base(message)
        {
            _currentThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicException"/> class 
        /// with an error message and an <see cref="InnerException"/> attached.
        /// </summary>
        /// <param name="message">An error message that indicates what logic is not correct.</param>
        /// <param name="innerException">Original inner exception of the type <see cref="Exception"/> or inherited.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicException(string message, Exception innerException)
            : base(message, innerException)
        {
            // Every constructor sets the field itself, so derived types such as
            // BufferOverflowException get it through any base constructor they chain to.
            _currentThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicException"/> class from serialized
        /// data and <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="serializationInfo">Serialization info.</param>
        /// <param name="streamContext">Streaming Context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicException(SerializationInfo serializationInfo, StreamingContext streamContext)
            : base(serializationInfo, streamContext)
        {
            // The thread recorded here is the one running deserialization, not the one that
            // originally threw, because the field is not read back from the serialized data.
            _currentThread = Thread.CurrentThread;
        }

    }
}
