using Newtonsoft.Json.Linq;
using System;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// The base type for a curve in 3D space.
    /// </summary>
    public abstract class Curve : Geometry
    {
        #region Public Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Curve() {
        }

        #endregion

        #region Public Properties & Getters/Setters


        /// <summary>
        /// Range is never null, because a null assignment installs a new ParamRange.
        /// </summary>
        private ParamRange _range = new ParamRange();
        /// <summary>
        /// The parameter range of the curve.
        /// <para>Valid param range values can be line the following range types: a) Infinite; b) finite and ordered low to high; c) progressive and ordered low high. </para> 
        /// <para>Default value infinite - low: -∞, high ∞;</para>
        /// </summary>
        public virtual ParamRange Range { get => _range; set => _range = value ?? new ParamRange(); }

        #endregion

        #region Private Abstract Methods

        ///<summary>
        ///Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        override internal void ParseChangeSetJSON(JToken jsonToken) {
            try {
                // Parsing writes into the existing Range in place. Subclasses pass their
                // ParamRange sub-object for the change set format and the whole token for APS.
                Range.ParseChangeSetJSON(jsonToken["range"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing curve JSON.", ex);
            }
        }
        
        ///<summary>
        ///Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        override internal void ParseAPSJSON(JToken jsonToken) {
            try {
                Range.ParseAPSJSON(jsonToken["range"]);
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing curve JSON.", ex);
            }
        }

        /// <summary>
        /// To Change Set JSON.
        /// </summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject {
                ["range"] = Range.ToChangeSetJSON()
            };
            // includeTypeId is ignored here. Derived classes add the type id to the object they
            // build around this one.
            return jsonToken;
        }

        /// <summary>
        /// To APS Data JSON.
        /// </summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject {
                ["range"] = Range.ToAPSJSON()
            };
            return jsonToken;
        }

        #endregion

        #region Public Operators

        ///<summary>
        ///Values Equal operator.
        ///</summary>
        ///<param name="obj">object for evaluation</param>
        ///<returns> true on success, else false</returns>
        public override bool Equals(object obj) {
            if (obj is Curve other == false)
                return false;

            // Only the range is compared. Subclasses combine this result with their own fields.
            return Range.Equals(other.Range);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();
            // Geometry-level checks run before the range check.
            if (!Range.IsValid)
                throw new ValidateGeometryException("Curve range data is invalid.");
        }

        #endregion
    }
}
