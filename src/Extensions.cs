using System;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.Math;

namespace Autodesk.GeometryPrimitives.Dynamo
{
    /// <summary>
    /// Scalar accessors over the vector-valued Circle and Ellipse fields. The radius vector carries
    /// both the reference direction and, through its length, the radius.
    /// </summary>
    public static class Extensions
    {
        #region Circle

        /// <summary>
        /// <para>Get</para> the scalar radius of this circle.
        /// </summary>
        /// <param name="circle"></param>
        /// <returns></returns>
        public static double Radius(this Circle circle)
        {
            // For a radius vector of (3, 4, 0) this returns 5.
            return circle.Radius.Magnitude;
        }

        /// <summary>
        /// <para>Set</para> the scalar radius of this circle.
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="radius"></param>
        public static void Radius(this Circle circle, double radius)
        {
            /* Make sure the current radius is not (0, 0, 0). */
            if (circle.Radius.IsNull(Base.LengthTolerance))
            {
                /* Sets a default direction. */
                circle.Radius = Vector3d.XAxis;
            }

            /* The new radius is the post-multiplication of the normalized current radius and 
             * the speficified radius magnitude. */
            circle.Radius = circle.Radius.Unit * radius;
        }

        /// <summary>
        /// Get the reference vector of this circle, which denotes the zero angular displacement.
        /// </summary>
        /// <param name="circle"></param>
        /// <returns>Returns the normalized reference vector.</returns>
        public static Vector3d ReferenceVector(this Circle circle)
        {
            /* Normalize the radius vector. */
            return circle.Radius.Unit;
        }

        /// <summary>
        /// Set the reference vector of this circle to the new specified reference vector,
        /// which denotes the zero angular displacement.
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="referenceVector"></param>
        public static void ReferenceVector(this Circle circle, Vector3d referenceVector)
        {
            /* Get the current radius magnitude. */
            var radius = circle.Radius.Magnitude;
            // With no magnitude to keep, the given vector is used as is, and its length becomes
            // the radius. For example, (2, 0, 0) gives radius 2.
            if (Base.IsEssentiallyZero(radius))
            {
                /* Replace the radius vector with the specified reference vector. */
                circle.Radius = referenceVector;
            }
            else
            {
                /* The new radius vector is the post-multiplication of the normalized reference vector 
                 * and the original radius magnitude. */
                circle.Radius = referenceVector.Unit * radius;
            }
        }

        /// <summary>
        /// <para>Get</para> the start angle of the range of this circle.
        /// </summary>
        /// <param name="circle"></param>
        /// <returns></returns>
        public static double StartAngle(this Circle circle)
        {
            /* The range type of a circular arc must be of a finite type. */
            if (!(circle.Range.Type == ParamRange.RangeType.Finite))
                throw new ValidateGeometryException("Range type is not finite.");

            // Low is the start angle in radians, measured from the reference vector.
            return circle.Range.Low;
        }

        /// <summary>
        /// <para>Set</para> the start angle of the range of this circle.
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="startAngle"></param>
        public static void StartAngle(this Circle circle, double startAngle)
        {
            /* Make sure the range type is finite. */
            circle.Range.Type = ParamRange.RangeType.Finite;

            // High is left as it was; nothing here checks that Low stays below High.
            circle.Range.Low = startAngle;
        }

        /// <summary>
        /// <para>Get</para> the end angle of the range of this circle.
        /// </summary>
        /// <param name="circle"></param>
        /// <returns>Returns the radian angle of the end parameter value in the range.</returns>
        public static double EndAngle(this Circle circle)
        {
            /* The range type of a circular arc must be of a finite type. */
            if (!(circle.Range.Type == ParamRange.RangeType.Finite))
                throw new ValidateGeometryException("Range type is not finite.");

            // High is the end angle in radians, measured from the reference vector.
            return circle.Range.High;
        }

        /// <summary>
        /// <para>Set</para> the end angle of the range of this circle.
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="endAngle">A new end angle, staring from the reference vector. The value is in radians.</param>
        public static void EndAngle(this Circle circle, double endAngle)
        {
            // Forcing Finite means EndAngle and StartAngle can be read afterwards without
            // throwing.
            circle.Range.Type = ParamRange.RangeType.Finite;

            circle.Range.High = endAngle;
        }

        #endregion Circle

        #region Ellipse

        /// <summary>
        /// <para>Get</para> the major radius of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <returns>Returns the magnitude of the MajorRadius vector.</returns>
        public static double MajorRadius(this Ellipse ellipse)
        {
            // The length of the MajorRadius vector; its direction is the reference vector.
            return ellipse.MajorRadius.Magnitude;
        }

        /// <summary>
        /// The minor radius is derived, not stored. A major radius of 4 with ratio 0.5 gives 2.
        /// </summary>
        public static double MinorRadius(this Ellipse ellipse)
        {
            return ellipse.MajorRadius.Magnitude * ellipse.RadiusRatio;
        }

