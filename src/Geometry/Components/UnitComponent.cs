using System;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Components
{
    /// <summary>
    /// Specify geometry as meters, centimeters, millimeters...
    /// </summary>
    public class UnitComponent : Base
    {
        /// <summary>
        /// Gets defines the units used for the length parameter of the geometry.
        /// </summary>
        public UnitSpec LengthUnit { get; } = new UnitSpec(){Units = TypeIds.UnitCentimeters};
        /// <summary>
        /// Gets defines the units used for the length parameter of the geometry.
        /// </summary>
        public UnitSpec DisplayLengthUnit { get; } = new UnitSpec(){Units = TypeIds.UnitCentimeters};
        /// <summary>
        /// Gets defines the units used for the angle parameter of the geometry.
        /// </summary>
        public UnitSpec DisplayAngleUnit { get; } = new UnitSpec(){Units = TypeIds.UnitRadians};
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitComponent"/> class.
        /// </summary>
        public UnitComponent() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitComponent"/> class.
        /// </summary>
        /// <param name="dispLengthUnits">Displayed length unit.</param>
        /// <param name="dispAngleUnits">Displayed angle unit.</param>
        /// <param name="lengthUnits">Storage length unit.</param>
        public UnitComponent(string dispLengthUnits, string dispAngleUnits, string lengthUnits)
        {
            // Null, empty or whitespace arguments keep the defaults of centimeters for both
            // lengths and radians for angles. The unit properties are get-only, so the existing
            // UnitSpec instances are changed rather than replaced.
            if (!string.IsNullOrWhiteSpace(dispLengthUnits))
            {
                DisplayLengthUnit.Units = dispLengthUnits;
            }

            if (!string.IsNullOrWhiteSpace(dispAngleUnits))
            {
                DisplayAngleUnit.Units = dispAngleUnits;
            }

            if (!string.IsNullOrWhiteSpace(lengthUnits))
            {
                LengthUnit.Units = lengthUnits;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitComponent"/> class.
        /// </summary>
        /// <param name="json">APS component package JSON string.</param>
        public UnitComponent(string json)
        {
            Parse(json);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitComponent"/> class.
        /// </summary>
        /// <param name="jsonToken">APS component package <see cref="JToken"/>.</param>
        public UnitComponent(JToken jsonToken)
        {
            Parse(jsonToken);
        }
        /// <inheritdoc />
        public override string TypeId => TypeIds.UnitComponent;

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // A non-object token makes this cast throw, and a null token fails on ContainsKey.
                // Both are rethrown as JSONParseException.
                var objT = (JObject)jsonToken;
                // Each key is optional; a missing key leaves that unit at its current value, which
                // is the default after construction.
                if (objT.ContainsKey("lengthUnit"))
                {
                    LengthUnit.ParseChangeSetJSON(objT["lengthUnit"]);
                }
                if (objT.ContainsKey("displayLengthUnit"))
                {
                    DisplayLengthUnit.ParseChangeSetJSON(objT["displayLengthUnit"]);
                }
                if (objT.ContainsKey("displayAngleUnit"))
                {
                    DisplayAngleUnit.ParseChangeSetJSON(objT["displayAngleUnit"]);
                }
            }
            catch (Exception e)
            {
                throw new JSONParseException($"Error parsing \"{GetType().Name}\" JSON.", e);
            }
        }
        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // All three units are always written. A parsed object with missing keys therefore
            // serializes with the defaults filled in.
            return new JObject
            {
                ["lengthUnit"] = LengthUnit.ToChangeSetJSON(),
                ["displayLengthUnit"] = DisplayLengthUnit.ToChangeSetJSON(),
                ["displayAngleUnit"] = DisplayAngleUnit.ToChangeSetJSON()
            }.ConditionallyType(TypeId, includeTypeId);
        }
    }
    /// <summary>
    /// APS unit specification type.
    /// </summary>
    public class UnitSpec : Base
    {
        /// <summary>
        /// Gets or sets the APS unit string.
        /// </summary>
        public string Units { get; set; } = string.Empty;
        /// <inheritdoc />
        public override string TypeId => Units;
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitSpec"/> class.
        /// </summary>
        public UnitSpec() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitSpec"/> class.
        /// </summary>
        /// <param name="json">APS component package JSON string.</param>
        public UnitSpec(string json)
        {
            Parse(json);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitSpec"/> class.
        /// </summary>
        /// <param name="jsonToken">APS component package <see cref="JToken"/>.</param>
        public UnitSpec(JToken jsonToken)
        {
            Parse(jsonToken);
        }

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                var objT = (JObject)jsonToken;
                // Only the first property's name is read as the unit; its value and any later
                // properties are ignored. An empty object makes First throw, and this is rethrown
                // as JSONParseException.
                Units = objT.Properties().First().Name;
            }
            catch (Exception e)
            {
                throw new JSONParseException($"Error parsing \"{GetType().Name}\" JSON.", e);
            }
        }
        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // This writes {"<Units>": {"unit": {}}}. Parsing that back takes the first property
            // name and returns the same Units, so a write-then-read round trip keeps the unit
            // unchanged. Because TypeId returns Units, the unit string is also this object's type
            // id.
            return new JObject{[Units] = new JObject{["unit"] = new JObject{}}};
        }
    }
}
