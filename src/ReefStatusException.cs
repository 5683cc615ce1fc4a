/*
 * Base exception for the application; ConnectionException derives from it, and GetGraphSettings
 * throws it when no graph matches.
 */
using System;

namespace PelneRex.ReefStatus
{
    [global::System.Serializable]
    public class ReefStatusException : Exception
    {
        public ReefStatusException() { }
        public ReefStatusException(string message) : base(message) { }
        public ReefStatusException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor that rebuilds the exception from serialized data.
        /// </summary>
        protected ReefStatusException(
          global::System.Runtime.Serialization.SerializationInfo info,
          global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