        /// <summary>
        /// <para>Set</para> the major radius of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <param name="majorRadius"></param>
        public static void MajorRadius(this Ellipse ellipse, double majorRadius)
        {
            // Setting the major radius keeps the minor radius. Major 4 with ratio 0.5 (minor 2)
            // set to 8 gives ratio 0.25, minor still 2. Zero is rejected because the ratio divides
            // by it.
            if (Base.IsEssentiallyZero(majorRadius))
            {
                throw new ValidateGeometryException(
                    "The major radius should not be set to zero.");
            }

            /* Make sure the MajorRadius vector is not (0, 0, 0). */
            if (ellipse.MajorRadius.IsNull(Base.LengthTolerance))
            {
                // After this reset the magnitude is 1, so the minor radius captured next equals
                // RadiusRatio itself.
                ellipse.MajorRadius = Vector3d.XAxis;
            }

            /* Get the current minor radius. */
            var minorRadius = ellipse.MinorRadius();

            /* The new major radius is the post-multiplication of the normalized current radius and 
             * the speficified radius magnitude. */
            ellipse.MajorRadius = ellipse.MajorRadius.Unit * majorRadius;

            /* Update RadiusRatio. */
            ellipse.RadiusRatio = minorRadius / majorRadius;
        }

        /// <summary>
        /// <para>Set</para> the minor radius of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <param name="minorRadius"></param>
        public static void MinorRadius(this Ellipse ellipse, double minorRadius)
        {
            // Zero is rejected. Only RadiusRatio changes; the major radius vector is left alone
            // unless it was zero.
            if (Base.IsEssentiallyZero(minorRadius))
            {
                throw new ValidateGeometryException(
                    "The minor radius should not be set to zero.");
            }

            /* Make sure the MajorRadius vector is not (0, 0, 0). */
            if (ellipse.MajorRadius.IsNull(Base.LengthTolerance))
            {
                // After a reset the major radius is 1, so setting minor r makes the ratio r.
                ellipse.MajorRadius = Vector3d.XAxis;
            }

            /* Get the current major radius. */
            var majorRadius = MajorRadius(ellipse);

            // Major 4 with minor 1 gives ratio 0.25. The guard leaves the ratio unchanged when the
            // major radius is essentially zero.
            if (!Base.IsEssentiallyZero(majorRadius))
                ellipse.RadiusRatio = minorRadius/majorRadius;
        }

        /// <summary>
        /// Get the reference vector of this ellipse, which denotes the zero angular displacement.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <returns>Returns the normalized reference vector.</returns>
        public static Vector3d ReferenceVector(this Ellipse ellipse)
        {
            /* Normalize the radius vector. */
            return ellipse.MajorRadius.Unit;
        }

        /// <summary>
        /// Set the reference vector of this ellipse to the new specified reference vector,
        /// which denotes the zero angular displacement.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <param name="referenceVector"></param>
        public static void ReferenceVector(this Ellipse ellipse, Vector3d referenceVector)
        {
            /* Get the current major radius magnitude. */
            var majorRadius = ellipse.MajorRadius.Magnitude;
            // With no magnitude to keep, the given vector becomes MajorRadius unnormalized, and
            // its length becomes the major radius.
            if (Base.IsEssentiallyZero(majorRadius))
            {
                /* Replace the radius vector with the specified reference vector. */
                ellipse.MajorRadius = referenceVector;
            }
            else
            {
                /* The new radius vector is the post-multiplication of the normalized reference vector 
                 * and the original radius magnitude. */
                ellipse.MajorRadius = referenceVector.Unit * majorRadius;
            }
        }

        /// <summary>
        /// <para>Get</para> the start angle of the range of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <returns></returns>
        public static double StartAngle(this Ellipse ellipse)
        {
            /* The range type of an elliptical arc must be of a finite type. */
            if (!(ellipse.Range.Type == ParamRange.RangeType.Finite))
                throw new ValidateGeometryException("Range type is not finite.");

            // Low is the start angle in radians, measured from the major radius direction.
            return ellipse.Range.Low;
        }

        /// <summary>
        /// <para>Set</para> the start angle of the range of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <param name="startAngle"></param>
        public static void StartAngle(this Ellipse ellipse, double startAngle)
        {
            /* Make sure the range type is finite. */
            ellipse.Range.Type = ParamRange.RangeType.Finite;

            // High is left as it was; nothing here checks that Low stays below High.
            ellipse.Range.Low = startAngle;
        }

        /// <summary>
        /// <para>Get</para> the end angle of the range of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <returns>Returns the radian angle of the end parameter value in the range.</returns>
        public static double EndAngle(this Ellipse ellipse)
        {
            /* The range type of an elliptical arc must be of a finite type. */
            if (!(ellipse.Range.Type == ParamRange.RangeType.Finite))
                throw new ValidateGeometryException("Range type is not finite.");

            // High is the end angle in radians, measured from the major radius direction.
            return ellipse.Range.High;
        }

        /// <summary>
        /// <para>Set</para> the end angle of the range of this ellipse.
        /// </summary>
        /// <param name="ellipse"></param>
        /// <param name="endAngle">A new end angle, staring from the reference vector. The value is in radians.</param>
        public static void EndAngle(this Ellipse ellipse, double endAngle)
        {
            // Forcing Finite means both angle getters can be read afterwards without throwing.
            ellipse.Range.Type = ParamRange.RangeType.Finite;

            // Low is left as it was; nothing here checks that High stays above Low.
            ellipse.Range.High = endAngle;
        }

        #endregion Ellipse
    }
}
