/*
 * The exception the data layer throws when database or file work fails. The protected constructor
 * lets it be rebuilt from serialized data.
 */
using System;

namespace PelneRex.ReefStatus
{
    [global::System.Serializable]
    public class DataAccessException : ReefStatusException
    {
        public DataAccessException() { }
        public DataAccessException(string message) : base(message) { }
        public DataAccessException(string message, Exception inner) : base(message, inner) { }
        protected DataAccessException(
          global::System.Runtime.Serialization.SerializationInfo info,
          global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
