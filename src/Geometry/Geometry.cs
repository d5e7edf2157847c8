using Autodesk.GeometryPrimitives.Dynamo.Components;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// The base type for all geometry.
    /// </summary>
    public abstract class Geometry : Base
    {
        /// <summary>
        /// Validate object data.
        /// </summary>
        public virtual void Validate() { }
    }
}
