using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// An ellipse.
    /// </summary>
    public class Ellipse : Curve
    {

        #region Public Constructors

        /// <summary>
        /// Constructs an ellipse given its center, normal, major radius vector and radius ratio.
        /// </summary>
        /// <param name="center">The center point of the ellipse.</param>
        /// <param name="normal">The normal vector can point any way and doesn't need be unitialized.</param>
        /// <param name="majorRadius">The major radius vector should be normal to the normal vector.</param>
        /// <param name="radiusRatio">The minor radius divided by the major radius.</param>
        public Ellipse(Point3d center, Vector3d normal, Vector3d majorRadius, double radiusRatio) {
            Center = center;
            Normal = normal;
            MajorRadius = majorRadius;
            RadiusRatio = radiusRatio;
            Range = new ParamRange(ParamRange.RangeType.Finite, -System.Math.PI, System.Math.PI);
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public Ellipse(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Ellipse(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        private Math.Point3d _center = Math.Point3d.Origin;
        /// <summary>
        /// Center point.
        ///</summary>
        public Math.Point3d Center { get => _center; set => _center = value ?? Math.Point3d.Origin; }

        private Math.Vector3d _normal = Math.Vector3d.ZAxis;
        /// <summary>
        /// Normal vector.
        /// </summary>
        public Vector3d Normal {
            get => _normal;
            set => _normal = (value != null) ? value.Unit : Math.Vector3d.ZAxis;
        }

        private Math.Vector3d _majorRadius = Math.Vector3d.XAxis;
        /// <summary>
        /// Major radius vector.
        /// </summary>
        public Vector3d MajorRadius { get => _majorRadius; set => _majorRadius = value ?? Math.Vector3d.XAxis; }

        /// <summary>
        /// Minor radius divided by major radius.
        /// </summary>
        public double RadiusRatio { get; set; } = 1.0;

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.Ellipse;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                Center.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["center"]);
                Normal.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["normal"]);
                MajorRadius.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["majorRadius"]);
                RadiusRatio = (double)jsonToken[TypeIds.Float64]["radiusRatio"];
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing ellipse JSON.", ex);
            }
        }

        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                base.ParseAPSJSON(jsonToken);
                Center.ParseAPSJSON(jsonToken["center"]);
                Normal.ParseAPSJSON(jsonToken["normal"]);
                MajorRadius.ParseAPSJSON(jsonToken["majorRadius"]);
                RadiusRatio = (double)jsonToken["radiusRatio"];
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing ellipse JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),
                [TypeIds.Point3d] = new JObject() {
                    ["center"] = Center.ToChangeSetJSON(),
                },
                [TypeIds.Vector3d] = new JObject() {
                    ["normal"] = Normal.ToChangeSetJSON(),
                    ["majorRadius"] = MajorRadius.ToChangeSetJSON(),
                },
                [TypeIds.Float64] = new JObject() {
                    ["radiusRatio"] = RadiusRatio,
                }
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            JObject jsonToken = base.ToAPSJSON();
            jsonToken["center"] = Center.ToAPSJSON();
            jsonToken["normal"] = Normal.ToAPSJSON();
            jsonToken["majorRadius"] = MajorRadius.ToAPSJSON();
            jsonToken["radiusRatio"] = RadiusRatio;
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

            if (obj is Ellipse other == false)
                return false;

            return base.Equals(obj) && Center.Equals(other.Center) && Normal.Equals(other.Normal) &&
                MajorRadius.Equals(other.MajorRadius) && RadiusRatio == other.RadiusRatio;
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (!Center.IsValid)
                throw new ValidateGeometryException("Ellipse center point contains bad data.");

            if (!Normal.IsValid || Normal.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Ellipse normal vector contains bad data or is null.");

            if (!MajorRadius.IsValid || MajorRadius.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Ellipse major radius vector contains bad data or is null.");

            if (!Normal.IsUnit)
                Normal.Unitize();

            if (!Normal.IsOrthogonalTo(MajorRadius, AngularTolerance))
                throw new ValidateGeometryException("Ellipse normal and major radius vectors must be orthogonal.");

            if (!(RadiusRatio > 0 && RadiusRatio <= 1))
                throw new ValidateGeometryException("Ellipse radius ratio must be greater than zero and at most one.");
        }

        #endregion
    }
}
