/*
 * Narrower ConnectionException for network failures; each constructor only passes its arguments on
 * to the base.
 */
using System;

namespace PelneRex.ReefStatus.Communication
{
    [global::System.Serializable]
    public class NetworkException : ConnectionException
    {
        public NetworkException() { }
        public NetworkException(string message) : base(message) { }
        public NetworkException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor, which the Serializable attribute needs so the exception can
        /// be rebuilt from serialized data.
        /// </summary>
        protected NetworkException(
          global::System.Runtime.Serialization.SerializationInfo info,
          global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
