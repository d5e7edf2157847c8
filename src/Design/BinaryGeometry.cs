/*
 * Base for geometry whose data lives in a binary file rather than in JSON: the JSON form carries
 * only a binary reference, and the file path is checked at validation. Parsing fills the
 * ReferenceComp instance in place, serialization writes either that reference or an empty geometry
 * object, and subclasses supply only the type id.
 */
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a Binary geometry.
    /// </summary>
    public abstract class BinaryGeometry : Geometry.Geometry
    {
        #region Public properties

        /// <summary>
        /// Reference
        /// </summary>
        public Components.BinaryReferenceComponent ReferenceComp { get; } = new Components.BinaryReferenceComponent();

        /// <summary>
        /// Path to binary file when not serialized in JSON format.
        /// </summary>
        public string Path { get; set; }

        public string Id { get; set; }

        #endregion

        #region Constructors

        public BinaryGeometry() { }
        public BinaryGeometry(string json) { Parse(json); }
        public BinaryGeometry(JToken jsonToken) { Parse(jsonToken); }

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                var jObj = (JObject)jsonToken;
                // Without the key, the reference keeps whatever values it already had. A token
                // that is not an object fails the cast and is reported as a parse error.
                if (jObj.ContainsKey(TypeIds.BinaryReferenceComponent))
                {
                    ReferenceComp.ParseChangeSetJSON(jObj[TypeIds.BinaryReferenceComponent]);
                }
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing binary JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            JObject jsonObj;
            // An empty reference (no usable id) is written as an empty geometry object instead of
            // the reference, so parsing that output leaves the reference untouched.
            if (!ReferenceComp.IsEmpty)
            {
                jsonObj = new JObject
                {
                    [TypeIds.BinaryReferenceComponent] = ReferenceComp.ToChangeSetJSON()
                };
            }
            else
            {
                jsonObj = new JObject
                {
                    ["geometry"] = new JObject { }
                };
            }

            return jsonObj.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            if (!(obj is BinaryGeometry other)) return false;

            // Id is not compared, so two geometries match on path and the four reference fields
            // alone.
            return Path == other.Path && ReferenceComp.Equals(other.ReferenceComp);
        }

        public override void Validate()
        {
            base.Validate();
            // File.Exists returns false for a null or empty path, so an unset Path also fails
            // validation.
            if (!File.Exists(Path)) throw new ValidateGeometryException($"Binary geometry file ({Path}) not found.");
        }

        #endregion
    }
}
