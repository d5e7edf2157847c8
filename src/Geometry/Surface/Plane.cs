using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A plane.
    /// </summary>
    public class Plane : Surface
    {

        #region Public Constructors

        /// <summary>
        /// Default constructor: the XY plane through the origin.
        /// </summary>
        public Plane() {
        }

        /// <summary>
        /// Constructs a plane given its origin, normal and u axis.
        /// </summary>
        /// <param name="origin">The origin of the plane.</param>
        /// <param name="normal">The normal vector of the plane.</param>
        /// <param name="uAxis">The u axis, orthogonal to the normal.</param>
        public Plane(Point3d origin, Vector3d normal, Vector3d uAxis) {
            Origin = origin;
            Normal = normal;
            UAxis = uAxis;
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public Plane(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Plane(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        private Math.Point3d _origin = Math.Point3d.Origin;
        /// <summary>
        /// Origin point.
        ///</summary>
        public Math.Point3d Origin { get => _origin; set => _origin = value ?? Math.Point3d.Origin; }

        private Math.Vector3d _normal = Math.Vector3d.ZAxis;
        /// <summary>
        /// Normal vector.
        /// </summary>
        public Vector3d Normal { get => _normal; set => _normal = value ?? Math.Vector3d.ZAxis; }

        private Math.Vector3d _uAxis = Math.Vector3d.XAxis;
        /// <summary>
        /// U axis vector.
        /// </summary>
        public Vector3d UAxis { get => _uAxis; set => _uAxis = value ?? Math.Vector3d.XAxis; }

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.Plane;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                Origin.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["origin"]);
                Normal.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["normal"]);
                UAxis.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["uAxis"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing plane JSON.", ex);
            }
        }

        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                base.ParseAPSJSON(jsonToken);
                Origin.ParseAPSJSON(jsonToken["origin"]);
                Normal.ParseAPSJSON(jsonToken["normal"]);
                UAxis.ParseAPSJSON(jsonToken["uAxis"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing plane JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),
                [TypeIds.Point3d] = new JObject() {
                    ["origin"] = Origin.ToChangeSetJSON(),
                },
                [TypeIds.Vector3d] = new JObject() {
                    ["normal"] = Normal.ToChangeSetJSON(),
                    ["uAxis"] = UAxis.ToChangeSetJSON(),
                }
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            JObject jsonToken = base.ToAPSJSON();
            jsonToken["origin"] = Origin.ToAPSJSON();
            jsonToken["normal"] = Normal.ToAPSJSON();
            jsonToken["uAxis"] = UAxis.ToAPSJSON();
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public Operators
        ///<summary>
        /// Values Equal operator.
        ///</summary>
        ///<param name="obj">object for evaluation</param>
        ///<returns> true on success, else false</returns>
        public override bool Equals(object obj) {

            if (obj is Plane other == false)
                return false;

            return base.Equals(obj) && Origin.Equals(other.Origin) && Normal.Equals(other.Normal) && UAxis.Equals(other.UAxis);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (!Origin.IsValid)
                throw new ValidateGeometryException("Plane origin point contains bad data.");

            if (!Normal.IsValid || Normal.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Plane normal vector contains bad data or is null.");

            if (!UAxis.IsValid || UAxis.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Plane u axis vector contains bad data or is null.");

            if (!Normal.IsOrthogonalTo(UAxis, AngularTolerance))
                throw new ValidateGeometryException("Plane normal and u axis vectors must be orthogonal.");
        }

        #endregion
    }
}
