/*
 * Holds the string ids that tag each serialized object's type, plus helpers that build related
 * JSON keys. ObjectFactory uses many of these constants as lookup keys to choose which constructor
 * builds an object. An id missing from that map makes BaseFromTypeId throw
 * JSONUnknownTypeException. BaseFromObjectTypeId reads the id from the property named by
 * TypeIdKey.
 */
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.JSON
{
    /// <summary>
    /// Type ID constants.
    /// </summary>
    public static class TypeIds
    {
        // Base components
        public const string BaseComponent = "autodesk.design:components.base-1.0.0";
        /// <summary>
        /// ObjectFactory maps this id to the BCurve(JObject) constructor.
        /// </summary>
        public const string BCurve = "autodesk.geometry.curve:bcurve-1.0.0";
        public const string BSurface = "autodesk.geometry.curve:bsurface-1.0.0";
        public const string BinaryReferenceComponent = "autodesk.data:binary.reference.component-1.0.0";
        /// <summary>
        /// These are plain primitive names, not versioned ids; BCurve's change-set JSON puts degree
        /// under Uint32 and its number arrays under the array form of Float64.
        /// </summary>
        public const string Bool = "Bool";
        public const string String = "String";
        public const string Uint32 = "Uint32";
        public const string Float64 = "Float64";
        public const string BoundingBox3d = "autodesk.geometry:boundingbox3d-1.0.0";
        public const string BRep = "autodesk.design:geometry.brep-1.0.0";
        public const string Circle = "autodesk.geometry.curve:circle-1.0.0";
        public const string CompositeCurve = "autodesk.geometry.curve:compositecurve-1.0.0";
        public const string Curve = "autodesk.geometry.curve:curve-1.0.0";
        public const string CurveSet = "autodesk.design:geometry.curveset-1.0.0";
        public const string DesignPoint = "autodesk.design:geometry.point-1.0.0";
        public const string Ellipse = "autodesk.geometry.curve:ellipse-1.0.0";
        public const string FdxAccHost = "autodesk.fdx:host.acc-1.0.0";
        public const string FdxExchangeContainer = "autodesk.fdx:space.exchangecontainer-1.0.0";
        public const string Geometry = "autodesk.geometry:geometry-1.0.0";
        public const string GeometryAsset = "autodesk.design:assets.geometry-1.0.0";
        public const string GeometryComponent = "autodesk.design:components.geometry-1.0.0";
        public const string GeometryContainer = "autodesk.design:geometry.geometrycontainer-1.0.0";
        public const string Line = "autodesk.geometry.curve:line-1.0.0";
        public const string Matrix3d = "autodesk.math:matrix44d-1.0.0";
        public const string Mesh = "autodesk.design:geometry.tritonmesh-1.0.0";
        public const string ParamRange = "autodesk.geometry:paramrange-1.0.0";
        public const string Plane = "autodesk.geometry.surface:plane-1.0.0";
        public const string Point = "autodesk.geometry:point-1.0.0";
        public const string Point3d = "autodesk.math:point3d-1.0.0";
        public const string Polyline = "autodesk.geometry.curve:polyline-1.0.0";
        public const string Surface = "autodesk.geometry.surface:surface-1.0.0";
        public const string TransformationComponent = "autodesk.design:components.transformation-1.0.0";
        public const string UnitCentimeters = "autodesk.unit.unit:centimeters-1.0.1";
        public const string UnitComponent = "autodesk.design:components.unit-1.0.0";
        public const string UnitRadians = "autodesk.unit.unit:radians-1.0.0";
        public const string Vector3d = "autodesk.math:vector3d-1.0.0";

        /// <summary>
        /// Wraps an element type name in array&lt;...&gt;; for example, ArrayType(Float64) gives
        /// "array&lt;Float64&gt;", the key under which BCurve writes knots, controlPoints and
        /// weights.
        /// </summary>
        public static string ArrayType(string typeStr) => $"array<{typeStr}>";

        /// <summary>
        /// Evaluated once, when TypeIds is first initialized. With the ChangeSet default set by
        /// ObjectFactory's static constructor it is "typeid", otherwise "$typeid"; setting
        /// DefaultJSONFormatSpec later does not change it.
        /// </summary>
        public static string TypeIdKey = JSON.ObjectFactory.DefaultJSONFormatSpec == JSON.ObjectFactory.JSONFormatSpecification.ChangeSet ? "typeid" : "$typeid";
    }
}
