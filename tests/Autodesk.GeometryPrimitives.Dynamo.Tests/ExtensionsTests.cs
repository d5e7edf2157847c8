/*
 * Exercises the extension methods that read and edit a Circle or Ellipse through calls named like
 * their properties, such as circle.Radius() for the length beside the Radius vector. Setting a
 * length keeps the current direction, setting a reference vector keeps the current length, and the
 * angle calls read and write the parametric range.
 */
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Xunit;

namespace Autodesk.GeometryPrimitives.Dynamo.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void EditsCircles()
        {
            var circle = Factory.CreateCircle(Point3d.Origin, Vector3d.ZAxis, 2, Vector3d.XAxis);
            Assert.Equal(2, circle.Radius());

            circle.Radius(5);
            Assert.Equal(new Vector3d(5, 0, 0), circle.Radius);

            // The reference vector gives direction only: the radius swings to the Y axis but keeps
            // its length 5, and the getter reports the unit vector (0, 1, 0).
            circle.ReferenceVector(new Vector3d(0, 3, 0));
            Assert.Equal(new Vector3d(0, 5, 0), circle.Radius);
            Assert.Equal(new Vector3d(0, 1, 0), circle.ReferenceVector());

            circle.StartAngle(0.5);
            circle.EndAngle(2);
            Assert.Equal(0.5, circle.StartAngle());
            Assert.Equal(2, circle.EndAngle());
            circle.Validate();

            // A zero radius has no direction to keep: a length alone is expected to land on the X
            // axis, and a reference vector alone is taken as given, here (0, 3, 0).
            circle.Radius = new Vector3d();
            circle.Radius(2);
            Assert.Equal(new Vector3d(2, 0, 0), circle.Radius);
            circle.Radius = new Vector3d();
            circle.ReferenceVector(new Vector3d(0, 3, 0));
            Assert.Equal(new Vector3d(0, 3, 0), circle.Radius);
        }

        [Fact]
        public void EditsEllipses()
        {
            var ellipse = Factory.CreateEllipse(Point3d.Origin, Vector3d.ZAxis, 4, 2, Vector3d.XAxis);
            Assert.Equal(4, ellipse.MajorRadius());
            Assert.Equal(2, ellipse.MinorRadius());

            ellipse.MajorRadius(8);
            Assert.Equal(new Vector3d(8, 0, 0), ellipse.MajorRadius);
            Assert.Equal(2, ellipse.MinorRadius());

            ellipse.MinorRadius(4);
            // RadiusRatio is minor over major, so 4 against 8 gives 0.5.
            Assert.Equal(0.5, ellipse.RadiusRatio);

            ellipse.ReferenceVector(new Vector3d(0, 2, 0));
            Assert.Equal(new Vector3d(0, 8, 0), ellipse.MajorRadius);
            Assert.Equal(new Vector3d(0, 1, 0), ellipse.ReferenceVector());

            ellipse.StartAngle(-1);
            ellipse.EndAngle(1);
            Assert.Equal(-1, ellipse.StartAngle());
            Assert.Equal(1, ellipse.EndAngle());
            ellipse.Validate();

            // Zero radii are refused at once by the setter, not left for Validate.
            Assert.Throws<ValidateGeometryException>(() => ellipse.MajorRadius(0));
            Assert.Throws<ValidateGeometryException>(() => ellipse.MinorRadius(0));
        }

        [Fact]
        public void AnglesOfAnInfiniteRangeAreRefusedUntilSet()
        {
            var circle = Factory.CreateCircle();
            // The test treats a default ParamRange as infinite, which has no start or end angle to
            // read.
            circle.Range = new ParamRange();
            var ellipse = Factory.CreateEllipse(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis, 1);
            ellipse.Range = new ParamRange();

            Assert.Throws<ValidateGeometryException>(() => circle.StartAngle());
            Assert.Throws<ValidateGeometryException>(() => circle.EndAngle());
            Assert.Throws<ValidateGeometryException>(() => ellipse.StartAngle());
            Assert.Throws<ValidateGeometryException>(() => ellipse.EndAngle());

            // Setting either end is expected to make the range finite.
            circle.EndAngle(1);
            ellipse.StartAngle(1);
            Assert.Equal(ParamRange.RangeType.Finite, circle.Range.Type);
            Assert.Equal(ParamRange.RangeType.Finite, ellipse.Range.Type);
        }
    }
}
