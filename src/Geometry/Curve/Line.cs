using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A line.
    /// </summary>
    public class Line : Curve
    {

        #region Public Constructors

        /// <summary>
        /// Default constructor: a line through the origin along the X axis.
        /// </summary>
        public Line() {
        }

        /// <summary>
        /// Constructs a line given its position and direction.
        /// </summary>
        /// <param name="position">A point on the line.</param>
        /// <param name="direction">The direction of the line.</param>
        public Line(Point3d position, Vector3d direction) {
            Position = position;
            Direction = direction;
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public Line(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Line(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        private Math.Point3d _position = Math.Point3d.Origin;
        /// <summary>
        /// A point on the line.
        ///</summary>
        public Math.Point3d Position { get => _position; set => _position = value ?? Math.Point3d.Origin; }

        private Math.Vector3d _direction = Math.Vector3d.XAxis;
        /// <summary>
        /// Direction vector.
        /// </summary>
        public Vector3d Direction { get => _direction; set => _direction = value ?? Math.Vector3d.XAxis; }

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.Line;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                Position.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["position"]);
                Direction.ParseChangeSetJSON(jsonToken[TypeIds.Vector3d]["direction"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing line JSON.", ex);
            }
        }

        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                base.ParseAPSJSON(jsonToken);
                Position.ParseAPSJSON(jsonToken["position"]);
                Direction.ParseAPSJSON(jsonToken["direction"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing line JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),
                [TypeIds.Point3d] = new JObject() {
                    ["position"] = Position.ToChangeSetJSON(),
                },
                [TypeIds.Vector3d] = new JObject() {
                    ["direction"] = Direction.ToChangeSetJSON(),
                }
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            JObject jsonToken = base.ToAPSJSON();
            jsonToken["position"] = Position.ToAPSJSON();
            jsonToken["direction"] = Direction.ToAPSJSON();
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

            if (obj is Line other == false)
                return false;

            return base.Equals(obj) && Position.Equals(other.Position) && Direction.Equals(other.Direction);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (!Position.IsValid)
                throw new ValidateGeometryException("Line position point contains bad data.");

            if (!Direction.IsValid || Direction.IsNull(LengthTolerance))
                throw new ValidateGeometryException("Line direction vector contains bad data or is null.");
        }

        #endregion
    }
}
