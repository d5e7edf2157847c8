using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.GeometryPrimitives.Dynamo.Components
{
    /// <summary>
    /// Base class for geometry related objects containing business logic and not geometry data.
    /// </summary>
    public class BaseComponent : Base
    {
        #region Public properties

        /// <summary>
        /// This optionally stores a string id to correspond this object to its source.
        /// </summary>
        public string SourceId { get; set; } = string.Empty;

        /// <summary>
        /// This optionally stores a string with name for the object like a geometry or reference.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Optional revision string, stored with SourceId and Name under "objectInfo". Parsing
        /// replaces it; a missing key leaves it null rather than empty.
        /// </summary>
        public string Revision { get; set; } = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Empty constructor for serialization.
        /// </summary>
        public BaseComponent() { }
        /// <summary>
        /// Both constructors parse straight away, so malformed input throws JSONParseException from
        /// the constructor.
        /// </summary>
        public BaseComponent(string json) { Parse(json); }
        public BaseComponent(JToken jsonToken) { Parse(jsonToken); }

        #endregion

        #region Public properites

        public override string TypeId => TypeIds.BaseComponent;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // The three values share one nested path. A missing "objectInfo" object throws and
                // is wrapped below, but a missing inner key casts to null without error.
                SourceId = (string)jsonToken["objectInfo"][TypeIds.String]["sourceId"];
                Name = (string)jsonToken["objectInfo"][TypeIds.String]["name"];
                Revision = (string)jsonToken["objectInfo"][TypeIds.String]["revision"];
            }
            catch (Exception e)
            {
                // Any failure is rethrown as JSONParseException, so callers need to catch only one
                // type. The message names the runtime subclass.
                throw new JSONParseException("Error parsing \"" + GetType().Name + "\" JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // This must mirror the path read in ParseChangeSetJSON, or a round trip loses the
            // values.
            var jsonObj = new JObject
            {
                ["objectInfo"] = new JObject
                {
                    [TypeIds.String] = new JObject
                    {
                        ["sourceId"] = SourceId,
                        ["name"] = Name,
                        ["revision"] = Revision
                    }
                }
            };

            return jsonObj.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion
    }
}
