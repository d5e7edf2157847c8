/*
 * Checks that a BSurface survives JSON round trips in the change-set and APS formats, alone and
 * inside a GeometryContainer or GeometryComponent. It also checks that its U and V ranges follow
 * the knot vectors until they are set, and that validation rejects malformed knot vectors. Each
 * check starts from a fresh Bilinear surface, so edits in one check cannot leak into another.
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
    public class BSurfaceTests
    {
        /// <summary>
        /// Four control points with knots {0, 0, 1, 1} in both directions. The corner (1, 1, 1)
        /// leaves the z = 0 plane and the weights are not all equal, so a round trip must carry
        /// points, weights and knots to compare equal.
        /// </summary>
        internal static BSurface Bilinear() => new BSurface
        {
            UKnots = new List<double> { 0, 0, 1, 1 },
            VKnots = new List<double> { 0, 0, 1, 1 },
            ControlPoints = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(1, 1, 1) },
            Weights = new List<double> { 1, 2, 2, 1 },
        };

        [Fact]
        public void RoundTripsInBothFormatsAloneAndInsideContainers()
        {
            var surface = Bilinear();
            // Validating the fixture first shows that it is accepted, so each Refused case below
            // fails only because of its knots.
            surface.Validate();

            Assert.Equal(surface, new BSurface(surface.ToString()));
            var aps = new BSurface();
            aps.Parse(surface.ToJSON(JSONFormatSpecification.APSJSON), JSONFormatSpecification.APSJSON);
            Assert.Equal(surface, aps);
            // ToString(true) embeds the type id, which lets ObjectFactory pick BSurface without
            // being told.
            Assert.Equal(surface, ObjectFactory.BaseFromObjectTypeId(JObject.Parse(surface.ToString(true))));

            var container = new GeometryContainer();
            container.Surfaces.Add(surface);
            Assert.Equal(container, new GeometryContainer(container.ToString()));

            var component = new GeometryComponent(surface);
            Assert.Equal(component, new GeometryComponent(component.ToString()));
        }

        [Fact]
        public void RangesFollowKnotsUntilSetAndValidationChecksKnots()
        {
            var surface = Bilinear();
            surface.VKnots = new List<double> { 0, 0, 3, 3 };
            Assert.Equal(new ParamRange(ParamRange.RangeType.Finite, 0, 1), surface.URange);
            // Unset ranges come from the first and last knots: V becomes [0, 3] while U stays [0,
            // 1].
            Assert.Equal(3, surface.VRange.High);

            surface.URange = new ParamRange(ParamRange.RangeType.Finite, 0.25, 0.75);
            surface.UKnots = new List<double> { 0, 0, 2, 2 };
            // Once URange is set, new knots ending at 2 no longer move it, so the high end stays
            // 0.75.
            Assert.Equal(0.75, surface.URange.High);
            surface.VRange = new ParamRange(ParamRange.RangeType.Finite, 0, 0.5);
            Assert.Equal(surface, new BSurface(surface.ToString()));

            void Refused(List<double> uKnots, List<double> vKnots) => Assert.Throws<ValidateGeometryException>(
                () => { var bad = Bilinear(); bad.UKnots = uKnots; bad.VKnots = vKnots; bad.Validate(); });
            var good = new List<double> { 0, 0, 1, 1 };
            // The cases come in pairs, one for each direction: an unsorted vector, an unrepeated
            // first knot, an unrepeated last knot, and a single knot.
            Refused(new List<double> { 0, 0, 1, 0.5, 1 }, good);
            Refused(good, new List<double> { 0, 1, 0.5, 1 });
            Refused(new List<double> { 0, 0.5, 1, 1 }, good);
            Refused(good, new List<double> { 0, 0.5, 1, 1 });
            Refused(new List<double> { 0, 0, 0.5, 1 }, good);
            Refused(good, new List<double> { 0, 0, 0.5, 1 });
            Refused(new List<double> { 0 }, good);
            Refused(good, new List<double> { 0 });
        }
    }
}
