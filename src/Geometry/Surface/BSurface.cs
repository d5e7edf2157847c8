/*
 * Holds a B-spline surface as u and v degrees, u and v knot lists, control points and optional
 * weights, and converts it to and from two JSON layouts. The change-set layout groups values under
 * type-id keys (ranges, Uint32 degrees, Float64 arrays), while the APS layout uses flat keys and
 * stores control points as one flat x, y, z number array. The u and v ranges follow the first and
 * last knots until a caller assigns them; both parse methods recompute that state after loading.
 * Validate checks the finished data: finite numbers, degrees, knot order and count, repeated end
 * knots, and weight count and sign.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Newtonsoft.Json.Linq;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{

    /// <summary>
    /// A B-spline surface.
    /// </summary>
    public class BSurface : Surface
    {

        #region Public Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BSurface() {
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public BSurface(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public BSurface(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters

        ///<summary>
        ///The u-degree of the interpolator.
        ///</summary>
        public int UDegree { get; set; } = 1;

        ///<summary>
        ///The v-degree of the interpolator.
        ///</summary>
        public int VDegree { get; set; } = 1;

        private List<double> _uKnots = new List<double>();
        ///<summary>
        ///The u knots of the interpolator.
        ///</summary>
        public List<double> UKnots {
            get => _uKnots;
            // Assigning null stores a new empty list, so UKnots is never null and the parse code
            // can Clear and Add on it directly.
            set => _uKnots = value ?? new List<double>();
        }

        private List<double> _vKnots = new List<double>();
        ///<summary>
        ///The v knots of the interpolator.
        ///</summary>
        public List<double> VKnots
        {
            get => _vKnots;
            set => _vKnots = value ?? new List<double>();
        }

        /// <summary>
        /// In the APS layout these become consecutive x, y, z values in list order, and are read
        /// back three values at a time.
        /// </summary>
        private List<Math.Point3d> _controlPoints = new List<Math.Point3d>();
        /// <summary>
        /// The control points defining the surface.
        /// </summary>
        public List<Math.Point3d> ControlPoints { get => _controlPoints; set => _controlPoints = value ?? new List<Math.Point3d>(); }

        /// <summary>
        /// An empty list means the surface has no weights: both writers then omit the weights key.
        /// When the list is not empty, Validate requires one weight per control point.
        /// </summary>
        private List<double> _weights = new List<double>();
        /// <summary>
        /// The weights of the control points.
        /// </summary>
        public List<double> Weights { get => _weights; set => _weights = value ?? new List<double>(); }

        /// <summary>
        /// While false, each read of URange overwrites the base range with the knot-derived
        /// default, so the range keeps tracking later knot edits. Any use of the setter sets it
        /// true, even if the assigned value equals the default.
        /// </summary>
        private bool userURange = false;
        ///<summary>
        /// Range of parameter values that define the surface in the u-direction.
        ///</summary>
        public override ParamRange URange {
            // For example, UKnots [0, 0, 1, 2, 2] gives a finite range from 0 to 2; with no knots
            // the result is a default-constructed ParamRange.
            get { if (userURange == false) base.URange = DefaultURange; return base.URange; }
            set { base.URange = value; userURange = true; }
        }

        private bool userVRange = false;
        ///<summary>
        /// Range of parameter values that define the surface in the v-direction.
        ///</summary>
        public override ParamRange VRange {
            // Same rule as URange, using the first and last v knots.
            get { if (userVRange == false) base.VRange = DefaultVRange; return base.VRange; }
            set { base.VRange = value; userVRange = true; }
        }

        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.BSurface;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        /// Parse Change Set JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                // Ranges are read from the ParamRange-typed group, which is where ToChangeSetJSON
                // writes the base output.
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                // Both degrees come from the Uint32 group; a missing group or key throws and is
                // rethrown below as JSONParseException.
                this.UDegree = (int)jsonToken[TypeIds.Uint32]["uDegree"];
                this.VDegree = (int)jsonToken[TypeIds.Uint32]["vDegree"];
                // Unlike the APS path, the change-set path replaces the knot, control point and
                // weight lists with new instances rather than refilling the existing ones.
                this.UKnots = jsonToken.FromArrayObject("uKnots").Select(v => (double)v).ToList();
                this.VKnots = jsonToken.FromArrayObject("vKnots").Select(v => (double)v).ToList();
                this.ControlPoints = jsonToken.FromArrayObject("controlPoints").ToPoints();
                // Cleared first so weights from an earlier state do not survive when this token
                // has no weights entry.
                this.Weights.Clear();
                // Weights are optional and are read only when the Float64 array group has a
                // "weights" key.
                if (jsonToken[TypeIds.ArrayType(TypeIds.Float64)]["weights"] != null) {
                    this.Weights = jsonToken.FromArrayObject("weights").Select(v => (double)v).ToList();
                }
                // Must run after the knots are loaded, because IsDefaultURange compares against
                // them. A parsed range equal to the knot ends within MachineTolerance goes back to
                // tracking the knots; any other range stays fixed.
                this.userURange = !IsDefaultURange;
                this.userVRange = !IsDefaultVRange;
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing B-spline surface JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        internal override JObject ToChangeSetJSON(bool includeTypeId = false) {
            // Knots, control points and weights all go under one Float64-array group; control
            // points are flattened with ToFlatArray before conversion.
            JObject arrays = new JObject {
                ["uKnots"] = new JArray(this.UKnots).ToHFDMArray(),
                ["vKnots"] = new JArray(this.VKnots).ToHFDMArray(),
                ["controlPoints"] = this.ControlPoints.ToFlatArray().ToHFDMArray()
            };
            // Written only when weights exist, which matches the parsers treating a missing key as
            // no weights.
            if (this.Weights.Count > 0) {
                arrays["weights"] = new JArray(this.Weights).ToHFDMArray();
            }

            JObject jsonToken = new JObject {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),
                [TypeIds.Uint32] = new JObject { ["uDegree"] = this.UDegree, ["vDegree"] = this.VDegree },
                [TypeIds.ArrayType(TypeIds.Float64)] = arrays
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                base.ParseAPSJSON(jsonToken);
                // The APS layout keeps degrees, knots, control points and weights as top-level
                // keys next to the base range data.
                this.UDegree = (int)jsonToken["uDegree"];
                this.VDegree = (int)jsonToken["vDegree"];
                // Each list is cleared and refilled in place, so a caller holding a reference to
                // UKnots sees the parsed values.
                this.UKnots.Clear();
                JArray jsonArray = (JArray)jsonToken["uKnots"];
                foreach (JToken item in jsonArray) {
                    this.UKnots.Add((double)item);
                }
                this.VKnots.Clear();
                jsonArray = (JArray)jsonToken["vKnots"];
                foreach(JToken item in jsonArray) {
                    this.VKnots.Add((double)item);
                }
                this.ControlPoints.Clear();
                jsonArray = (JArray)jsonToken["controlPoints"];
                // The bound Count - 2 makes every group of three start at i with i + 2 in range.
                // With seven values, i takes 0 and 3, giving two points, and the value at index 6
                // is ignored; with zero values the loop does not run.
                for (int i = 0; i < jsonArray.Count - 2; i += 3) {
                    this.ControlPoints.Add(new Point3d((double)jsonArray[i], (double)jsonArray[i + 1], (double)jsonArray[i + 2]));
                }
                this.Weights.Clear();
                // The pattern match leaves Weights empty when the key is missing or does not hold
                // an array.
                if (jsonToken["weights"] is JArray weightsArray) {
                    foreach (JToken item in weightsArray) {
                        this.Weights.Add((double)item);
                    }
                }
                // Same order requirement as in the change-set parser: the knots must already be
                // loaded.
                this.userURange = !IsDefaultURange;
                this.userVRange = !IsDefaultVRange;
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing B-spline surface JSON.", ex);
            }
        }

        ///<summary>
        ///To APS Data JSON.
        ///</summary>
        internal override JObject ToAPSJSON(bool includeTypeId = false) {
            JArray uKnotsArray = new JArray();
            foreach (double uKnot in this.UKnots) {
                uKnotsArray.Add(uKnot);
            }
            JArray vKnotsArray = new JArray();
            foreach (double vKnot in this.VKnots) {
                vKnotsArray.Add(vKnot);
            }
            // Flattens each point to x, y, z so the APS parser can rebuild points from triples.
            JArray controlPointsArray = new JArray();
            foreach (Point3d point in this.ControlPoints) {
                controlPointsArray.Add(point.X);
                controlPointsArray.Add(point.Y);
                controlPointsArray.Add(point.Z);
            }
            JArray weightsArray = new JArray();
            foreach (double weight in this.Weights) {
                weightsArray.Add(weight);
            }

            // The base object is requested without a type id, so only this surface's TypeId can be
            // attached at the end.
            JObject jsonToken = base.ToAPSJSON(false);
            jsonToken["uDegree"] = this.UDegree;
            jsonToken["vDegree"] = this.VDegree;
            jsonToken["uKnots"] = uKnotsArray;
            jsonToken["vKnots"] = vKnotsArray;
            jsonToken["controlPoints"] = controlPointsArray;
            // An empty weights list is left out entirely rather than written as an empty array.
            if (weightsArray.Count > 0) {
                jsonToken["weights"] = weightsArray;
            }

            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public Operators

        ///<summary>
        /// Values Equal operator.
        ///</summary>
        ///<param name="obj">object for evaluation</param>
        ///<returns> true on success, else false</returns>
        public override bool Equals(object obj) {
            // SequenceEqual compares list elements in order; knots and weights use exact double
            // equality rather than a tolerance, and points use Point3d.Equals.
            if (obj is BSurface other == false)
                return false;

            return base.Equals(other) &&
                   this.UDegree == other.UDegree &&
                   this.VDegree == other.VDegree &&
                   UKnots.SequenceEqual(other.UKnots) &&
                   VKnots.SequenceEqual(other.VKnots) &&
                   ControlPoints.SequenceEqual(other.ControlPoints) &&
                   Weights.SequenceEqual(other.Weights);
        }

        /// <summary>
        /// Cacluates and returns the default urange.
        /// </summary>
        private ParamRange DefaultURange =>
            (this.UKnots.Count > 0) ?
                new ParamRange(ParamRange.RangeType.Finite, this.UKnots[0], this.UKnots[this.UKnots.Count - 1]) :
                new ParamRange();

        /// <summary>
        /// Cacluates and returns the default vrange.
        /// </summary>
        private ParamRange DefaultVRange =>
            (this.VKnots.Count > 0) ?
                new ParamRange(ParamRange.RangeType.Finite, this.VKnots[0], this.VKnots[this.VKnots.Count - 1]) :
                new ParamRange();


        /// <summary>
        /// Is URange default.
        /// </summary>
        private bool IsDefaultURange =>
            (this.UKnots.Count == 0) ?
                base.URange.Type == ParamRange.RangeType.Infinite :
                base.URange.Type == ParamRange.RangeType.Finite &&
                    Components.Base.AreEssentiallyEqual(base.URange.Low, this.UKnots[0], MachineTolerance) &&
                    Components.Base.AreEssentiallyEqual(base.URange.High, this.UKnots[this.UKnots.Count - 1], MachineTolerance);

        /// <summary>
        /// Is VRange default.
        /// </summary>
        private bool IsDefaultVRange =>
            (this.VKnots.Count == 0) ?
                base.VRange.Type == ParamRange.RangeType.Infinite :
                base.VRange.Type == ParamRange.RangeType.Finite &&
                    Components.Base.AreEssentiallyEqual(base.VRange.Low, this.VKnots[0], MachineTolerance) &&
                    Components.Base.AreEssentiallyEqual(base.VRange.High, this.VKnots[this.VKnots.Count - 1], MachineTolerance);

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            // The surface-level checks run first; then come the finite-value checks, degree
            // limits, knot ordering, knot counts, end-knot repetition and weights, in that order.
            base.Validate();

            foreach (double uknot in this.UKnots) {
                if (double.IsNaN(uknot) || double.IsInfinity(uknot)) {
                    throw new ValidateGeometryException("uKnot value contains bad data.");
                }
            }
            foreach (double vknot in this.VKnots) {
                if (double.IsNaN(vknot) || double.IsInfinity(vknot)) {
                    throw new ValidateGeometryException("vKnot value contains bad data.");
                }
            }
            foreach (Math.Point3d controlPoint in this.ControlPoints) {
                if (!controlPoint.IsValid) {
                    throw new ValidateGeometryException("Control point value contains bad data.");
                }
            }
            foreach (double weight in this.Weights) {
                if (double.IsNaN(weight) || double.IsInfinity(weight)) {
                    throw new ValidateGeometryException("Weight value contains bad data.");
                }
            }
            //Range checks for degrees
            if (UDegree < 1) {
                // Degrees below one are rejected before any knot count depends on them.
                throw new ValidateGeometryException("BSurface u degree value must be at least one.");
            }
            if (VDegree < 1) {
                throw new ValidateGeometryException("BSurface v degree value must be at least one.");
            }
            //non-decreasing order for u knots
            if(UKnots.Zip(UKnots.Skip(1),(a,b) => a.CompareTo(b) <= 0).All(b => b == true) == false) {
                // Zip pairs each u knot with its successor; for [0, 0, 1, 0.5] the pair (1, 0.5)
                // fails, so this throws. A single knot or an empty list produces no pairs and
                // passes.
                throw new ValidateGeometryException("BSurface u knot values must be non-decreasing.");
            }
            //non-decreasing order for v knots"
            if(VKnots.Zip(VKnots.Skip(1),(a,b) => a.CompareTo(b) <= 0).All(b => b == true) == false) {
                throw new ValidateGeometryException("BSurface v knot values must be non-decreasing.");
            }

            // For example, degree 2 needs at least three knots in each direction.
            int uDegreePlus1 = UDegree + 1;
            int vDegreePlus1 = VDegree + 1;
            // These count checks also keep the GetRange calls below within bounds.
            if(UKnots.Count < uDegreePlus1) {
                throw new ValidateGeometryException("BSurface must have at least (u Degree + 1) u knot values.");
            }
            if(VKnots.Count < vDegreePlus1) {
                throw new ValidateGeometryException("BSurface must have at least (v Degree + 1) v knot values.");
            }

            //Check U end knots
            var subSetUFirst = UKnots.GetRange(0, uDegreePlus1);
            // The first degree + 1 knots must all match the first one within MachineTolerance.
            // With degree 2, [0, 0, 0, 0.5, 1, 1, 1] passes, while [0, 0, 0.1, ...] throws.
            if(subSetUFirst.Any(v => Components.Base.AreEssentiallyEqual(v, subSetUFirst.First(), MachineTolerance) == false )) {
                throw new ValidateGeometryException("First BSurface u knot value must be repeated (Degree + 1) times.");
            }
            var subSetVFirst = VKnots.GetRange(0, vDegreePlus1);
            if(subSetVFirst.Any(v => Components.Base.AreEssentiallyEqual(v, subSetVFirst.First(), MachineTolerance) == false)) {
                throw new ValidateGeometryException("First BSurface v knot value must be repeated (Degree + 1) times.");
            }
            // The last block starts at Count - (degree + 1) and is compared against its own first
            // element.
            var subSetULast = UKnots.GetRange(UKnots.Count - uDegreePlus1, uDegreePlus1);
            if(subSetULast.Any(v => Components.Base.AreEssentiallyEqual(v, subSetULast.First(), MachineTolerance) == false)) {
                throw new ValidateGeometryException("Last BSurface u knot value must be repeated (Degree + 1) times.");
            }
            var subSetVLast = VKnots.GetRange(VKnots.Count - vDegreePlus1, vDegreePlus1);
            if(subSetVLast.Any(v => Components.Base.AreEssentiallyEqual(v, subSetVLast.First(), MachineTolerance) == false)) {
                throw new ValidateGeometryException("Last BSurface v knot value must be repeated (Degree + 1) times.");
            }

            // Weight checks apply only when weights are present; an unweighted surface skips them.
            if(Weights.Count > 0) {
                if(Weights.Count != ControlPoints.Count) {
                    throw new ValidateGeometryException("The number of BSurface weights must equal the number of control points.");
                }
                // Any weight at or below MachineTolerance fails, so very small positive weights
                // are rejected as well as zero and negative ones.
                if(Weights.FindIndex(v => v <= MachineTolerance) != -1) {
                    throw new ValidateGeometryException("All BSurface weight values must be greater than zero.");
                }
            }
        }

        #endregion
    }
}
