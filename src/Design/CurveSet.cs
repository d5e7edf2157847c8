using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a set of Geometry.Curves.
    /// </summary>
    public class CurveSet : ObjectSet<Curve>
    {
        #region Constructors

        /// <summary>
        /// This is an empty constructor for serialization.
        /// </summary>
        public CurveSet() { }

        /// <summary>
        /// This constructor instantiates a new CurveSet from given string.
        /// </summary>
        /// <param name="json">JSON string to parse</param>
        public CurveSet(string json) { Parse(json); }

        /// <summary>
        /// This constructor instantiates a new CurveSet from given string.
        /// </summary>
        /// <param name="jsonObj">JObject with JSON string to parse.</param>
        public CurveSet(JObject jsonObj) { Parse(jsonObj); }

        #endregion

        #region Public properites

        /// <inheritdoc />
        public override string TypeId => TypeIds.CurveSet;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // Clearing first makes a re-parse replace the curves instead of appending to them.
                // A failure partway through leaves a partial list.
                Items.Clear();
                // Curves sit under "geometry" in an array wrapper keyed by "curves" and the curve
                // type id. This must match ToChangeSetJSON.
                var itemArray = jsonToken["geometry"].FromArrayObject("curves", TypeIds.Curve);

                foreach (var item in itemArray)
                {
                    // Each element's own type id selects the concrete Curve subclass. Unlike
                    // GeometryArray, an unknown type aborts the whole parse.
                    Items.Add(ObjectFactory.FromObjectTypeId<Curve>(item));
                }
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing curve set JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            var curvesArray = new JArray();
            // Each curve is written with its type id, because parsing needs it to pick the
            // subclass.
            Items.ForEach(crv => { curvesArray.Add(crv.ToChangeSetJSON(true)); });

            var jsonObj = new JObject
            {
                ["geometry"] = curvesArray.ToArrayObject("curves", TypeIds.Curve)
            };

            return jsonObj.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion
    }
}
