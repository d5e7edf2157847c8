using System;

namespace Autodesk.GeometryPrimitives.Dynamo.JSON
{
    /// <summary>
    /// Thrown when JSON cannot be parsed into an object.
    /// </summary>
    public class JSONParseException : Exception
    {
        /// <summary>
        /// Message-only form, for JSON that has the wrong shape but no underlying exception to
        /// carry.
        /// </summary>
        public JSONParseException(string message) : base(message) { }
        /// <summary>
        /// Keeps the inner exception so the original read failure stays visible to the caller.
        /// </summary>
        public JSONParseException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Thrown when a type id has no known type.
    /// </summary>
    public class JSONUnknownTypeException : Exception
    {
        public JSONUnknownTypeException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when an object cannot be written to JSON.
    /// </summary>
    public class JSONSerializeException : Exception
    {
        public JSONSerializeException(string message) : base(message) { }
    }
}
