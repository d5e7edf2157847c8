using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A circle.
    /// </summary>
    public class Circle : Curve
    {

        #region Public Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Circle() {
            // The default range is one full turn, -π to π, and is finite.
            Range = new ParamRange(ParamRange.RangeType.Finite, -System.Math.PI, System.Math.PI);
        }

        /// <summary>
        /// Constructs a circle given its center, normal, and radius vectors.
        /// </summary>
        /// <param name="center">The center point of the circle.</param>
        /// <param name="normal">The normal vector can point any way and doesn't need be unitialized.</param>
        /// <param name="radius">The radius vector can point any way and should be normal to the normal vector.</param>
        public Circle(Point3d center, Vector3d normal, Vector3d radius) {
            Center = center;
            Normal = normal;
            Radius = radius;
            // The range is always reset to the full turn here, whatever range the caller had in
            // mind.
            Range = new ParamRange(ParamRange.RangeType.Finite, -System.Math.PI, System.Math.PI);
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public Circle(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Circle(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        /// <summary>
        /// Together with the Z normal and the X radius below, the defaults describe a circle of
        /// radius 1 in the XY plane about the origin.
        /// </summary>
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
            // The stored normal is the unit vector of the value, so the caller's length is
            // dropped. Null falls back to the Z axis.
            set => _normal = (value != null) ? value.Unit : Math.Vector3d.ZAxis;
        }

        private Math.Vector3d _radius = Math.Vector3d.XAxis;
        /// <summary>
        /// Radius vector.
        /// </summary>
        public Vector3d Radius { get => _radius; set => _radius = value ?? Math.Vector3d.XAxis; }
        
        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.Circle;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                // Change set layout: the range sits under the ParamRange key, and normal and
                // radius share the Vector3d key. Parsing writes into the existing vector objects
                // and bypasses the Normal setter. A parsed normal may therefore not be unit length
                // until Validate runs.
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                Center.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["center"]);
                Normal.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["normal"]);
                Radius.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["radius"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing circle JSON.", ex);
            }
        }

        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                // In the APS format "range" sits beside center, normal and radius, so the base
                // class receives the whole token.
                base.ParseAPSJSON(jsonToken);
                Center.ParseAPSJSON(jsonToken["center"]);
                Normal.ParseAPSJSON(jsonToken["normal"]);
                Radius.ParseAPSJSON(jsonToken["radius"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing circle JSON.", ex);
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
                    ["radius"] = Radius.ToChangeSetJSON(),
                }
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            // The base object already carries "range". The circle fields are added alongside it,
            // matching ParseAPSJSON.
            JObject jsonToken = base.ToAPSJSON();
            jsonToken["center"] = Center.ToAPSJSON();
            jsonToken["normal"] = Normal.ToAPSJSON();
            jsonToken["radius"] = Radius.ToAPSJSON();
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

            if (obj is Circle other == false)
                return false;

            // base.Equals compares the parameter ranges, and the vectors are compared after that.
            return base.Equals(obj) && Center.Equals(other.Center) && Normal.Equals(other.Normal) && Radius.Equals(other.Radius);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (!Center.IsValid)
                throw new ValidateGeometryException("Circle center point contains bad data.");

            // Near-zero vectors are rejected here, before the orthogonality test, since a zero
            // vector cannot fix the circle's plane.
            if (!Normal.IsValid || Normal.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Circle normal vector contains bad data or is null.");

            if (!Radius.IsValid || Radius.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Circle radius vector contains bad data or is null.");

            // Validate mutates the circle by unitizing the normal. The null check above runs
            // first, so a zero vector is never unitized.
            if (!Normal.IsUnit)
                Normal.Unitize();

            // The orthogonality test uses AngularTolerance rather than an exact zero dot product.
            if (!Normal.IsOrthogonalTo(Radius, AngularTolerance))
                throw new ValidateGeometryException("Circle normal and radius vectors must be orthogonal.");
        }

        #endregion
    }
}
