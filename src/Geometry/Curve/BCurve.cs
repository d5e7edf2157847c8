using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using static Autodesk.GeometryPrimitives.Dynamo.JSON.Extensions;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A B-spline curve.
    /// </summary>
    public class BCurve : Curve
    {
        #region Fields and Properties

        /// <summary>
        /// The degree of the spline curve.
        /// </summary>
        /// <remarks>Default: 1 (linear segments).</remarks>
        public int Degree { get; set; } = 1;

        /// <summary>
        /// The backing lists are never null because each setter replaces null with an empty list,
        /// so Count and indexing need no null checks.
        /// </summary>
        private List<double> _knots = new List<double>();

        /// <summary>
        /// The array of knot values for the curve.
        /// </summary>
        public List<double> Knots
        {
            get => _knots;
            set => _knots = value ?? new List<double>();
        }

        private List<Point3d> _controlPoints = new List<Point3d>();

        /// <summary>
        /// The array of control points for the curve.
        /// </summary>
        public List<Point3d> ControlPoints
        {
            get => _controlPoints;
            set => _controlPoints = value ?? new List<Point3d>();
        }

        private List<double> _weights = new List<double>();

        /// <summary>
        /// The array of weights for the curve.
        /// </summary>
        public List<double> Weights
        {
            get => _weights;
            set => _weights = value ?? new List<double>();
        }

        /// <summary>
        /// Override of the parameter range, tracking whether user has explicitly set it.
        /// </summary>
        private bool userRange = false;

        /// <summary>
        /// The parameter range of the curve.
        /// </summary>
        /// <remarks>If not explicitly set, it is based on the knot values.</remarks>
        public override ParamRange Range
        {
            get
            {
                // While no range has been set explicitly, the range is rebuilt from the knots on
                // every read, so it follows knot edits. It is stored in base.Range so that base
                // serialization and equality see it.
                if (!userRange)
                    base.Range = DefaultRange;
                return base.Range;
            }
            set
            {
                // Any assignment pins the range, even one equal to the default. Only the parse
                // methods clear the flag again.
                base.Range = value;
                userRange = true;
            }
        }

        /// <summary>
        /// The default parameter range based on knot values.
        /// </summary>
        private ParamRange DefaultRange
        {
            get
            {
                // Example: knots [0,0,1,2,2] give Finite 0..2. An empty knot list falls back to a
                // parameterless ParamRange.
                return Knots.Count > 0 ?
                    new ParamRange(ParamRange.RangeType.Finite, Knots[0], Knots[Knots.Count - 1]) :
                    new ParamRange();
            }
        }

        /// <summary>
        /// Test if current <see cref="Range"/> is the default based on knot values.
        /// </summary>
        private bool IsDefaultRange
        {
            get
            {
                // This reads base.Range directly, because the Range getter would overwrite it
                // while userRange is false. The tolerance lets values that went through JSON still
                // count as the default.
                return Knots.Count == 0 ? base.Range.Type == ParamRange.RangeType.Infinite : base.Range.Type == ParamRange.RangeType.Finite &&
                    Base.AreEssentiallyEqual(base.Range.Low, Knots[0], MachineTolerance) &&
                    Base.AreEssentiallyEqual(base.Range.High, Knots[Knots.Count - 1], MachineTolerance);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BCurve() : base() { }

        /// <summary>
        /// Construct <see cref="BCurve"/> from JSON string.
        /// </summary>
        /// <param name="json">JSON string.</param>
        public BCurve(string json) : base() => Parse(json);

        /// <summary>
        /// Construct <see cref="BCurve"/> from JSON token.
        /// </summary>
        /// <param name="jsonToken">JSON token.</param>
        public BCurve(JToken jsonToken) : base() => Parse(jsonToken);

        #endregion

        #region IJSON implementation

        /// <inheritdoc cref="Base.TypeId"/>
        public override string TypeId => TypeIds.BCurve;

        /// <inheritdoc cref="IJSON.ParseChangeSetJSON(JToken)"/>
        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // Each section sits under a type-id key: range, degree, and float arrays. This
                // mirrors the layout written by ToChangeSetJSON.
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);

                Degree = (int)jsonToken[TypeIds.Uint32]["degree"];

                // get knots array
                Knots.Clear();
                JArray array = jsonToken.FromArrayObject("knots");
                foreach (var v in array)
                {
                    Knots.Add((double)v);
                }

                // get control points
                ControlPoints.Clear();
                array = jsonToken.FromArrayObject("controlPoints");
                // Control points are stored as flat x,y,z triples. A trailing 1 or 2 values are
                // ignored; for example, 7 values give 2 points, and fewer than 3 values give none.
                for (var c = 0; c < array.Count - 2; c += 3)
                {
                    ControlPoints.Add(new Point3d(
                        (double)array[c],
                        (double)array[c + 1],
                        (double)array[c + 2]));
                }

                // get weights array
                Weights.Clear();
                // Weights are optional. If the key is absent, Weights stays empty and the curve is
                // treated as non-rational.
                var propObj = jsonToken[TypeIds.ArrayType(TypeIds.Float64)] as JObject;
                if (propObj != null && propObj.ContainsKey("weights"))
                {
                    array = jsonToken.FromArrayObject("weights");
                    foreach (var w in array)
                    {
                        Weights.Add((double)w);
                    }
                }

                // Use default if input range is default, else set user range flag
                userRange = !IsDefaultRange;
            }
            catch (Exception ex)
            {
                throw new JSONParseException("Error parsing B-spline curve JSON.", ex);
            }
        }

        /// <inheritdoc cref="IJSON.ParseChangeSetJSON(JToken)"/>
        internal override void ParseAPSJSON(JToken jsonToken)
        {
            try
            {
                // The APS form is flat, so the whole token goes to the base parser instead of a
                // type-id section.
                base.ParseAPSJSON(jsonToken);

                Degree = (int)jsonToken["degree"];

                // get knots array
                Knots.Clear();
                // A missing or non-array "knots" value throws here, and the catch below wraps it
                // as a JSONParseException.
                JArray array = (JArray)jsonToken["knots"];
                foreach (var v in array)
                {
                    Knots.Add((double)v);
                }

                // get control points
                ControlPoints.Clear();
                array = (JArray)jsonToken["controlPoints"];
                for (int c = 0; c < array.Count - 2; c += 3)
                {
                    ControlPoints.Add(new Point3d(
                        (double)array[c],
                        (double)array[c + 1],
                        (double)array[c + 2]));
                }

                // get weights array
                Weights.Clear();
                // A missing or non-array "weights" value leaves Weights empty instead of failing.
                var weights = jsonToken["weights"] as JArray;
                if (weights != null)
                {
                    foreach (var v in weights)
                    {
                        Weights.Add((double)v);
                    }
                }

                // Use default if input range is default, else set user range flag
                userRange = !IsDefaultRange;
            }
            catch (Exception ex)
            {
                throw new JSONParseException("Error parsing B-spline curve JSON.", ex);
            }
        }

        /// <inheritdoc cref="IJSON.ToChangeSetJSON(bool)"/>
        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            var knots = new JArray();
            foreach (var k in Knots)
                knots.Add(k);

            var controlPoints = new JArray();
            foreach (var cp in ControlPoints)
            {
                controlPoints.Add(cp.X);
                controlPoints.Add(cp.Y);
                controlPoints.Add(cp.Z);
            }

            var weights = new JArray();
            foreach (var w in Weights)
                weights.Add(w);

            var retval = new JObject
            {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),

                [TypeIds.Uint32] = new JObject
                {
                    ["degree"] = Degree
                },

                [TypeIds.ArrayType(TypeIds.Float64)] = new JObject
                {
                    ["knots"] = knots.ToHFDMArray(),
                    ["controlPoints"] = controlPoints.ToHFDMArray()
                }
            };
            // Weights are written only when present, which matches the parsers treating a missing
            // key as no weights.
            if (weights.Count > 0)
            {
                retval[TypeIds.ArrayType(TypeIds.Float64)]["weights"] = weights.ToHFDMArray();
            }
            return retval.ConditionallyType(TypeId, includeTypeId);
        }

        /// <inheritdoc cref="IJSON.ToChangeSetJSON(bool)"/>
        internal override JObject ToAPSJSON(bool includeTypeId = false)
        {
            var knots = new JArray();
            foreach (var k in Knots)
                knots.Add(k);

            var controlPoints = new JArray();
            foreach (var cp in ControlPoints)
            {
                controlPoints.Add(cp.X);
                controlPoints.Add(cp.Y);
                controlPoints.Add(cp.Z);
            }

            var weights = new JArray();
            foreach (var w in Weights)
                weights.Add(w);

            // The base fields come first, and the curve data is added to the same flat object.
            var retval = base.ToAPSJSON();
            retval["degree"] = Degree;
            retval["knots"] = knots;
            retval["controlPoints"] = controlPoints;
            if (weights.Count > 0)
            {
                retval["weights"] = weights;
            }
            return retval.ConditionallyType(TypeId, includeTypeId);
        }

        /// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
        public override bool Equals(object obj)
        {
            BCurve bCurve = obj as BCurve;
            if (bCurve == null)
                return false;

            // The lists are compared exactly, element by element, with no tolerance, unlike the
            // knot checks in Validate.
            return base.Equals(bCurve) &&
                Degree == bCurve.Degree &&
                Knots.SequenceEqual(bCurve.Knots) &&
                ControlPoints.SequenceEqual(bCurve.ControlPoints) &&
                Weights.SequenceEqual(bCurve.Weights);
        }

        #endregion

        #region IValidate implementation

        /// <inheritdoc cref="IValidate.Validate()"/>
        public override void Validate()
        {
            base.Validate();

            // Per-value checks run before the structural checks, so NaN or Infinity is reported as
            // bad data rather than as an ordering or count error.
            foreach (var v in Knots)
            {
                // Check that value does not contain NaN or Infinity
                if (Double.IsNaN(v) || Double.IsInfinity(v))
                    throw new ValidateGeometryException("Knot value contains bad data.");
            }

            foreach (var cp in ControlPoints)
            {
                // Check that both point and vector are valid
                if (!cp.IsValid)
                    throw new ValidateGeometryException("Control point value contains bad data.");
            }

            foreach (var v in Weights)
            {
                // Check that value does not contain NaN or Infinity
                if (Double.IsNaN(v) || Double.IsInfinity(v))
                    throw new ValidateGeometryException("Weight value contains bad data.");
            }

            // The degree is checked before the counts, so degreePlus1 is at least 2 when the
            // GetRange calls below run.
            if (Degree < 1)
                throw new ValidateGeometryException("BCurve degree value must be at least one.");

            // Check to make sure sum of degree + 1 and number of controlPoints is equal to number of knots
            var degreePlus1 = Degree + 1;
            // Example: degree 3 with 4 control points needs exactly 8 knots. Passing this check
            // also guarantees Knots.Count >= degreePlus1 for the GetRange calls.
            if (Knots.Count != ControlPoints.Count + degreePlus1)
                throw new ValidateGeometryException("BCurve number of knots must be equal to (number of control points) + (degree + 1)");

            // Knots must be non-decreasing
            if (!Knots.Zip(Knots.Skip(1), (a, b) => a.CompareTo(b) <= 0).All(b => b == true))
                throw new ValidateGeometryException("BCurve knot values must be non-decreasing.");

            // First degreePlus1 knots must equal
            var firstNKnots = Knots.GetRange(0, degreePlus1);
            // The first degreePlus1 knots must match within MachineTolerance. Example: degree 2
            // needs knots such as [0,0,0,...].
            if (firstNKnots.Any(v => !Base.AreEssentiallyEqual(v, firstNKnots.First(), MachineTolerance)))
                throw new ValidateGeometryException($"First {nameof(BCurve)} knot value must be repeated (Degree + 1) times.");

            // Last degreePlus1 knots must equal
            var lastNKnots = Knots.GetRange(Knots.Count - degreePlus1, degreePlus1);
            // The last degreePlus1 knots must likewise match, as in [...,5,5,5] for degree 2.
            if (lastNKnots.Any(v => !Base.AreEssentiallyEqual(v, lastNKnots.First(), MachineTolerance)))
                throw new ValidateGeometryException($"Last {nameof(BCurve)} knot value must be repeated (Degree + 1) times.");

            // check to make sure count of weights is equal to count of control points
            if (Weights.Count > 0)
            {
                // An empty weight list is allowed. Otherwise there must be exactly one weight per
                // control point.
                if (Weights.Count != ControlPoints.Count)
                    throw new ValidateGeometryException($"The number of {nameof(BCurve)} weights must equal the number of control points.");

                // Weights at or below MachineTolerance are rejected, not only zero and negative
                // values.
                if (Weights.FindIndex(v => v <= MachineTolerance) != -1)
                    throw new ValidateGeometryException($"All {nameof(BCurve)} weight values must be greater than zero.");
            }
        }

        #endregion
    }
}
