using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a two-dimensional surface embedded in three dimensions.
    /// </summary>
    public class Mesh : BinaryGeometry
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public Mesh() { }
        /// <summary>
        /// JSON handling is inherited from BinaryGeometry. Only TypeId sets a Mesh apart from a
        /// BRep.
        /// </summary>
        public Mesh(string json) : base(json) { }
        public Mesh(JToken jsonToken) : base(jsonToken) { }

        public override string TypeId => TypeIds.Mesh;
    }
}
