using System;
using System.Collections.Generic;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.Design;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.JSON
{
    /// <summary>
    /// Factory for creating <see cref="Base"/> objects from JSON.
    /// </summary>
    public static partial class ObjectFactory
    {
        #region Constants, fields, and enums

        /// <summary>
        /// Supported JSON formats.
        /// </summary>
        public enum JSONFormatSpecification
        {
            /// <summary>
            /// Numbering starts at 1, so an uninitialized value of 0 names no format.
            /// </summary>
            ChangeSet = 1,
            APSJSON,
        }

        /// <summary>
        /// The JSON format used by default.
        /// </summary>
        public static JSONFormatSpecification DefaultJSONFormatSpec { get; set; }

        /// <summary>
        /// Static constructor for <see cref="ObjectFactory"/>.
        /// </summary>
        static ObjectFactory()
        {
            // Callers that pass no format use this value. It is a settable static, so changing it
            // affects every such caller in the process.
            DefaultJSONFormatSpec = JSONFormatSpecification.ChangeSet;
        }

        /// <summary>
        /// Map from typeid to a Func that creates an instance of the proper type.
        /// </summary>
        private static readonly Dictionary<string, Func<JObject, Base>> typeIdMap = new Dictionary<string, Func<JObject, Base>>()
        {
            // Base components
            { TypeIds.BaseComponent, jsonObj => new BaseComponent(jsonObj) },
            { TypeIds.BCurve, jsonObj => new BCurve(jsonObj) },
            { TypeIds.BinaryReferenceComponent, jsonObj => new BinaryReferenceComponent(jsonObj) },
            { TypeIds.BoundingBox3d, jsonObj => new BoundingBox3d(jsonObj) },
            { TypeIds.BRep, jsonObj => new BRep(jsonObj) },
            { TypeIds.BSurface, jsonObj => new BSurface(jsonObj) },
            { TypeIds.Circle, jsonObj => new Circle(jsonObj) },
            { TypeIds.CompositeCurve, jsonObj => new CompositeCurve(jsonObj) },
            { TypeIds.CurveSet, jsonObj => new CurveSet(jsonObj) },
            { TypeIds.DesignPoint, jsonObj => new DesignPoint(jsonObj) },
            { TypeIds.Ellipse, jsonObj => new Ellipse(jsonObj) },
            { TypeIds.GeometryComponent, jsonObj => new GeometryComponent(jsonObj) },
            { TypeIds.GeometryContainer, jsonObj => new GeometryContainer(jsonObj) },
            { TypeIds.Line, jsonObj => new Line(jsonObj) },
            { TypeIds.Matrix3d, jsonObj => new Matrix3d(jsonObj) },
            { TypeIds.Mesh, jsonObj => new Mesh(jsonObj) },
            { TypeIds.ParamRange, jsonObj => new ParamRange(jsonObj) },
            { TypeIds.Plane, jsonObj => new Plane(jsonObj) },
            { TypeIds.Point, jsonObj => new Point(jsonObj) },
            { TypeIds.Point3d, jsonObj => new Point3d(jsonObj) },
            { TypeIds.Polyline, jsonObj => new Polyline(jsonObj) },
            { TypeIds.TransformationComponent, jsonObj => new TransformationComponent(jsonObj) },
            { TypeIds.UnitComponent, jsonObj => new UnitComponent(jsonObj) },
            { TypeIds.Vector3d, jsonObj => new Vector3d(jsonObj) },
        };

        #endregion

        #region Other Members

        /// <summary>
        /// Construct an instance of a type derived from <see cref="Base"/> from JSON.
        /// </summary>
        /// <param name="jsonObj">JSON object to be parsed.</param>
        /// <param name="typeid">Type ID of derived type from <see cref="TypeIds"/>.</param>
        /// <returns>The <see cref="Base"/> constructed from the JSON.</returns>
        public static Base BaseFromTypeId(this JObject jsonObj, string typeid)
        {
            // Unknown ids get their own exception type, so callers can tell a foreign type from
            // malformed JSON.
            if (!typeIdMap.ContainsKey(typeid))
                throw new JSONUnknownTypeException($"Unknown type: \"{typeid}\"");
            // The type's constructor parses the object, and its errors propagate unchanged.
            return typeIdMap[typeid](jsonObj);
        }

        /// <summary>
        /// Construct an instance of a type derived from <see cref="Base"/> from JSON.
        /// </summary>
        /// <param name="jsonObj">JSON object to be parsed.</param>
        /// <param name="typeid">Type ID of derived type from <see cref="TypeIds"/>.</param>
        /// <returns>The <typeparamref name="T"/> constructed from the JSON.</returns>
        public static T FromTypeId<T>(this JObject jsonObj, string typeid) where T : Base =>
            (BaseFromTypeId(jsonObj, typeid) as T) ??
            throw new JSONParseException($"Object is not a \"{typeof(T).Name}\"");

        /// <summary>
        /// Construct an instance of a type derived from <see cref="Base"/> from JSON.
        /// </summary>
        /// <param name="jsonToken">JSON object to be parsed.</param>
        /// <returns>The <see cref="Base"/> constructed from the JSON.</returns>
        public static Base BaseFromObjectTypeId(this JToken jsonToken)
        {
            // Arrays or plain values fail this cast with InvalidCastException, not
            // JSONParseException.
            var jsonObj = (JObject)jsonToken;

            // Here the type id must be a property of the object itself. ParseGeometry instead
            // takes it from the wrapping property name.
            if (!jsonObj.ContainsKey(TypeIds.TypeIdKey))
                throw new JSONParseException($"Object does not contain a \"typeid\" property");
 
            // For a string value, ToString gives the bare text without quotes, which is the form
            // the map keys use.
            var typeid = jsonObj[TypeIds.TypeIdKey].ToString();

            // return factory result
            return BaseFromTypeId(jsonObj, typeid);
        }

        /// <summary>
        /// Construct an instance of a type derived from <see cref="Base"/> from JSON.
        /// </summary>
        /// <param name="jsonToken">JSON object to be parsed.</param>
        /// <returns>The <typeparamref name="T"/> constructed from the JSON.</returns>
        public static T FromObjectTypeId<T>(this JToken jsonToken) where T : Base =>
            (BaseFromObjectTypeId(jsonToken) as T) ??
            throw new JSONParseException($"Object is not a \"{typeof(T).Name}\"");
            
        /// <summary>
        /// Construct a <see cref="Geometry.Geometry"/> object from JSON.
        /// </summary>
        /// <param name="jsonToken">JSON object to be parsed.</param>
        /// <returns>The object constructed from the JSON.</returns>
        static public Geometry.Geometry ParseGeometry(this JToken jsonToken)
        {
            // Expected shape is {typeid: {...}}. Only the first property is read and any others
            // are ignored. An empty object yields a null property and throws.
            var prop = (JProperty)((JObject)jsonToken).First;
            // A known type that is not Geometry, such as a component, throws JSONParseException.
            return FromTypeId<Geometry.Geometry>((JObject)prop.Value, prop.Name);
        }

        #endregion
    }
}
