using Autodesk.GeometryPrimitives.Dynamo.Design;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.JSON;

namespace Autodesk.GeometryPrimitives.Dynamo.Geometry
{
    /// <summary>
    /// A composite curve.
    /// </summary>
    public class CompositeCurve : Curve
    {
        #region Public Constructors

        ///<summary>
        ///Default constructor.
        ///</summary>
        public CompositeCurve() {
        }

        /// <summary>
        /// String constructor.
        /// </summary>
        /// <param name="json">json string</param>
        public CompositeCurve(string json) {
            Parse(json);
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public CompositeCurve(JToken jsonToken) {
            Parse(jsonToken);
        }

        #endregion

        #region Public Properties & Getters/Setters
        /// <summary>
        /// Curves is never null, because a null assignment installs an empty array.
        /// </summary>
        private CurveArray _curves = new CurveArray();
        /// <summary>
        /// The curve array.
        /// </summary>
        public CurveArray Curves { get => _curves; set => _curves = value ?? new CurveArray(); }
        #endregion

        #region Override Properties

        ///<summary>
        /// Type name - Metadata.
        ///</summary>
        public override string TypeId => TypeIds.CompositeCurve;

        #endregion

        #region Private Abstract Methods

        ///<summary>
        /// Parse Change Set JSON
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseChangeSetJSON(JToken jsonToken) {
            try {
                base.ParseChangeSetJSON(jsonToken[TypeIds.ParamRange]);
                // Clear empties the old array instance before it is replaced. Any other reference
                // to that array sees it emptied.
                Curves.Clear();
                Curves = new CurveArray(jsonToken[CurveArray.PropertyName], "curves");
            } catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing composite curve JSON.", ex);
            }
        }

        ///<summary>
        /// Parse APS Data JSON.
        ///</summary>
        ///<param name="jsonToken">JSON token collecion</param>
        internal override void ParseAPSJSON(JToken jsonToken) {
            try {
                base.ParseAPSJSON(jsonToken);
                Curves.Clear();
                // ObjectFactory parses in the default format: make it APS for the curves.
                var format = ObjectFactory.DefaultJSONFormatSpec;
                // The factory reads each item in its default format. That default is switched to
                // APS for the loop and restored in finally, even when an item fails to parse.
                ObjectFactory.DefaultJSONFormatSpec = ObjectFactory.JSONFormatSpecification.APSJSON;
                try {
                    // A missing "curves" key makes the loop throw, and so does a value that is not
                    // an array. Both are rethrown as JSONParseException.
                    foreach (JToken item in (JArray)jsonToken["curves"]) {
                        Curves.Add(ObjectFactory.FromObjectTypeId<Curve>(item));
                    }
                }
                finally {
                    ObjectFactory.DefaultJSONFormatSpec = format;
                }
            }
            catch (Exception ex) {
                //Unexpected and required data missing
                throw new JSONParseException("Error parsing CompositeCurve curve JSON.", ex);
            }
        }

        ///<summary>
        ///To Change Set JSON.
        ///</summary>
        override internal JObject ToChangeSetJSON(bool includeTypeId = false) {
            JObject jsonToken = new JObject() {
                [TypeIds.ParamRange] = base.ToChangeSetJSON(),
                [CurveArray.PropertyName] = Curves.ToHFDMArray("curves"),
            };
            return jsonToken.ConditionallyType(TypeId, includeTypeId);
        }

        ///<summary>
        /// To APS Data JSON.
        ///</summary>
        override internal JObject ToAPSJSON(bool includeTypeId = false) {

            JArray curvesArray = new JArray();
            // Each curve is written with its type id so that the factory can rebuild the concrete
            // curve type when reading.
            Curves.ForEach(crv => curvesArray.Add( crv.ToAPSJSON(true) ) );

            JObject jsonToken = base.ToAPSJSON();
            jsonToken["curves"] = curvesArray;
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

            if (obj is CompositeCurve other == false)
                return false;

            // The comparison is order-sensitive and uses each curve's own Equals.
            return base.Equals(obj) && Curves.SequenceEqual(other.Curves);
        }

        /// <summary>
        /// Validate object data.
        /// </summary>
        public override void Validate() {
            base.Validate();

            foreach (Curve crv in Curves) {
                // Each member curve is validated before the composite-specific rules are checked.
                crv.Validate();

                if (crv.Range.Type != ParamRange.RangeType.Finite)
                    throw new ValidateGeometryException("Composite curve must be constructed from curves with finite ranges");

                //circles can't test using the range must test arc's radias range which are produced using the range.
                if (crv is Circle circle) {
                    // A circle spanning 2π or more is rejected. For example, the default Circle
                    // range of -π to π has width 2π, so an unmodified Circle fails this check.
                    if (System.Math.Abs(circle.Range.High - circle.Range.Low) >= 2 * System.Math.PI)
                        throw new ValidateGeometryException("Composite curve must not be constructed from a circle with a with finite ranges less then 2 PI");
                }
            }
        }

        #endregion
    }
}
