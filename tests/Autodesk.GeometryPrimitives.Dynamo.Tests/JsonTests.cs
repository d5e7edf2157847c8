/*
 * Round-trips every serializable type through the change-set JSON format, once with the type id
 * embedded and once with it passed separately. Curves, planes, boxes and a composite curve are
 * also written to the APS format and parsed into a second object. The last test checks that the
 * factory and the parsing constructors raise JSONParseException or JSONUnknownTypeException on
 * missing, unknown or mismatched type ids and on malformed text.
 */
using System.Collections.Generic;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.Design;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using Xunit;
using static Autodesk.GeometryPrimitives.Dynamo.JSON.ObjectFactory;

namespace Autodesk.GeometryPrimitives.Dynamo.Tests
{
    public class JsonTests
    {
        internal static Circle Arc() => Factory.CreateArc(new Point3d(1, 1, 0), Vector3d.ZAxis, 2, Vector3d.XAxis, 0, 1);

        internal static Ellipse EllipticalArc() =>
            Factory.CreateEllipticalArc(new Point3d(1, 2, 3), Vector3d.ZAxis, new Vector3d(0, 3, 0), 0.5, -1, 2);

        /// <summary>
        /// Degree 1 with three control points takes 3 + 1 + 1 = 5 knots, and the middle weight of 2
        /// checks that weights survive.
        /// </summary>
        internal static BCurve Spline() => Factory.CreateBCurve(1, new List<double> { 0, 0, 1, 2, 2 },
            new List<Point3d> { Point3d.Origin, new Point3d(1, 0, 0), new Point3d(1, 1, 0) }, new List<double> { 1, 2, 1 });

        static Polyline Polyline()
        {
            var polyline = new Polyline { Range = new ParamRange(ParamRange.RangeType.Finite, 0, 1) };
            polyline.Points.Add(new Point3d(0, 0, 0));
            polyline.Points.Add(new Point3d(1, 2, 3));
            return polyline;
        }

        [Fact]
        public void EveryTypeRoundTripsInTheChangeSetFormat()
        {
            var matrix = new Matrix3d();
            // A non-identity entry, so the round trip must carry the values rather than rebuild
            // the identity that a fresh Matrix3d starts as.
            matrix[0, 3] = 5;
            var items = new Base[]
            {
                Arc(), EllipticalArc(), Factory.CreateLine(new Point3d(1, 0, 0), new Vector3d(0, 1, 1)),
                Factory.CreatePlane(new Point3d(1, 2, 3), Vector3d.XAxis, new Vector3d(0, 1, 0)),
                Factory.CreatePoint(4, 5, 6), Polyline(), Spline(), new DesignPoint(1, 2, 3),
                Factory.CreateBoundingBox3d(Point3d.Origin, new Point3d(1, 2, 3)),
                new Point3d(1, 2, 3), new Vector3d(4, 5, 6), matrix,
                new ParamRange(), new ParamRange(ParamRange.RangeType.Finite, -1, 1),
            };
            foreach (var item in items)
            {
                // The first form carries its type id inside the JSON; the second passes it beside
                // untyped JSON.
                Assert.Equal(item, ObjectFactory.BaseFromObjectTypeId(JObject.Parse(item.ToString(true))));
                Assert.Equal(item, ObjectFactory.BaseFromTypeId(item.ToJSON(), item.TypeId));
            }

            var arc = Arc();
            // Three more ways in for a Circle: the string constructor, the generic factory, and
            // Parse on an existing object.
            Assert.Equal(arc, new Circle(arc.ToString()));
            Assert.Equal(arc, ObjectFactory.FromObjectTypeId<Circle>(arc.ToJSON(true)));
            var parsed = new Circle();
            parsed.Parse(arc.ToString());
            Assert.Equal(arc, parsed);
        }

        [Fact]
        public void CurvesSurfacesAndBoxesRoundTripInTheAPSFormat()
        {
            var composite = new CompositeCurve();
            composite.Curves.Add(Arc());
            composite.Curves.Add(Spline());
            // Each written object is read back into a separate target that holds other values, so
            // equality shows that parsing replaced every field.
            var pairs = new (Base written, Base read)[]
            {
                (Arc(), new Circle()),
                (EllipticalArc(), Factory.CreateEllipse(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis, 1)),
                (Factory.CreateLine(new Point3d(1, 0, 0), new Vector3d(0, 1, 1)), new Line()),
                (Polyline(), new Polyline()),
                (Spline(), new BCurve()),
                (Factory.CreatePlane(new Point3d(1, 2, 3), Vector3d.XAxis, new Vector3d(0, 1, 0)), new Plane()),
                (Factory.CreateBoundingBox3d(Point3d.Origin, new Point3d(1, 2, 3)), new BoundingBox3d()),
                (composite, new CompositeCurve()),
            };
            foreach (var (written, read) in pairs)
            {
                // Going through text and JObject.Parse hands the reader fresh tokens, not the ones
                // the writer built.
                var json = JObject.Parse(written.ToJSON(JSONFormatSpecification.APSJSON).ToString());
                read.Parse(json, JSONFormatSpecification.APSJSON);
                Assert.Equal(written, read);
            }
            // The APS round trips name their format explicitly, and the default stays ChangeSet.
            Assert.Equal(JSONFormatSpecification.ChangeSet, ObjectFactory.DefaultJSONFormatSpec);
        }

        [Fact]
        public void ObjectFactoryRefusesMissingUnknownAndWrongTypesAndMalformedJSON()
        {
            // In order: JSON without a type id, an unknown type id, a Circle read as a Line, a
            // component whose geometry is a bare Point3d, truncated text, and Circle JSON read
            // under the Ellipse type id.
            Assert.Throws<JSONParseException>(() => ObjectFactory.BaseFromObjectTypeId(Arc().ToJSON()));
            Assert.Throws<JSONUnknownTypeException>(() => ObjectFactory.BaseFromObjectTypeId(new JObject { ["typeid"] = "autodesk:unknown-1.0.0" }));
            Assert.Throws<JSONParseException>(() => ObjectFactory.FromObjectTypeId<Line>(Arc().ToJSON(true)));
            var notGeometry = new JObject { ["geometry"] = new JObject { [TypeIds.Point3d] = new Point3d().ToJSON() } };
            Assert.Throws<JSONParseException>(() => new GeometryComponent(notGeometry));
            Assert.Throws<JSONParseException>(() => new Circle("{ \"typeid\": "));
            Assert.Throws<JSONParseException>(() => ObjectFactory.BaseFromTypeId(Arc().ToJSON(), TypeIds.Ellipse));
        }
    }
}
