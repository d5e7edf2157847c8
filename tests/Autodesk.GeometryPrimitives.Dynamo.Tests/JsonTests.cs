using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.GeometryPrimitives.Dynamo.Tests
{
    public class JsonTests
    {
        [Fact]
        public void ChangeSetRoundTripThroughObjectFactory()
        {
            var polyline = new Polyline();
            polyline.Points.Add(new Point3d(0, 0, 0));
            polyline.Points.Add(new Point3d(1, 2, 3));
            var items = new Geometry.Geometry[]
            {
                Factory.CreateArc(new Point3d(1, 1, 0), Vector3d.ZAxis, 2, Vector3d.XAxis, 0, 1),
                Factory.CreateEllipse(Point3d.Origin, new Vector3d(0, 0, 2), new Vector3d(3, 0, 0), 0.5),
                Factory.CreateLine(),
                Factory.CreatePlane(new Point3d(1, 2, 3), Vector3d.XAxis, new Vector3d(0, 1, 0)),
                Factory.CreatePoint(4, 5, 6),
                polyline,
            };
            foreach (var item in items)
                Assert.Equal(item, ObjectFactory.BaseFromObjectTypeId(JObject.Parse(item.ToString(true))));
        }
    }
}
