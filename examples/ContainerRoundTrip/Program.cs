// Builds a few primitives, stores the curves in a GeometryContainer,
// writes its JSON and reads it back through ObjectFactory.
using System;
using Autodesk.GeometryPrimitives.Dynamo;
using Autodesk.GeometryPrimitives.Dynamo.Design;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

// The center, normal and x axis are passed to both the arc and the ellipse below.
var center = Factory.CreatePoint3d(1, 2, 0);
var normal = Factory.CreateVector3d(0, 0, 1);
var xAxis = Factory.CreateVector3d(1, 0, 0);

// The last two arguments, 0 and Math.PI / 2, span a quarter of a full turn of 2π.
var arc = Factory.CreateArc(center, normal, 2.0, xAxis, 0, Math.PI / 2);
arc.Radius(3.0);

var ellipse = Factory.CreateEllipse(center, normal, 4.0, 1.0, xAxis);
ellipse.MinorRadius(2.0);

var line = Factory.CreateLine(Factory.CreatePoint3d(0, 0, 0), Factory.CreateVector3d(1, 1, 0));

var container = new GeometryContainer();
container.Curves.Add(arc);
container.Curves.Add(ellipse);
container.Curves.Add(line);
// Validation is called before serializing, so an exception from it stops the example before any
// JSON is written.
container.Validate();

var json = container.ToString(true);
Console.WriteLine(json);

var readBack = ObjectFactory.BaseFromObjectTypeId(JObject.Parse(json));
// Prints whether the original container equals the object rebuilt from the parsed JSON.
Console.WriteLine($"Read back equal: {container.Equals(readBack)}");
