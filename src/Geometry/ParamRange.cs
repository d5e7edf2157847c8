/*
 * Holds a parameter range as a kind plus low and high bounds, and converts it to and from two JSON
 * layouts. The change-set layout groups the values under type-id keys, with TypeIds.String holding
 * the kind and TypeIds.Float64 holding the bounds. The APS layout stores type, low and high as
 * flat keys. Both readers parse the kind from its enum name and wrap any failure in
 * JSONParseException, and both writers emit that name through ToString, so output from one writer
 * reads back through the matching parser.
 */
using System;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A parameter range of a curve or surface.
    /// </summary>
    public class ParamRange : Base
    {
        /// <summary>
        /// Kinds of parameter range.
        /// </summary>
        public enum RangeType
        {
            Finite,
            Infinite,
        }

        #region Constructors

        /// <summary>
        /// Constructs an infinite range, low: -∞, high: ∞.
        /// </summary>
        public ParamRange() { }

        /// <summary>
        /// Constructs a range of a given type and bounds.
        /// </summary>
        public ParamRange(RangeType type, double low, double high)
        {
            Type = type;
            Low = low;
            High = high;
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public ParamRange(JToken jsonToken) { Parse(jsonToken); }

        #endregion

        #region Public properties

        /// <summary>
        /// These defaults make a range run from -∞ to +∞, and the parameterless constructor keeps
        /// them.
        /// </summary>
        public RangeType Type { get; set; } = RangeType.Infinite;
        public double Low { get; set; } = double.NegativeInfinity;
        public double High { get; set; } = double.PositiveInfinity;

        /// <summary>
        /// True when infinite, or finite with finite bounds ordered low to high.
        /// </summary>
        public bool IsValid => Type == RangeType.Infinite || (Math.Point3d.IsFinite(Low) && Math.Point3d.IsFinite(High) && Low <= High);

        /// <inheritdoc />
        public override string TypeId => TypeIds.ParamRange;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // Enum.Parse matches the name case-sensitively, so "Finite" parses but "finite" or
                // an unknown name throws and is rewrapped below.
                Type = (RangeType)Enum.Parse(typeof(RangeType), (string)jsonToken[TypeIds.String]["type"]);
                // A missing key yields a null token, and the cast to double then throws, so absent
                // bounds fail instead of falling back to a default.
                Low = (double)jsonToken[TypeIds.Float64]["low"];
                // Fields are assigned in order, so if this read fails, Type and Low already hold
                // their new values when the exception leaves.
                High = (double)jsonToken[TypeIds.Float64]["high"];
            }
            catch (Exception e)
            {
                // A missing section, a bad name or a bad number is rethrown as JSONParseException
                // with the cause kept as the inner exception.
                throw new JSONParseException("Error parsing param range JSON.", e);
            }
        }

        internal override void ParseAPSJSON(JToken jsonToken)
        {
            try
            {
                Type = (RangeType)Enum.Parse(typeof(RangeType), (string)jsonToken["type"]);
                Low = (double)jsonToken["low"];
                High = (double)jsonToken["high"];
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing param range JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            return new JObject
            {
                [TypeIds.String] = new JObject { ["type"] = Type.ToString() },
                [TypeIds.Float64] = new JObject { ["low"] = Low, ["high"] = High }
            }.ConditionallyType(TypeId, includeTypeId);
        }

        internal override JObject ToAPSJSON(bool includeTypeId = false)
        {
            // The same three values are written as flat keys without type-id grouping, which is
            // the shape ParseAPSJSON reads.
            return new JObject
            {
                ["type"] = Type.ToString(),
                ["low"] = Low,
                ["high"] = High
            }.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            // double.Equals treats NaN as equal to NaN, unlike ==, so two ranges with the same
            // type and NaN bounds compare equal.
            return obj is ParamRange other && Type == other.Type && Low.Equals(other.Low) && High.Equals(other.High);
        }

        #endregion
    }
}
