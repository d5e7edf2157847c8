using System.Collections.Generic;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.JSON
{
    /// <summary>
    /// JSON helpers shared by the ChangeSet (HFDM) serialization of all objects.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Adds the type id to a JSON object when asked.
        /// </summary>
        /// <param name="jsonObj">JSON object to type.</param>
        /// <param name="typeId">Type id from <see cref="TypeIds"/>.</param>
        /// <param name="includeTypeId">Whether the type id is written.</param>
        /// <returns>The same JSON object.</returns>
        public static JObject ConditionallyType(this JObject jsonObj, string typeId, bool includeTypeId)
        {
            // When false, the object is returned unchanged, and a reader must learn the type from
            // context.
            if (includeTypeId)
                jsonObj[TypeIds.TypeIdKey] = typeId;
            return jsonObj;
        }

        /// <summary>
        /// Writes values in the ChangeSet array form: an insert of all values at index 0.
        /// </summary>
        /// <param name="values">Array values.</param>
        /// <returns>{"insert": [[0, [values]]]}</returns>
        public static JObject ToHFDMArray(this JArray values)
        {
            // One insert op at index 0 holds every value. For example, [1, 2] becomes {"insert":
            // [[0, [1, 2]]]}.
            return new JObject { ["insert"] = new JArray { new JArray { 0, values } } };
        }

        /// <summary>
        /// Writes values in the ChangeSet array form under a property name.
        /// </summary>
        /// <param name="values">Array values.</param>
        /// <param name="propName">Property name.</param>
        /// <returns>{propName: {"insert": [[0, [values]]]}}</returns>
        public static JObject ToHFDMArray(this JArray values, string propName)
        {
            return new JObject { [propName] = values.ToHFDMArray() };
        }

        /// <summary>
        /// Reads the values of a ChangeSet array written by <see cref="ToHFDMArray(JArray, string)"/>.
        /// </summary>
        /// <param name="jsonToken">JSON holding the array property.</param>
        /// <param name="propName">Property name.</param>
        /// <returns>The array values.</returns>
        public static JArray FromHFDMArray(this JToken jsonToken, string propName)
        {
            // Reads only the first insert op. A missing property or a different op layout throws;
            // it does not return an empty array.
            return (JArray)jsonToken[propName]["insert"][0][1];
        }

        /// <summary>
        /// Writes values as a ChangeSet array property grouped under its array type.
        /// </summary>
        /// <param name="values">Array values.</param>
        /// <param name="propName">Property name.</param>
        /// <param name="typeId">Type id of the array items.</param>
        /// <returns>{"array&lt;typeId&gt;": {propName: {"insert": [[0, [values]]]}}}</returns>
        public static JObject ToArrayObject(this JArray values, string propName, string typeId)
        {
            // The group key comes from TypeIds.ArrayType(typeId), so the reader must pass the same
            // typeId that was used here.
            return new JObject { [TypeIds.ArrayType(typeId)] = values.ToHFDMArray(propName) };
        }

        /// <summary>
        /// Reads the values of a ChangeSet array property grouped under its array type.
        /// </summary>
        /// <param name="jsonToken">JSON holding the array type group.</param>
        /// <param name="propName">Property name.</param>
        /// <param name="typeId">Type id of the array items.</param>
        /// <returns>The array values.</returns>
        public static JArray FromArrayObject(this JToken jsonToken, string propName, string typeId = TypeIds.Float64)
        {
            // Float64 is the default, so numeric arrays need no id. Other item types must name the
            // id they were written with.
            return jsonToken[TypeIds.ArrayType(typeId)].FromHFDMArray(propName);
        }

        /// <summary>
        /// Reads points from a flat array of x, y, z values.
        /// </summary>
        internal static List<Point3d> ToPoints(this JArray array)
        {
            var points = new List<Point3d>();
            // The bound Count - 2 stops at the last full triple, and any trailing one or two
            // values are dropped. For example, 7 values give 2 points.
            for (int i = 0; i < array.Count - 2; i += 3)
                points.Add(new Point3d((double)array[i], (double)array[i + 1], (double)array[i + 2]));
            return points;
        }

        /// <summary>
        /// Writes points as a flat array of x, y, z values.
        /// </summary>
        internal static JArray ToFlatArray(this IEnumerable<Point3d> points)
        {
            // Inverse of ToPoints. n points give 3n values in x, y, z order.
            return new JArray(points.SelectMany(p => new[] { p.X, p.Y, p.Z }));
        }
    }
}
