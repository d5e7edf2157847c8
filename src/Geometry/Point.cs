using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A point geometry.
    /// </summary>
    public class Point : Geometry
    {

        #region Public Constructors

        /// <summary>
        /// Default constructor: a point at the origin.
        /// </summary>
        public Point() {
        }

        /// <summary>
        /// Constructs a point from its coordinates.
        /// </summary>
        public Point(double x, double y, double z) {
            Position = new Point3d(x, y, z);
        }

        /// <summary>
        /// Constructs a point at a position.
        /// </summary>
        public Point(Point3d position) {
            Position = position;
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public Point(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Point(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        private Math.Point3d _position = Math.Point3d.Origin;
        /// <summary>
        /// Position of the point.
        ///</summary>
        public Math.Point3d Position { get => _position; set => _position = value ?? Math.Point3d.Origin; }

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.Point;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                Position.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["position"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing point JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                [TypeIds.Point3d] = new JObject() {
                    ["position"] = Position.ToChangeSetJSON(),
                }
            };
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

            if (obj is Point other == false)
                return false;

            return Position.Equals(other.Position);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (!Position.IsValid)
                throw new ValidateGeometryException("Point position contains bad data.");
        }

        #endregion
    }
}
