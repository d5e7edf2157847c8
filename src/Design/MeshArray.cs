using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a list of Meshes
    /// </summary>
    public class MeshArray : GeometryArray<Mesh>
    {
        #region Constructors

        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public MeshArray() { }

        /// <summary>
        /// This constructor instantiates a new MeshArray.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string</param>
        /// <param name="propName">Property name to use for geometry list.</param>
        public MeshArray(JToken jsonToken, string propName) : base(jsonToken, propName) { }

        #endregion

        /// <summary>
        /// Property name to use when converting list to JSON.
        /// </summary>
        public static string PropertyName => TypeIds.ArrayType(TypeIds.Mesh);
    }
}
