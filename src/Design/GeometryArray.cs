/*
 * A list of one geometry kind that converts to and from an array object keyed by a caller-given
 * property name. Each element is written with its type id so that reading can rebuild it through
 * the object factory, and elements with unrecognized type ids are dropped on read. Equality
 * ignores order.
 */
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a list of Geometry.
    /// </summary>
    public class GeometryArray<T> : List<T> where T : Geometry.Geometry
    {
        #region Constructors

        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public GeometryArray() { }

        /// <summary>
        /// This constructor instantiates a new GeometryArray.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string</param>
        /// <param name="propName">Property name to use for geometry list.</param>
        public GeometryArray(JToken jsonToken, string propName)
        {
            FromHFDMArray(jsonToken, propName);
        }

        #endregion

        #region JSON methods

        internal JObject ToHFDMArray(string propName)
        {
            var objectArray = new JArray();
            // The type id is included so BaseFromObjectTypeId can pick the concrete class when the
            // array is read back.
            ForEach(obj => { objectArray.Add(obj.ToChangeSetJSON(true)); });

            return objectArray.ToHFDMArray(propName);
        }

        internal void FromHFDMArray(JToken jsonToken, string propName)
        {
            Clear();
            var objArray = jsonToken.FromHFDMArray(propName);

            foreach (var item in objArray)
            {
                try
                {
                    // A recognized type that is the wrong kind for T throws InvalidCastException
                    // here, and that exception is not caught.
                    Add((T)ObjectFactory.BaseFromObjectTypeId(item));
                }
                catch (JSONUnknownTypeException)
                {
                    // Could not find type ID for element/property; the element is ignored.
                }
            }
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            if (!(obj is GeometryArray<T> other)) return false;

            if (Count != other.Count) return false;

            // Each item of this list consumes one equal item from a copy of the other, so
            // duplicates must appear equally often: [a, a, b] equals [b, a, a] but not [a, b, b].
            var unmatched = new List<T>(other);
            foreach (var item in this)
            {
                var index = unmatched.FindIndex(it => it.Equals(item));
                if (index == -1) return false;
                unmatched.RemoveAt(index);
            }

            return true;
        }

        public void Validate()
        {
            foreach (var item in this)
            {
                // The first invalid item throws, and later items are not checked.
                item.Validate();
            }
        }

        #endregion
    }
}
