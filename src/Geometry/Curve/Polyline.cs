using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A polyline through a list of points.
    /// </summary>
    public class Polyline : Curve
    {

        #region Public Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Polyline() {
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public Polyline(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Polyline(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        private List<Point3d> _points = new List<Point3d>();
        /// <summary>
        /// The points of the polyline.
        /// </summary>
        public List<Point3d> Points { get => _points; set => _points = value ?? new List<Point3d>(); }

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.Polyline;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                Points = jsonToken.FromArrayObject("points").ToPoints();
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing polyline JSON.", ex);
            }
        }

        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                base.ParseAPSJSON(jsonToken);
                Points = ((JArray)jsonToken["points"]).ToPoints();
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing polyline JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),
                [TypeIds.ArrayType(TypeIds.Float64)] = Points.ToFlatArray().ToHFDMArray("points"),
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            JObject jsonToken = base.ToAPSJSON();
            jsonToken["points"] = Points.ToFlatArray();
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

            if (obj is Polyline other == false)
                return false;

            return base.Equals(obj) && Points.SequenceEqual(other.Points);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (Points.Any(p => !p.IsValid))
                throw new ValidateGeometryException("Polyline point contains bad data.");
        }

        #endregion
    }
}
