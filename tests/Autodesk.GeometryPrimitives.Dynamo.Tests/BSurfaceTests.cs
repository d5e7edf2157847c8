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
            surface.Validate();

            Assert.Equal(surface, new BSurface(surface.ToString()));
            var aps = new BSurface();
            aps.Parse(surface.ToJSON(JSONFormatSpecification.APSJSON), JSONFormatSpecification.APSJSON);
            Assert.Equal(surface, aps);
            Assert.Equal(surface, ObjectFactory.BaseFromObjectTypeId(JObject.Parse(surface.ToString(true))));

            var container = new GeometryContainer();
            container.Surfaces.Add(surface);
            Assert.Equal(container, new GeometryContainer(container.ToString()));

            var component = new GeometryComponent(surface);
            Assert.Equal(component, new GeometryComponent(component.ToString()));
        }
    }
}
