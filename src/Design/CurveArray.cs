using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a list of Curves.
    /// </summary>
    public class CurveArray : GeometryArray<Curve>
    {
        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public CurveArray() { }

        /// <summary>
        /// This constructor instantiates a new CurveArray.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string</param>
        /// <param name="propName">Property name to use for geometry list.</param>
        public CurveArray(JToken jsonToken, string propName) : base(jsonToken, propName) { }

        /// <summary>
        /// Property name to use when converting list to JSON.
        /// </summary>
        public static string PropertyName => TypeIds.ArrayType(TypeIds.Curve);
    }
}
