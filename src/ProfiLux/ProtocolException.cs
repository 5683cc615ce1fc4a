/*
 * An exception type derived from ReefStatusException with the usual four constructors: empty,
 * message, message with inner exception, and the protected serialization constructor that the
 * Serializable attribute calls for.
 */
using System;

namespace PelneRex.ReefStatus.ProfiLux
{
    [global::System.Serializable]
    public class ProtocolException : ReefStatusException
    {
        public ProtocolException() { }
        public ProtocolException(string message) : base(message) { }
        public ProtocolException(string message, Exception inner) : base(message, inner) { }
        protected ProtocolException(
          global::System.Runtime.Serialization.SerializationInfo info,
          global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
