using System;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Math
{
    /// <summary>
    /// A vector in 3D space.
    /// </summary>
    public class Vector3d : Base
    {
        #region Constructors

        /// <summary>
        /// Constructs the null vector.
        /// </summary>
        public Vector3d() { }

        /// <summary>
        /// Constructs a vector from its components.
        /// </summary>
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Vector3d(JToken jsonToken) { Parse(jsonToken); }

        #endregion

        #region Public properties

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// Length of the vector.
        /// </summary>
        public double Magnitude => System.Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// A new vector of length one in the same direction.
        /// </summary>
        public Vector3d Unit
        {
            get
            {
                var magnitude = Magnitude;
                return new Vector3d(X / magnitude, Y / magnitude, Z / magnitude);
            }
        }

        /// <summary>
        /// True when the vector has length one.
        /// </summary>
        public bool IsUnit => AreEssentiallyEqual(Magnitude, 1.0);

        /// <summary>
        /// True when no component is NaN or infinite.
        /// </summary>
        public bool IsValid => Point3d.IsFinite(X) && Point3d.IsFinite(Y) && Point3d.IsFinite(Z);

        /// <summary>
        /// A new unit vector along the X axis.
        /// </summary>
        public static Vector3d XAxis => new Vector3d(1, 0, 0);

        /// <summary>
        /// A new unit vector along the Z axis.
        /// </summary>
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        /// <inheritdoc />
        public override string TypeId => TypeIds.Vector3d;

        #endregion

        #region Public methods

        /// <summary>
        /// Scales this vector to length one.
        /// </summary>
        public void Unitize()
        {
            var unit = Unit;
            X = unit.X;
            Y = unit.Y;
            Z = unit.Z;
        }

        /// <summary>
        /// True when the vector is no longer than the tolerance.
        /// </summary>
        public bool IsNull(double tolerance) => Magnitude <= tolerance;

        /// <summary>
        /// True when the angle between the two vectors is a right angle within the angular tolerance.
        /// </summary>
        public bool IsOrthogonalTo(Vector3d other, double angularTolerance)
        {
            var cosine = (X * other.X + Y * other.Y + Z * other.Z) / (Magnitude * other.Magnitude);
            return System.Math.Abs(cosine) <= System.Math.Sin(angularTolerance);
        }

        public static Vector3d operator *(Vector3d vector, double scale)
        {
            return new Vector3d(vector.X * scale, vector.Y * scale, vector.Z * scale);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3d other && X == other.X && Y == other.Y && Z == other.Z;
        }

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            ParseAPSJSON(jsonToken?[TypeIds.Float64]);
        }

        internal override void ParseAPSJSON(JToken jsonToken)
        {
            try
            {
                X = (double)jsonToken["x"];
                Y = (double)jsonToken["y"];
                Z = (double)jsonToken["z"];
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing vector3d JSON.", e);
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
    }
}
