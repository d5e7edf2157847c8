/*
 * Checks the Factory methods that build math values and geometry: the defaults they produce, how
 * they scale, normalize or orient their inputs, and that bad data raises ValidateGeometryException
 * at creation. It covers vectors, matrices, boxes, circles, ellipses, lines, B-spline curves,
 * planes, points, and B-reps and meshes that point at files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Xunit;

namespace Autodesk.GeometryPrimitives.Dynamo.Tests
{
    public class FactoryTests
    {
        /// <summary>
        /// A point away from the origin, so results that only default to zero cannot pass by
        /// accident.
        /// </summary>
        static readonly Point3d Center = new Point3d(1, 2, 3);

        [Fact]
        public void CreatesMathValues()
        {
            Assert.Equal(new Point3d(0, 0, 0), Factory.CreatePoint3d());
            Assert.Equal(1, Factory.CreatePoint3d(1, 2, 3).X);
            Assert.Equal(new Vector3d(0, 0, 0), Factory.CreateVector3d());
            // Components 3, 0, 4 give a magnitude of sqrt(9 + 16) = 5.
            Assert.Equal(5, Factory.CreateVector3d(3, 0, 4).Magnitude);
            Assert.Equal(1, Factory.CreateMatrix3d()[3, 3]);
            Assert.Equal(0, Factory.CreateMatrix3d()[0, 1]);
            // Only [1, 2] is set, so reading [2, 1] as 0 shows that the array is copied without
            // swapping rows and columns.
            var values = new double[4, 4];
            values[1, 2] = 7;
            Assert.Equal(7, Factory.CreateMatrix3d(values)[1, 2]);
            Assert.Equal(0, Factory.CreateMatrix3d(values)[2, 1]);
        }

        [Fact]
        public void MathValuesRefuseBadData()
        {
            Assert.Throws<ValidateGeometryException>(() => Factory.CreatePoint3d(double.NaN, 0, 0));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateVector3d(0, double.PositiveInfinity, 0));
            // A wrongly shaped array is refused with ArgumentException, while a NaN in a correctly
            // shaped array raises the geometry exception.
            Assert.Throws<ArgumentException>(() => Factory.CreateMatrix3d(new double[3, 4]));
            var values = new double[4, 4];
            values[3, 0] = double.NaN;
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateMatrix3d(values));
        }

        [Fact]
        public void CreatesBoundingBoxes()
        {
            Assert.Equal(new BoundingBox3d(Point3d.Origin, Point3d.Origin), Factory.CreateBoundingBox3d());
            var box = Factory.CreateBoundingBox3d(Point3d.Origin, Center);
            Assert.Equal(Center, box.Max);
            Assert.Equal(Point3d.Origin, box.Min);
        }

        [Fact]
        public void CreatesCirclesAndArcs()
        {
            var circle = Factory.CreateCircle();
            // The default circle is full, spanning -π to π, with a unit radius along X.
            Assert.Equal(new ParamRange(ParamRange.RangeType.Finite, -System.Math.PI, System.Math.PI), circle.Range);
            Assert.Equal(new Vector3d(1, 0, 0), circle.Radius);

            circle = Factory.CreateCircle(Center, new Vector3d(0, 0, 2), new Vector3d(3, 0, 0));
            // The normal is stored at length one, so (0, 0, 2) becomes (0, 0, 1).
            Assert.Equal(new Vector3d(0, 0, 1), circle.Normal);

            circle = Factory.CreateCircle(Center, Vector3d.ZAxis, 2, new Vector3d(0, 3, 0));
            // In this overload the vector gives direction only, so length 2 along (0, 3, 0) yields
            // (0, 2, 0).
            Assert.Equal(new Vector3d(0, 2, 0), circle.Radius);

            var arc = Factory.CreateArc(Center, Vector3d.ZAxis, new Vector3d(2, 0, 0), 0, 1);
            Assert.Equal(new ParamRange(ParamRange.RangeType.Finite, 0, 1), arc.Range);

            arc = Factory.CreateArc(Center, Vector3d.ZAxis, 2, new Vector3d(0, 3, 0), 0.5, 1);
            Assert.Equal(new Vector3d(0, 2, 0), arc.Radius);
            Assert.Equal(0.5, arc.Range.Low);
        }

        [Fact]
        public void CirclesAndArcsRefuseZeroOrSkewRadiusAndUnorderedRange()
        {
            // In order: a zero radius length for a circle, then for an arc, a zero radius vector,
            // a zero normal, a radius tilted 0.1 out of the plane normal to Z, and an arc whose
            // range runs from 2 down to 1.
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateCircle(Center, Vector3d.ZAxis, 0, Vector3d.XAxis));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateArc(Center, Vector3d.ZAxis, 0, Vector3d.XAxis, 0, 1));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateCircle(Center, Vector3d.ZAxis, new Vector3d()));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateCircle(Center, new Vector3d(), Vector3d.XAxis));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateCircle(Center, Vector3d.ZAxis, new Vector3d(1, 0, 0.1)));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateArc(Center, Vector3d.ZAxis, Vector3d.XAxis, 2, 1));
        }

        [Fact]
        public void CreatesEllipsesAndEllipticalArcs()
        {
            // A normal of (0, 0, 3) is brought to unit length, and the ellipse again covers the
            // full range from -π.
            var ellipse = Factory.CreateEllipse(Center, new Vector3d(0, 0, 3), new Vector3d(4, 0, 0), 0.5);
            Assert.Equal(new Vector3d(0, 0, 1), ellipse.Normal);
            Assert.Equal(-System.Math.PI, ellipse.Range.Low);

            ellipse = Factory.CreateEllipse(Center, Vector3d.ZAxis, 4, 1, new Vector3d(0, 2, 0));
            Assert.Equal(new Vector3d(0, 4, 0), ellipse.MajorRadius);
            // The ratio is minor over major: 1 / 4 = 0.25.
            Assert.Equal(0.25, ellipse.RadiusRatio);

            var arc = Factory.CreateEllipticalArc(Center, Vector3d.ZAxis, Vector3d.XAxis, 1, 0, 2);
            Assert.Equal(new ParamRange(ParamRange.RangeType.Finite, 0, 2), arc.Range);

            arc = Factory.CreateEllipticalArc(Center, Vector3d.ZAxis, 2, 1, new Vector3d(0, 5, 0), 0, 2);
            Assert.Equal(new Vector3d(0, 2, 0), arc.MajorRadius);
            Assert.Equal(0.5, arc.RadiusRatio);
            Assert.Equal(2, arc.Range.High);
        }

        [Fact]
        public void EllipsesRefuseZeroRadiusMinorAboveMajorAndSkewAxes()
        {
            // Refused: a zero major radius, a zero minor radius, a minor radius larger than the
            // major in both overloads, a ratio of 1.5, a major axis (1, 0, 1) not at right angles
            // to the normal, and a reversed range.
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipse(Center, Vector3d.ZAxis, 0, 1, Vector3d.XAxis));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipticalArc(Center, Vector3d.ZAxis, 2, 0, Vector3d.XAxis, 0, 1));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipse(Center, Vector3d.ZAxis, 1, 2, Vector3d.XAxis));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipticalArc(Center, Vector3d.ZAxis, 1, 2, Vector3d.XAxis, 0, 1));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipse(Center, Vector3d.ZAxis, Vector3d.XAxis, 1.5));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipse(Center, Vector3d.ZAxis, new Vector3d(1, 0, 1), 0.5));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateEllipticalArc(Center, Vector3d.ZAxis, Vector3d.XAxis, 1, 1, 0));
        }

        [Fact]
        public void CreatesLines()
        {
            var line = Factory.CreateLine();
            // The default line starts at the origin, runs along X and has an infinite range.
            Assert.Equal(new Line(new Point3d(0, 0, 0), new Vector3d(1, 0, 0)), line);
            Assert.Equal(ParamRange.RangeType.Infinite, line.Range.Type);
            Assert.Equal(Center, Factory.CreateLine(Center, Vector3d.ZAxis).Position);
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateLine(Center, new Vector3d()));
        }

        static List<double> List(params double[] values) => new List<double>(values);
        /// <summary>
        /// Three control points at degree 2 take 3 + 2 + 1 = 6 knots, which is why the valid lists
        /// below have six.
        /// </summary>
        static readonly List<Point3d> ThreePoints = new List<Point3d> { Point3d.Origin, new Point3d(1, 0, 0), new Point3d(1, 1, 0) };

        [Fact]
        public void CreatesBCurvesWithRangeFollowingKnotsUntilSet()
        {
            Assert.Empty(Factory.CreateBCurve().Knots);
            // An unset range follows the first and last knots, here 0 and 2.
            var curve = Factory.CreateBCurve(2, List(0, 0, 0, 2, 2, 2), ThreePoints, List(1, 0.5, 1));
            Assert.Equal(new ParamRange(ParamRange.RangeType.Finite, 0, 2), curve.Range);

            curve.Knots = List(1, 1, 1, 3, 3, 3);
            Assert.Equal(3, curve.Range.High);

            curve.Range = new ParamRange(ParamRange.RangeType.Finite, 1.5, 2.5);
            curve.Knots = List(0, 0, 0, 1, 1, 1);
            // After a range is set explicitly, new knots leave it alone, so the high end stays
            // 2.5.
            Assert.Equal(2.5, curve.Range.High);
        }

        [Fact]
        public void BCurvesRefuseBadDegreeKnotsAndWeights()
        {
            void Refused(int degree, List<double> knots, List<double> weights) =>
                Assert.Throws<ValidateGeometryException>(() => Factory.CreateBCurve(degree, knots, ThreePoints, weights));

            // In order: degree 0, five knots instead of six, knots out of order, a first knot
            // repeated twice instead of three times, a last knot repeated twice, two weights for
            // three points, and a zero weight.
            Refused(0, List(0, 0, 1, 1), List());
            Refused(2, List(0, 0, 0, 1, 1), List());
            Refused(2, List(0, 0, 0, 2, 1, 1), List());
            Refused(2, List(0, 0, 0.5, 1, 1, 1), List());
            Refused(2, List(0, 0, 0, 0.5, 1, 1), List());
            Refused(2, List(0, 0, 0, 1, 1, 1), List(1, 1));
            Refused(2, List(0, 0, 0, 1, 1, 1), List(1, 0, 1));
        }

        [Fact]
        public void CreatesPlanes()
        {
            Assert.Equal(new Plane(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis), Factory.CreatePlane());
            Assert.Equal(Center, Factory.CreatePlane(Center, Vector3d.XAxis, Vector3d.ZAxis).Origin);
            // The two direction vectors must be non-zero and at right angles; (1, 0, 1) is not at
            // right angles to Z.
            Assert.Throws<ValidateGeometryException>(() => Factory.CreatePlane(Center, Vector3d.ZAxis, new Vector3d(1, 0, 1)));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreatePlane(Center, new Vector3d(), Vector3d.XAxis));
        }

        [Fact]
        public void CreatesPoints()
        {
            Assert.Equal(Point3d.Origin, Factory.CreatePoint().Position);
            Assert.Equal(Center, Factory.CreatePoint(1, 2, 3).Position);
            Assert.Equal(Center, Factory.CreatePoint(Center).Position);
            Assert.Throws<ValidateGeometryException>(() => Factory.CreatePoint(0, double.NaN, 0));
        }

        [Fact]
        public void CreatesBRepsAndMeshesOnlyFromExistingFiles()
        {
            // A fresh GUID under the temp folder names a file that does not exist.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateBRep(missing));
            Assert.Throws<ValidateGeometryException>(() => Factory.CreateMesh(missing));

            // GetTempFileName creates an empty file, and both factories are expected to accept it
            // and keep the path as given.
            var file = Path.GetTempFileName();
            try
            {
                Assert.Equal(file, Factory.CreateBRep(file).Path);
                Assert.Equal(file, Factory.CreateMesh(file).Path);
            }
            finally
            {
                // Deleting in finally removes the temp file even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
