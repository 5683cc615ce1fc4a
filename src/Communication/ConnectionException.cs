/*
 * Exception for connection failures, derived from ReefStatusException so a catch of that base type
 * also catches it and the NetworkException derived from it.
 */
using System;

namespace PelneRex.ReefStatus.Communication
{
    [global::System.Serializable]
    public class ConnectionException : ReefStatusException
    {
        public ConnectionException() { }
        public ConnectionException(string message) : base(message) { }
        public ConnectionException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected ConnectionException(
          global::System.Runtime.Serialization.SerializationInfo info,
          global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
