using System;

namespace Autodesk.GeometryPrimitives.Dynamo
{
    /// <summary>
    /// Thrown when geometry holds bad data.
    /// </summary>
    public class ValidateGeometryException : Exception
    {
        /// <summary>
        /// Thrown by Validate and the factory methods for NaN, zero, skew or misordered input.
        /// </summary>
        public ValidateGeometryException(string message) : base(message) { }
    }
}
