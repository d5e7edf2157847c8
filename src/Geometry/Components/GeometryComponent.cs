using System;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Components
{
    /// <summary>
    /// Metadata around how to parse and map to geometry primitives.
    /// </summary>
    public class GeometryComponent : Base
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryComponent"/> class.
        /// </summary>
        public GeometryComponent() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryComponent"/> class.
        /// </summary>
        /// <param name="geometry">Geometry primitive.</param>
        public GeometryComponent(Geometry.Geometry geometry)
        {
            Geometry = geometry;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryComponent"/> class.
        /// </summary>
        /// <param name="json">APS component package JSON string.</param>
        public GeometryComponent(string json)
        {
            Parse(json);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryComponent"/> class.
        /// </summary>
        /// <param name="jsonToken">APS component package <see cref="JToken"/>.</param>
        public GeometryComponent(JToken jsonToken)
        {
            Parse(jsonToken);
        }
        /// <summary>
        /// It's geometry.
        /// </summary>
        public Geometry.Geometry Geometry { get; set; }
        /// <inheritdoc />
        public override string TypeId => TypeIds.GeometryComponent;

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // Any failure here is rethrown as JSONParseException with the original as the
                // inner exception, including a missing "geometry" key or a token that cannot be
                // indexed by name.
                Geometry = ObjectFactory.ParseGeometry(jsonToken["geometry"]);
            }
            catch (Exception e)
            {
                throw new JSONParseException($"Error parsing \"{GetType().Name}\" JSON.", e);
            }
        }
        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // The geometry's TypeId names the nested key, so a null geometry cannot be written;
            // failing here keeps the error from surfacing partway through building the object.
            if (Geometry is null)
            {
                throw new JSONSerializeException("No geometry primitive specified for the component.");
            }

            // The primitive is nested under its own type id, giving {"geometry": {"<geometry
            // TypeId>": {...}}}, which is the shape ParseChangeSetJSON reads back.
            return new JObject
            {
                ["geometry"] = new JObject
                {
                    [Geometry.TypeId] = Geometry.ToChangeSetJSON()
                }
            }.ConditionallyType(TypeId, includeTypeId);
        }
        /// <summary>
        /// Deep equality by content, not reference.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>True if the given object is a <see cref="GeometryComponent"/> and a parameter-wise match.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is GeometryComponent objT))
            {
                return false;
            }

            // The static Equals treats two null geometries as equal and otherwise defers to the
            // geometry's own Equals.
            return Equals(Geometry, objT.Geometry);
        }
    }
}
