using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Components
{
    /// <summary>
    /// A transformation from object space to global space.
    /// </summary>
    public class TransformationComponent : Base
    {
        /// <summary>
        /// Gets 3D geometry matrix.
        /// </summary>
        public Matrix3d Matrix { get; } = new Matrix3d();
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationComponent"/> class.
        /// </summary>
        public TransformationComponent() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationComponent"/> class.
        /// </summary>
        /// <param name="matrix">4x4 transfromation matrix.</param>
        public TransformationComponent(Matrix3d matrix)
        {
            // A null matrix falls back to identity, so Matrix is never null after any constructor.
            Matrix = matrix ?? Matrix3d.Identity;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationComponent"/> class.
        /// </summary>
        /// <param name="json">APS component package JSON string.</param>
        public TransformationComponent(string json)
        {
            Parse(json);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationComponent"/> class.
        /// </summary>
        /// <param name="jsonToken">APS component package <see cref="JToken"/>.</param>
        public TransformationComponent(JToken jsonToken)
        {
            Parse(jsonToken);
        }
        /// <inheritdoc />
        public override string TypeId => TypeIds.TransformationComponent;

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // Matrix has no setter, so parsing fills the existing instance in place. The key
                // path transformation, then the Matrix3d type id, then matrixRepresentation, must
                // match what ToChangeSetJSON writes. A missing key leads to a null dereference,
                // which is rethrown as JSONParseException.
                Matrix.ParseChangeSetJSON(jsonToken["transformation"][TypeIds.Matrix3d]["matrixRepresentation"]);
            }
            catch (Exception e)
            {
                throw new JSONParseException($"Error parsing \"{GetType().Name}\" JSON.", e);
            }
        }
        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // The output is {"transformation": {"<Matrix3d TypeId>": {"matrixRepresentation":
            // ...}}}, mirroring the parse path.
            return new JObject
            {
                ["transformation"] = new JObject
                {
                    [TypeIds.Matrix3d] = new JObject
                    {
                        ["matrixRepresentation"] = Matrix.ToChangeSetJSON()
                    }
                }
            }.ConditionallyType(TypeId, includeTypeId);
        }
        /// <summary>
        /// Deep equality by content, not reference.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>True if the given object is a <see cref="TransformationComponent"/> and a parameter-wise match.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is TransformationComponent objT))
            {
                return false;
            }

            // Matrix is never null on either side, so it is compared directly without a null
            // check.
            return Matrix.Equals(objT.Matrix);
        }
    }
}
