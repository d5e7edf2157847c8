using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a list of Geometry.Surfaces.
    /// </summary>
    public class SurfaceArray : GeometryArray<Surface>
    {
        #region Constructors

        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public SurfaceArray() { }

        /// <summary>
        /// This constructor instantiates a new SurfaceArray.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string</param>
        /// <param name="propName">Property name to use for geometry list.</param>
        public SurfaceArray(JToken jsonToken, string propName) : base(jsonToken, propName) { }

        #endregion

        /// <summary>
        /// Property name to use when converting list to JSON.
        /// </summary>
        public static string PropertyName => TypeIds.ArrayType(TypeIds.Surface);
    }
}
