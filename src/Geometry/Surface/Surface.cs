/*
 * Abstract base for surfaces that holds the u and v parameter domains, and reads, writes, compares
 * and validates them in both the change-set and APS JSON forms; subclasses add their own data.
 * Both forms use the same "uRange" and "vRange" keys and differ only in how each range is encoded.
 */
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// Represents a geometry surface.
    /// </summary>
    public abstract class Surface : Geometry
    {
        #region Private properties

        private ParamRange _uRange = new ParamRange();
        private ParamRange _vRange = new ParamRange();

        #endregion

        #region Constructors

        /// <summary>
        /// Empty Constructor for Json deserialization.
        /// </summary>
        public Surface() { }

        #endregion

        #region Public properites

        /// <summary>
        /// Surface's u domain.
        /// </summary>
        public virtual ParamRange URange
        {
            get => _uRange;
            // Null is replaced by a fresh range, so parsing and validation can call into the range
            // without a null check.
            set => _uRange = value ?? new ParamRange();
        }

        /// <summary>
        /// Surface's v domain.
        /// </summary>
        public virtual ParamRange VRange
        {
            get => _vRange;
            set => _vRange = value ?? new ParamRange();
        }

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // The ranges are filled in place on the existing instances. A missing key passes
                // null to the range parser, and whatever that throws is wrapped as a surface parse
                // error.
                URange.ParseChangeSetJSON(jsonToken["uRange"]);
                VRange.ParseChangeSetJSON(jsonToken["vRange"]);
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing surface JSON.", e);
            }
        }

        internal override void ParseAPSJSON(JToken jsonToken)
        {
            try
            {
                URange.ParseAPSJSON(jsonToken["uRange"]);
                VRange.ParseAPSJSON(jsonToken["vRange"]);
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing surface JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // The result holds only the two ranges, with no type id added.
            JObject jsonObj = new JObject
            {
                ["uRange"] = URange.ToChangeSetJSON(),
                ["vRange"] = VRange.ToChangeSetJSON()
            };

            return jsonObj;
        }

        internal override JObject ToAPSJSON(bool includeTypeId = false)
        {
            JObject jsonObj = new JObject
            {
                ["uRange"] = URange.ToAPSJSON(),
                ["vRange"] = VRange.ToAPSJSON()
            };

            return jsonObj;
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            if (!(obj is Surface other)) return false;

            // Both ranges must match, and the comparison of each is left to ParamRange.
            return URange.Equals(other.URange) && VRange.Equals(other.VRange);
        }

        public override void Validate()
        {
            base.Validate();

            // The u range is checked first, so when both are invalid the message names u.
            if (!URange.IsValid) throw new ValidateGeometryException("Surface u range data is invalid.");
            if (!VRange.IsValid) throw new ValidateGeometryException("Surface v range data is invalid.");
        }

        #endregion
    }
}
