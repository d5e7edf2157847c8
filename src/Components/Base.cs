using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using static Autodesk.GeometryPrimitives.Dynamo.JSON.ObjectFactory;

namespace Autodesk.GeometryPrimitives.Dynamo.Components
{
    /// <summary>
    /// Abstract class for all promd objects. It defines the public methods used in 
    /// Serialize/Deserialize actions and all comparison actions.
    /// </summary>
    public abstract class Base
    {
        #region Public Properties

        /// <summary>
        /// Absolute tolerances. IsEssentiallyZero and AreEssentiallyEqual default to
        /// MachineTolerance, not LengthTolerance, so callers comparing lengths or angles must pass
        /// the wider value.
        /// </summary>
        public const double LengthTolerance = 1e-6;
        public const double AngularTolerance = 1e-10;
        public const double MachineTolerance = 1e-11;

        /// <summary>
        /// Object full type information, and version. It has the format of
        /// "[Namespace]:Type-[Major].[Minor].[Revision]".
        /// </summary>
        public abstract string TypeId { get; }

        #endregion

        #region Internal methods

        internal abstract void ParseChangeSetJSON(JToken jsonToken);

        /// <summary>
        /// Types that do not override this reject the APS format. Parse with APSJSON then throws
        /// NotSupportedException rather than falling back to ChangeSet.
        /// </summary>
        internal virtual void ParseAPSJSON(JToken jsonToken)
        {
            throw new NotSupportedException("APS JSON format is not supported for \"" + GetType().Name + "\".");
        }

        internal abstract JObject ToChangeSetJSON(bool includeTypeId = false);

        internal virtual JObject ToAPSJSON(bool includeTypeId = false)
        {
            throw new NotSupportedException("APS JSON format is not supported for \"" + GetType().Name + "\".");
        }
        
        #endregion

        #region Public static properties & methods

        /// <summary>
        /// Compare a value to zero using a tolerance value.
        /// </summary>
        /// <param name="value">A value.</param>
        /// <param name="tolerance">Tolerance value.</param>
        public static bool IsEssentiallyZero(double value, double tolerance = MachineTolerance)
        {
            // The bound is inclusive: 1e-11 counts as zero, 2e-11 does not.
            return System.Math.Abs(value) <= tolerance;
        }

        /// <summary>
        /// Compare two values using a tolerance value.
        /// </summary>
        /// <param name="left">First value to compare.</param>
        /// <param name="right">Second value to compare.</param>
        /// <param name="tolerance">Tolerance value.</param>
        public static bool AreEssentiallyEqual(double left, double right, double tolerance = MachineTolerance)
        {
            // For example, 1.0 and 1.0 + 5e-12 are equal under the default tolerance, but 1.0 and
            // 1.0 + 1e-6 are not.
            return System.Math.Abs(left - right) <= tolerance;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This methods parses a provided jsonToken to the current object.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string</param>
        public virtual void Parse(JToken jsonToken)
        {
            Parse(jsonToken, DefaultJSONFormatSpec);
        }

        public virtual void Parse(JToken jsonToken, JSONFormatSpecification version)
        {
            // Any unrecognised format value is treated as ChangeSet.
            switch (version)
            {
                case JSONFormatSpecification.APSJSON:
                    ParseAPSJSON(jsonToken);
                    break;
                case JSONFormatSpecification.ChangeSet:
                default:
                    ParseChangeSetJSON(jsonToken);
                    break;
            }
        }

        /// <summary>
        /// This method parses a provided JSON string to the current object.
        /// </summary>
        /// <param name="json">JSON string to parse</param>
        public virtual void Parse(string json)
        {
            JObject jsonToken;
            // Only the string-to-object step is wrapped here. Null input, malformed text or a
            // top-level array all become JSONParseException.
            try
            {
                jsonToken = JObject.Parse(json);
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing JSON string for \"" + GetType().Name + "\"", e);
            }
            // Failures inside the format-specific parser propagate as that parser raises them.
            Parse(jsonToken);
        }

        public virtual JObject ToJSON(bool includeTypeId = false)
        {
            return ToJSON(DefaultJSONFormatSpec, includeTypeId);
        }

        public JObject ToJSON(JSONFormatSpecification version, bool includeTypeId = false)
        {
            switch (version)
            {
                case JSONFormatSpecification.APSJSON:
                    return ToAPSJSON(includeTypeId);
                case JSONFormatSpecification.ChangeSet:
                default:
                    return ToChangeSetJSON(includeTypeId);
            }
        }
        
        /// <summary>
        /// This method serializes and returns the current object to a string.
        /// </summary>
        /// <returns>String containing JSON</returns>
        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool includeTypeId)
        {
            // This goes through the default-format ToJSON, so it throws NotSupportedException when
            // that format is one this type does not serialize.
            return JsonConvert.SerializeObject(ToJSON(includeTypeId), Formatting.Indented);
        }

        #endregion
    }
}
