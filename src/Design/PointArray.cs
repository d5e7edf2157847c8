using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a list of Geometry.Points.
    /// </summary>
    public class PointArray : GeometryArray<Point>
    {
        #region Constructors

        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public PointArray() { }

        /// <summary>
        /// This constructor instantiates a new PointArray.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string</param>
        /// <param name="propName">Property name to use for geometry list.</param>
        public PointArray(JToken jsonToken, string propName) : base(jsonToken, propName) { }

        #endregion

        /// <summary>
        /// Property name to use when converting list to JSON.
        /// </summary>
        public static string PropertyName => TypeIds.ArrayType(TypeIds.Point);
    }
}
