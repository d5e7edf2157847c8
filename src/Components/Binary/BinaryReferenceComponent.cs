/*
 * Holds a pointer into a binary buffer: an id and revision string plus a start and end offset.
 * They are read from and written to a "binary_reference" object, with the strings under the
 * TypeIds.String key and the offsets under the TypeIds.Uint32 key. Geometry whose data lives
 * outside JSON owns one of these and uses IsEmpty to decide whether a reference is written at all.
 */
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.GeometryPrimitives.Dynamo.Components
{
    /// <summary>
    /// This class stores a reference to a given Binary geometry.
    /// </summary>
    public class BinaryReferenceComponent : Base
    {
        public BinaryReferenceComponent() { }
        public BinaryReferenceComponent(string json) { Parse(json); }
        public BinaryReferenceComponent(JToken jsonToken) { Parse(jsonToken); }

        /// <summary>
        /// Binary geometry id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Id revision.
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// The start of the range of this data in the buffer specified above.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// The end of the range of this data in the buffer specified above.
        /// </summary>
        public int End { get; set; }

        /// <summary>
        /// True for a null, empty or whitespace-only Id. Revision and offsets are not consulted, so
        /// a reference with offsets but no id still counts as empty.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Id);

        /// <inheritdoc />
        public override string TypeId => TypeIds.BinaryReferenceComponent;

        #region JSON Methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                Id = (string)jsonToken["binary_reference"][TypeIds.String]["id"];
                Revision = (string)jsonToken["binary_reference"][TypeIds.String]["revision"];

                // A missing or null offset makes the int cast throw, as does a value beyond int
                // range, and the exception is wrapped below. A missing id or revision under a
                // present string object just yields null.
                End = (int)jsonToken["binary_reference"][TypeIds.Uint32]["end"];
                Start = (int)jsonToken["binary_reference"][TypeIds.Uint32]["start"];
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing \"" + GetType().Name + "\" JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // Null strings are written as empty strings, so a reference parsed with a missing id
            // serializes back with an empty one.
            var jsonObj = new JObject
            {
                ["binary_reference"] = new JObject
                {
                    [TypeIds.String] = new JObject
                    {
                        ["id"] = Id ?? string.Empty,
                        ["revision"] = Revision ?? string.Empty
                    },
                    [TypeIds.Uint32] = new JObject
                    {
                        ["end"] = End,
                        ["start"] = Start
                    }
                }
            };

            return jsonObj.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (!(obj is BinaryReferenceComponent other)) return false;

            // All four fields must match exactly, and the strings compare by ordinal value.
            return Id == other.Id && Revision == other.Revision && Start == other.Start && End == other.End;
        }
    }
}
