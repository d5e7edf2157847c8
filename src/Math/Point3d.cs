/*
 * Point3d holds three double coordinates and converts them to and from two JSON shapes: a flat
 * object with x, y and z keys, and a change-set object that wraps that same flat object under the
 * Float64 key. The change-set parse and write methods delegate to the flat ones, so both shapes
 * share one key layout. IsFinite is also used by Vector3d.IsValid.
 */
using System;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Math
{
    /// <summary>
    /// A point in 3D space.
    /// </summary>
    public class Point3d : Base
    {
        #region Constructors

        /// <summary>
        /// Constructs the origin.
        /// </summary>
        public Point3d() { }

        /// <summary>
        /// Constructs a point from its coordinates.
        /// </summary>
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Point3d(JToken jsonToken) { Parse(jsonToken); }

        #endregion

        #region Public properties

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// True when no coordinate is NaN or infinite.
        /// </summary>
        public bool IsValid => IsFinite(X) && IsFinite(Y) && IsFinite(Z);

        /// <summary>
        /// A new point at the origin.
        /// </summary>
        public static Point3d Origin => new Point3d();

        /// <inheritdoc />
        public override string TypeId => TypeIds.Point3d;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            // If the token or its Float64 entry is absent, null is passed on, and ParseAPSJSON's
            // indexing then fails inside its try, so the error surfaces as JSONParseException.
            ParseAPSJSON(jsonToken?[TypeIds.Float64]);
        }

        internal override void ParseAPSJSON(JToken jsonToken)
        {
            // A missing key gives null and the double cast throws. Coordinates assigned before the
            // failure stay changed: with x present and y missing, X is updated while Y and Z keep
            // their old values.
            try
            {
                X = (double)jsonToken["x"];
                Y = (double)jsonToken["y"];
                Z = (double)jsonToken["z"];
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing point3d JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            return new JObject { [TypeIds.Float64] = ToAPSJSON() }.ConditionallyType(TypeId, includeTypeId);
        }

        internal override JObject ToAPSJSON(bool includeTypeId = false)
        {
            return new JObject { ["x"] = X, ["y"] = Y, ["z"] = Z }.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            // Comparison is exact, with no tolerance, so a point with a NaN coordinate is not
            // equal even to itself.
            return obj is Point3d other && X == other.X && Y == other.Y && Z == other.Z;
        }

        internal static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);

        #endregion
    }
}
