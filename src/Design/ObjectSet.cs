/*
 * Base for a geometry that is itself a collection of geometries of type T, held in a list that
 * callers can enumerate and append to. Equality ignores item order, and validation runs over every
 * item after the base checks.
 */
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Base class for objects containing geometry.
    /// </summary>
    public abstract class ObjectSet<T> : Geometry.Geometry, IEnumerable<T> where T : Geometry.Geometry
    {
        #region Public properties

        /// <summary>
        /// The list instance never changes; CurveSet, for one, clears and refills it in place when
        /// parsing.
        /// </summary>
        public List<T> Items { get; } = new List<T>();

        #endregion

        #region Public methods

        public void Add(T item)
        {
            Items.Add(item);
        }

        public override bool Equals(object obj)
        {
            // Any ObjectSet with the same T qualifies, so two different set classes holding equal
            // items compare equal.
            if (!(obj is ObjectSet<T> other)) return false;

            if (Items.Count != other.Items.Count) return false;

            // Matching consumes items from a copy, so duplicates count: [a, a] does not equal [a,
            // b].
            var unmatched = new List<T>(other.Items);
            foreach (var item in Items)
            {
                var index = unmatched.FindIndex(it => it.Equals(item));
                if (index == -1) return false;
                unmatched.RemoveAt(index);
            }

            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IObject methods

        public override void Validate()
        {
            base.Validate();

            foreach (var item in this)
            {
                item.Validate();
            }
        }

        #endregion
    }
}
