using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a B-rep (Boundary representation).
    /// </summary>
    public class BRep : BinaryGeometry
    {
        /// <summary>
        /// This is an empty constructor for serialization.
        /// </summary>
        public BRep() { }
        /// <summary>
        /// Parsing is inherited from BinaryGeometry. Only TypeId sets a BRep apart from other
        /// binary geometry.
        /// </summary>
        public BRep(string json) : base(json) { }
        public BRep(JToken jsonToken) : base(jsonToken) { }

        public override string TypeId => TypeIds.BRep;
    }
}
