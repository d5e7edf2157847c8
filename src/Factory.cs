using System;
using System.Collections.Generic;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.Design;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.Math;

namespace Autodesk.GeometryPrimitives.Dynamo
{
    /// <summary>
    /// Factory for instantiating Dynamo geometry. Geometry created with
    /// these methods is validated before it is returned.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Default factory constructor. Constructs an instance of Point3d that 
        /// corresponds to the origin of the 3D world.
        /// </summary>
        /// <returns>Returns an instance of Point3d.</returns>
        public static Point3d CreatePoint3d()
        {
            // Point3d, Vector3d and Matrix3d report problems through IsValid and do not throw, so
            // the factory raises the same ValidateGeometryException that the Validate() types
            // raise.
            var point = new Point3d();
            if (!point.IsValid)
                throw new ValidateGeometryException("Point contains bad data.");

            return point;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Point3d by specifying 
        /// its coordinates in 3D space.
        /// </summary>
        /// <param name="x">X component of the coordinates.</param>
        /// <param name="y">Y component of the coordinates.</param>
        /// <param name="z">Z component of the coordinates.</param>
        /// <returns></returns>
        public static Point3d CreatePoint3d(double x, double y, double z)
        {
            var point = new Point3d(x, y, z);
            if (!point.IsValid)
                throw new ValidateGeometryException("Point contains bad data.");

            return point;
        }

        /// <summary>
        /// Default factory constructor. Constructs an instance of Vector3d with 
        /// default components.
        /// </summary>
        /// <returns>Returns an instance of Vector3d.</returns>
        public static Vector3d CreateVector3d()
        {
            var vector = new Vector3d();
            if (!vector.IsValid)
                throw new ValidateGeometryException("Vector contains bad data.");

            return vector;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Vector3d by specifying 
        /// its coordinates in 3D space.
        /// </summary>
        /// <param name="x">X component of the coordinates.</param>
        /// <param name="y">Y component of the coordinates.</param>
        /// <param name="z">Z component of the coordinates.</param>
        /// <returns>Returns an instance of Vector3d.</returns>
        public static Vector3d CreateVector3d(double x, double y, double z)
        {
            var vector = new Vector3d(x, y, z);
            if (!vector.IsValid)
                throw new ValidateGeometryException("Vector contains bad data.");

            return vector;
        }

        /// <summary>
        /// Default factory constructor. Constructs an instance of Matrix3d that 
        /// consists of double values in 4 by 4 array.
        /// </summary>
        /// <returns>Returns an instance of Matrix3d.</returns>
        public static Matrix3d CreateMatrix3d()
        {
            var matrix3d = new Matrix3d();
            if (!matrix3d.IsValid)
                throw new ValidateGeometryException("Matrix contains bad data.");

            return matrix3d;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Matrix3d by specifying 
        /// its components in a 4 by 4 double array.
        /// </summary>
        /// <param name="values">A 4 by 4 double array</param>
        /// <returns>Returns an instance of Matrix3d.</returns>
        public static Matrix3d CreateMatrix3d(double[,] values)
        {
            // The dimensions are checked before copying so that a 3x4 or 5x5 array is rejected
            // here and the 4x4 loop below never indexes out of range.
            var row = values.GetLength(0);
            var column = values.GetLength(1);

            if (!(row == 4 && column == 4))
                throw new ArgumentException("Input values must be in the form of a double[4,4] array.");

            // All 16 cells are copied into a fresh matrix before IsValid runs, so the check sees
            // the caller's values rather than the defaults.
            var matrix3d = new Matrix3d();
            for(int i=0;i<4;i++)
                for(int j=0;j<4;j++)
                    matrix3d[i, j] = values[i, j];

            // Validation runs only after the last cell is written, so bad data in any cell fails
            // the whole call.
            if (!matrix3d.IsValid)
                throw new ValidateGeometryException("Matrix contains bad data.");

            return matrix3d;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of BoundingBox3d with default bounds.
        /// </summary>
        /// <returns>Returns an instance of BoundingBox3d.</returns>
        public static BoundingBox3d CreateBoundingBox3d()
        {
            var boundingBox3d = new BoundingBox3d();
            // BoundingBox3d throws from Validate() on its own, so no IsValid test is needed here.
            boundingBox3d.Validate();

            return boundingBox3d;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of BoundingBox3d by specifying 
        /// its min and max vertices.
        /// </summary>
        /// <param name="min">Min vertex.</param>
        /// <param name="max">Max vertex.</param>
        /// <returns>Returns an instance of BoundingBox3d.</returns>
        public static BoundingBox3d CreateBoundingBox3d(Point3d min, Point3d max)
        {
            var boundingBox3d = new BoundingBox3d(min, max);
            boundingBox3d.Validate();

            return boundingBox3d;
        }

        /// <summary>
        /// Default factory constructor. Constructs an instance of Circle with 
        /// default properties.
        /// </summary>
        /// <returns>Returns an instance of Circle.</returns>
        public static Circle CreateCircle()
        {
            var circle = new Circle();
            circle.Validate();
            return circle;
        }

        /// <summary>
        /// Factory constructor. Constructs a Circle instance by specifying its 
        /// necessary properties.
        /// </summary>
        /// <param name="center">Center of the circle.</param>
        /// <param name="normal">Normal of the circle.</param>
        /// <param name="radius">Radius of the circle.</param>
        /// <returns>Returns an instance of Circle.</returns>
        public static Circle CreateCircle(Point3d center, Vector3d normal, Vector3d radius)
        {
            var circle = new Circle(center, normal, radius);
            circle.Validate();

            return circle;
        }

        /// <summary>
        /// Factory constructor. Constructs a Circle instance by specifying 
        /// reference vector and its necessary properties.
        /// </summary>
        /// <param name="center">Center of the circle.</param>
        /// <param name="normal">Normal of the circle.</param>
        /// <param name="radius">Radius of the circle.</param>
        /// <param name="referenceVector">A vector defining 0 starting angle.</param>
        /// <returns>Returns an instance of Circle.</returns>
        public static Circle CreateCircle(
            Point3d center, 
            Vector3d normal,
            double radius,
            Vector3d referenceVector)
        {
            // The scalar radius is rejected before it scales the reference vector, so a near-zero
            // radius fails with a radius message rather than as a degenerate radius vector.
            if (Base.IsEssentiallyZero(radius))
                throw new ValidateGeometryException("Radius cannot be zero.");

            // The radius vector has the direction of referenceVector and a length of |radius|. For
            // example, (0,3,0) with radius 2 gives (0,2,0), and radius -2 gives (0,-2,0).
            var circle = new Circle(center, normal, referenceVector.Unit * radius);
            circle.Validate();

            return circle;
        }

        /// <summary>
        /// Factory constructor. Constructs a Circle instance by specifying its 
        /// necessary properties, and its range type is set to finite.
        /// </summary>
        /// <param name="center">Center of the circle.</param>
        /// <param name="normal">Normal of the circle.</param>
        /// <param name="radius">Radius of the circle.</param>
        /// <param name="startAngle">Starting angle of the arc.</param>
        /// <param name="endAngle">Ending angle of the arc.</param>
        /// <returns>Returns an instance of Circle.</returns>
        public static Circle CreateArc(
            Point3d center, 
            Vector3d normal, 
            Vector3d radius,
            double startAngle,
            double endAngle)
        {
            // Range is set in the initializer, so Validate checks the finite angle range together
            // with the rest of the circle.
            var circle = new Circle(center, normal, radius)
            {
                Range = new ParamRange(ParamRange.RangeType.Finite, startAngle, endAngle),
            };
            circle.Validate();

            return circle;
        }

        /// <summary>
        /// Factory constructor. Constructs a Circle instance by specifying reference vector
        /// and its necessary properties. Also, its range type is set to finite.
        /// </summary>
        /// <param name="center">Center of the circle.</param>
        /// <param name="normal">Normal of the circle.</param>
        /// <param name="radius">Radius of the circle.</param>
        /// <param name="referenceVector">A vector defining 0 starting angle.</param>
        /// <param name="startAngle">Starting angle of the arc.</param>
        /// <param name="endAngle">Ending angle of the arc.</param>
        /// <returns>Returns an instance of Circle.</returns>
        public static Circle CreateArc(
            Point3d center,
            Vector3d normal,
            double radius,
            Vector3d referenceVector,
            double startAngle,
            double endAngle)
        {
            // Same zero-radius guard as CreateCircle; it must run before the radius scales
            // referenceVector.
            if (Base.IsEssentiallyZero(radius))
                throw new ValidateGeometryException("Radius cannot be zero.");

            // The radius vector is built as in CreateCircle: referenceVector's direction, scaled
            // by radius.
            var circle = new Circle(center, normal, referenceVector.Unit * radius)
            {
                Range = new ParamRange(ParamRange.RangeType.Finite, startAngle, endAngle),
            };
            circle.Validate();

            return circle;
        }

        /// <summary>
        /// Factory constructor. Constructs an Ellipse instance by specifying its 
        /// necessary properties.
        /// </summary>
        /// <param name="center">Center of the ellipse.</param>
        /// <param name="normal">Normal of the ellipse.</param>
        /// <param name="majorRadius">Radius of the ellipse.</param>
        /// <param name="radiusRatio"></param>
        /// <returns>Returns an instance of Ellipse.</returns>
        public static Ellipse CreateEllipse(
            Point3d center, 
            Vector3d normal, 
            Vector3d majorRadius,
            double radiusRatio)
        {
            // radiusRatio is passed through unchanged; only Ellipse.Validate checks it.
            var ellipse = new Ellipse(center, normal, majorRadius, radiusRatio);
            ellipse.Validate();

            return ellipse;
        }

        /// <summary>
        /// Factory constructor. Constructs an Ellipse instance by specifying reference vector
        /// and its necessary properties.
        /// </summary>
        /// <param name="center">Center of the ellipse.</param>
        /// <param name="normal">Normal of the ellipse.</param>
        /// <param name="majorRadius">Major radius of the ellipse.</param>
        /// <param name="minorRadius">Minor radius of the ellipse.</param>
        /// <param name="referenceVector">A vector defining 0 starting angle.</param>
        /// <returns>Returns an instance of Ellipse.</returns>
        public static Ellipse CreateEllipse(
            Point3d center,
            Vector3d normal,
            double majorRadius,
            double minorRadius,
            Vector3d referenceVector)
        {
            // Both radii are tested against zero first, so the minorRadius / majorRadius division
            // below never divides by an essentially zero value.
            if (Base.IsEssentiallyZero(majorRadius) ||
                Base.IsEssentiallyZero(minorRadius))
                throw new ValidateGeometryException("Radius cannot be zero.");

            /* Major radius cannot be smaller than minor radius. */
            if (minorRadius > majorRadius)
            {
                // Equal radii pass this test and give a ratio of 1.
                throw new ValidateGeometryException(
                    "Major radius must be greater than minor radius.");
            }

            /* Major radius is vector. */
            var majorRadiusVector = referenceVector.Unit * majorRadius;

            /* Compute new RadiusRatio. */
            var radiusRatio = minorRadius / majorRadius;

            // Example: majorRadius 4 and minorRadius 1 give a major radius vector of length 4
            // along referenceVector and a ratio of 0.25.
            var ellipse = new Ellipse(center, normal, majorRadiusVector, radiusRatio);
            ellipse.Validate();

            return ellipse;
        }

        /// <summary>
        /// Factory constructor. Constructs an Ellipse instance by specifying its 
        /// necessary properties, and its range type is set to finite.
        /// </summary>
        /// <param name="center">Center of the ellipse.</param>
        /// <param name="normal">Normal of the ellipse.</param>
        /// <param name="majorRadius">Major radius of the ellipse.</param>
        /// <param name="radiusRatio">Radius ratio of the ellipse.</param>
        /// <param name="startAngle">Starting angle of the arc.</param>
        /// <param name="endAngle">Ending angle of the arc.</param>
        /// <returns>Returns an instance of Ellipse.</returns>
        public static Ellipse CreateEllipticalArc(
            Point3d center,
            Vector3d normal,
            Vector3d majorRadius,
            double radiusRatio,
            double startAngle,
            double endAngle)
        {
            // Range is assigned before Validate, so the finite angle range is checked along with
            // the ellipse.
            var ellipse = new Ellipse(center, normal, majorRadius, radiusRatio)
            {
                Range = new ParamRange(ParamRange.RangeType.Finite, startAngle, endAngle),
            };
            ellipse.Validate();

            return ellipse;
        }

        /// <summary>
        /// Factory constructor. Constructs an Ellipse instance by specifying 
        /// reference vector and its necessary properties. Also, its range type is 
        /// set to finite.
        /// </summary>
        /// <param name="center">Center of the ellipse.</param>
        /// <param name="normal">Normal of the ellipse.</param>
        /// <param name="majorRadius">Major radius of the ellipse.</param>
        /// <param name="minorRadius">Minor radius of the ellipse.</param>
        /// <param name="referenceVector">A vector defining 0 starting angle.</param>
        /// <param name="startAngle">Starting angle of the arc.</param>
        /// <param name="endAngle">Ending angle of the arc.</param>
        /// <returns>Returns an instance of Ellipse.</returns>
        public static Ellipse CreateEllipticalArc(
            Point3d center,
            Vector3d normal,
            double majorRadius,
            double minorRadius,
            Vector3d referenceVector,
            double startAngle,
            double endAngle)
        {
            // Same guards as CreateEllipse: zero radii are checked first so the ratio below is
            // always defined.
            if (Base.IsEssentiallyZero(majorRadius) || 
                Base.IsEssentiallyZero(minorRadius))
                throw new ValidateGeometryException("Radius cannot be zero.");

            /* Major radius cannot be smaller than minor radius. */
            if (minorRadius > majorRadius)
            {
                throw new ValidateGeometryException(
                    "Major radius must be greater than minor radius.");
            }

            /* Major radius is vector. */
            var majorRadiusVector = referenceVector.Unit * majorRadius;

            /* Compute new RadiusRatio. */
            var radiusRatio = minorRadius / majorRadius;

            // The ratio and the vector are derived as in CreateEllipse, and then the finite range
            // is attached before validation.
            var ellipse = new Ellipse(center, normal, majorRadiusVector, radiusRatio)
            {
                Range = new ParamRange(
                    ParamRange.RangeType.Finite, 
                    startAngle, 
                    endAngle),
            };
            ellipse.Validate();

            return ellipse;
        }

        /// <summary>
        /// Factory constructor. Constructs a Line with default properties.
        /// </summary>
        /// <returns>Returns an instance of Line.</returns>
        public static Line CreateLine()
        {
            var line = new Line();
            line.Validate();

            return line;
        }

        /// <summary>
        /// Factory constructor. Constructs a Line instance by specifying its 
        /// starting position and direction.
        /// </summary>
        /// <param name="position">Starting position of the line.</param>
        /// <param name="direction">Direction of the line</param>
        /// <returns></returns>
        public static Line CreateLine(Point3d position, Vector3d direction)
        {
            var line = new Line(position, direction);
            line.Validate();

            return line;
        }

        /// <summary>
        /// Factory create method that creates a BCurve with default properties.
        /// </summary>
        /// <returns></returns>
        public static BCurve CreateBCurve()
        {
            // Validate is not called here because the default curve would fail it: degree 1 with
            // no control points needs 2 knots, and the knot list starts empty.
            return new BCurve();
        }

        /// <summary>
        /// Factory create method that creates a NURBS BCurve
        /// </summary>
        /// <returns></returns>
        public static BCurve CreateBCurve(int degree, List<double> knots, List<Point3d> controlPoints, List<double> weights)
        {
            // The setters store the caller's lists by reference, so later edits to those lists
            // change this curve. A null list becomes an empty list.
            var bCurve = new BCurve()
            {
                Degree = degree,
                Knots = knots,
                ControlPoints = controlPoints,
                Weights = weights,
            };
            // Validation sees all four properties together, because knot, control point and weight
            // counts are checked against each other.
            bCurve.Validate();

            return bCurve;
        }

        /// <summary>
        /// Default factory constructor. Constructs an instance of Plane with 
        /// default properties.
        /// </summary>
        /// <returns>Returns an instance of Plane.</returns>
        public static Plane CreatePlane()
        {
            var plane = new Plane();
            plane.Validate();
            return plane;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Plane by specifying 
        /// its origin, normal, and U axis.
        /// </summary>
        /// <param name="origin">Origin of the plane.</param>
        /// <param name="normal">Normal of the plane.</param>
        /// <param name="uAxis">U axis of the plane.</param>
        /// <returns></returns>
        public static Plane CreatePlane(Point3d origin, Vector3d normal, Vector3d uAxis)
        {
            var plane = new Plane(origin, normal, uAxis);
            plane.Validate();

            return plane;
        }

        /// <summary>
        /// Default factory constructor. Constructs an instance of Point with 
        /// default position.
        /// </summary>
        /// <returns>Returns an instance of Point.</returns>
        public static Point CreatePoint()
        {
            var point = new Point();
            point.Validate();

            return point;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Point by specifying 
        /// coordinates.
        /// </summary>
        /// <param name="x">X component of the vertex.</param>
        /// <param name="y">Y component of the vertex.</param>
        /// <param name="z">Z component of the vertex.</param>
        /// <returns></returns>
        public static Point CreatePoint(double x, double y, double z)
        {
            var point = new Point(x, y, z);
            point.Validate();

            return point;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Point by specifying 
        /// its position.
        /// <param name="position">Position of the point.</param>
        /// <returns>Returns an instance of Point.</returns>
        /// </summary>
        public static Point CreatePoint(Point3d position)
        {
            var point = new Point(position);
            point.Validate();

            return point;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of BRep from the file path.
        /// </summary>
        /// <param name="path">A file path of the BRep file.</param>
        /// <returns></returns>
        public static BRep CreateBRep(string path)
        {
            // Path is set before Validate so the check sees it.
            var brep = new BRep
            {
                Path = path
            };
            brep.Validate();

            return brep;
        }

        /// <summary>
        /// Factory constructor. Constructs an instance of Mesh from the file path.
        /// </summary>
        /// <param name="path">A file path of the Mesh file.</param>
        /// <returns></returns>
        public static Mesh CreateMesh(string path)
        {
            // Path is set before Validate so the check sees it.
            var mesh = new Mesh
            {
                Path = path
            };
            mesh.Validate();

            return mesh;
        }
    }
}
