using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// Bounding Box is the base geometry representation of a xyz box.
    /// </summary>
    public class BoundingBox3d : Geometry
    {

        #region Public Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BoundingBox3d() {
        }

        /// <summary>
        /// Constructor with given min and max points of the bounding box.
        /// </summary>
        public BoundingBox3d(Point3d min, Point3d max) {
            // Both corners are stored by reference, not copied; a null corner is replaced with a
            // new Point3d by the property setters.
            Min = min;
            Max = max;
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public BoundingBox3d(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public BoundingBox3d(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        /// <summary>
        /// Min and Max are never null, because the setters substitute a new point for null. This
        /// lets the parse methods call into both corners without null checks.
        /// </summary>
        private Point3d _min = new Point3d();
        /// <summary>
        ///min corner of bounding box.
        /// </summary>
        public Point3d Min { get => _min; set => _min = value ?? new Point3d(); }
        
        private Point3d _max = new Point3d();
        /// <summary>
        /// max corner of bounding box.
        /// </summary>
        public Point3d Max { get => _max; set => _max = value ?? new Point3d(); }

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.BoundingBox3d;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        override internal void ParseChangeSetJSON(JToken jsonToken) {
            try {
                // The change set format nests both corners under the Point3d type key. A missing
                // key makes the indexer chain throw, which is rethrown as JSONParseException. Each
                // corner is filled in place rather than replaced.
                Min.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["min"]);
                Max.ParseChangeSetJSON(jsonToken[TypeIds.Point3d]["max"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing boundingbox3d JSON.", ex);
            }
        }

        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        override internal void ParseAPSJSON(JToken jsonToken) {
            try {
                // In the APS format the corners sit directly under "min" and "max", with no type
                // key.
                Min.ParseAPSJSON(jsonToken["min"]);
                Max.ParseAPSJSON(jsonToken["max"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing boundingbox3d JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            // This nesting must mirror ParseChangeSetJSON so that a round trip restores both
            // corners.
            JObject jsonToken = new JObject() {
                [TypeIds.Point3d] = new JObject() {
                    ["min"] = Min.ToChangeSetJSON(),
                    ["max"] = Max.ToChangeSetJSON()
                }
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }
        
        ///<summary>
        ///To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                ["min"] = Min.ToAPSJSON(),
                ["max"] = Max.ToAPSJSON()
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
            if (obj is BoundingBox3d other == false)
                return false;

            // Equality depends only on the two corners, compared through Point3d.Equals.
            return Min.Equals(other.Min) && Max.Equals(other.Max);
        }

        #endregion
    }
}
