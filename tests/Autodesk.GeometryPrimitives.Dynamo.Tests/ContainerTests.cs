using System.IO;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.Design;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.GeometryPrimitives.Dynamo.Tests
{
    public class ContainerTests
    {
        /// <summary>
        /// ToString(true) includes the type id, so one helper can read back any Base.
        /// </summary>
        static Base RoundTrip(Base item) => ObjectFactory.BaseFromObjectTypeId(JObject.Parse(item.ToString(true)));

        /// <summary>
        /// Finite range 0..2, so the line is acceptable inside a composite curve, which refuses
        /// unbounded curves.
        /// </summary>
        static Line Segment() => new Line(Point3d.Origin, Vector3d.XAxis) { Range = new ParamRange(ParamRange.RangeType.Finite, 0, 2) };

        [Fact]
        public void GeometryContainerRoundTripsEveryKindAndValidatesItsItems()
        {
            var brep = new BRep();
            brep.ReferenceComp.Id = "brep-1";
            brep.ReferenceComp.Revision = "3";
            // Non-default reference data, so the round trip compares real values.
            brep.ReferenceComp.End = 128;
            var mesh = new Mesh();
            var container = new GeometryContainer();
            container.Curves.Add(JsonTests.Arc());
            container.Curves.Add(JsonTests.Spline());
            container.Points.Add(Factory.CreatePoint(1, 2, 3));
            container.Surfaces.Add(Factory.CreatePlane());
            container.Surfaces.Add(BSurfaceTests.Bilinear());
            container.BReps.Add(brep);
            container.Meshes.Add(mesh);

            Assert.Equal(container, RoundTrip(container));

            // The BRep and the mesh have no file path yet, so the container is invalid until both
            // point to an existing file.
            Assert.Throws<ValidateGeometryException>(() => container.Validate());
            // Both share one temp file, which is deleted once in finally.
            brep.Path = mesh.Path = Path.GetTempFileName();
            try
            {
                container.Validate();
                // Normal and reference both along Z make the plane invalid, and that makes the
                // whole container invalid.
                container.Surfaces.Add(new Plane(Point3d.Origin, Vector3d.ZAxis, Vector3d.ZAxis));
                Assert.Throws<ValidateGeometryException>(() => container.Validate());
            }
            finally
            {
                File.Delete(brep.Path);
            }
        }

        [Fact]
        public void ContainerSkipsItemsOfUnknownType()
        {
            var container = new GeometryContainer();
            container.Points.Add(Factory.CreatePoint(1, 2, 3));
            container.Points.Add(Factory.CreatePoint(4, 5, 6));
            var json = container.ToJSON();
            // Renames the first point's type id. Reading must drop that item and keep the second.
            json["geometry"][PointArray.PropertyName]["points"]["insert"][0][1][0][TypeIds.TypeIdKey] = "autodesk:unknown-1.0.0";

            var read = new GeometryContainer(json);
            Assert.Equal(new Point(4, 5, 6), Assert.Single(read.Points));
        }

        [Fact]
        public void CurveSetRoundTripsAndValidatesItsCurves()
        {
            var set = new CurveSet();
            set.Add(JsonTests.Arc());
            set.Add(JsonTests.EllipticalArc());
            set.Add(Segment());
            set.Validate();
            // CurveSet equality is called directly, and it ignores item order.
            Assert.True(set.Equals(RoundTrip(set)));

            // The default BCurve has no knots, which fails the set's validation.
            set.Add(Factory.CreateBCurve());
            Assert.Throws<ValidateGeometryException>(() => set.Validate());
        }

        [Fact]
        public void CompositeCurveRoundTripsAndRefusesInfiniteCurvesAndFullCircles()
        {
            var composite = new CompositeCurve();
            composite.Curves.Add(JsonTests.Arc());
            composite.Curves.Add(Segment());
            composite.Validate();
            Assert.Equal(composite, RoundTrip(composite));

            // The default line is unbounded, which a composite refuses.
            composite.Curves.Add(Factory.CreateLine());
            Assert.Throws<ValidateGeometryException>(() => composite.Validate());

            // Removes the line so that only the full circle causes the next failure.
            composite.Curves.RemoveAt(2);
            composite.Curves.Add(Factory.CreateCircle());
            Assert.Throws<ValidateGeometryException>(() => composite.Validate());
        }

        [Fact]
        public void ComponentsRoundTrip()
        {
            var baseComponent = new BaseComponent { SourceId = "source", Name = "name", Revision = "2" };
            var readBase = (BaseComponent)RoundTrip(baseComponent);
            Assert.Equal(("source", "name", "2"), (readBase.SourceId, readBase.Name, readBase.Revision));

            var reference = new BinaryReferenceComponent { Id = "id", Revision = "1", Start = 4, End = 64 };
            Assert.Equal(reference, RoundTrip(reference));

            var matrix = new Matrix3d();
            matrix[0, 3] = 10;
            matrix[2, 1] = -1;
            Assert.Equal(new TransformationComponent(matrix), RoundTrip(new TransformationComponent(matrix)));
            // The matrix differs from the default, so this proves the values survive the round
            // trip.
            Assert.NotEqual(new TransformationComponent(), RoundTrip(new TransformationComponent(matrix)));

            // A null length unit reads back as centimeters.
            var units = new UnitComponent("autodesk.unit.unit:meters-1.0.1", "autodesk.unit.unit:degrees-1.0.1", null);
            var readUnits = (UnitComponent)RoundTrip(units);
            Assert.Equal("autodesk.unit.unit:meters-1.0.1", readUnits.DisplayLengthUnit.Units);
            Assert.Equal("autodesk.unit.unit:degrees-1.0.1", readUnits.DisplayAngleUnit.Units);
            Assert.Equal(TypeIds.UnitCentimeters, readUnits.LengthUnit.Units);

            var geometries = new Geometry.Geometry[]
            {
                JsonTests.EllipticalArc(), JsonTests.Spline(), new DesignPoint(1, 2, 3),
                Factory.CreateBoundingBox3d(Point3d.Origin, new Point3d(1, 1, 1)),
            };
            foreach (var geometry in geometries)
                Assert.Equal(new GeometryComponent(geometry), RoundTrip(new GeometryComponent(geometry)));
            // A component with no geometry cannot be written.
            Assert.Throws<JSONSerializeException>(() => new GeometryComponent().ToJSON());
        }

        [Fact]
        public void EqualityComparesContentNotReferenceOrType()
        {
            Assert.Equal(JsonTests.Arc(), JsonTests.Arc());
            var other = JsonTests.Arc();
            other.Radius(3);
            Assert.NotEqual(JsonTests.Arc(), other);
            other = JsonTests.Arc();
            other.EndAngle(2);
            Assert.NotEqual(JsonTests.Arc(), other);
            // Equality needs the same type as well as the same values.
            Assert.NotEqual<Base>(new Point3d(1, 2, 3), new Vector3d(1, 2, 3));
            Assert.NotEqual<Curve>(Factory.CreateCircle(), Factory.CreateEllipse(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis, 1));

            var first = new CurveArray { JsonTests.Arc(), Segment() };
            // Order is ignored, but content counts. Two segments do not equal an arc plus a
            // segment.
            Assert.True(first.Equals(new CurveArray { Segment(), JsonTests.Arc() }));
            Assert.False(first.Equals(new CurveArray { Segment(), Segment() }));
            var set = new CurveSet { JsonTests.Arc(), Segment() };
            Assert.True(set.Equals(new CurveSet { Segment(), JsonTests.Arc() }));
            Assert.False(set.Equals(new CurveSet { Segment(), Segment() }));
        }
    }
}
