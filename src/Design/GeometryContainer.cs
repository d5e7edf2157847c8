/*
 * Groups five independent geometry lists (curves, points, surfaces, b-reps and meshes) under one
 * "geometry" object. Each list is stored under a key built from its element type id, and inside
 * that under a fixed property name, and parsing and serialization must use the same name for each
 * list, such as "polygonmeshes" for meshes. Empty lists are left out when writing and reset when
 * reading, so a round trip keeps empty lists empty. Equality and validation go list by list.
 */
using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a geometry arrays of Curves, Points, Surfaces, BReps and Meshes.
    /// </summary>
    public class GeometryContainer : Geometry.Geometry
    {
        #region Private properties

        /// <summary>
        /// Each backing list starts empty, and the setters below swap null for a new empty list, so
        /// the lists are never null.
        /// </summary>
        private CurveArray _curves = new CurveArray();
        private PointArray _points = new PointArray();
        private SurfaceArray _surfaces = new SurfaceArray();
        private BRepArray _breps = new BRepArray();
        private MeshArray _meshes = new MeshArray();

        #endregion

        #region Constructors

        /// <summary>
        /// Empty Constructor.
        /// </summary>
        public GeometryContainer() { }

        /// <summary>
        /// This constructor instantiates a new GeometryContainer.
        /// </summary>
        /// <param name="json">JSON string to be deserialized.</param>
        public GeometryContainer(string json) { Parse(json); }

        /// <summary>
        /// This constructor instantiates a new GeometryContainer.
        /// </summary>
        /// <param name="jsonObj">JSON object to be deserialized.</param>
        public GeometryContainer(JObject jsonObj) { Parse(jsonObj); }

        #endregion

        #region Public properties

        /// <summary>
        /// Container of curves.
        /// </summary>
        public CurveArray Curves { get => _curves; set => _curves = value ?? new CurveArray(); }

        /// <summary>
        /// Container of points.
        /// </summary>
        public PointArray Points { get => _points; set => _points = value ?? new PointArray(); }

        /// <summary>
        /// Container of surfaces.
        /// </summary>
        public SurfaceArray Surfaces { get => _surfaces; set => _surfaces = value ?? new SurfaceArray(); }

        /// <summary>
        /// Container of b-reps.
        /// </summary>
        public BRepArray BReps { get => _breps; set => _breps = value ?? new BRepArray(); }

        /// <summary>
        /// Container of meshes.
        /// </summary>
        public MeshArray Meshes { get => _meshes; set => _meshes = value ?? new MeshArray(); }

        /// <inheritdoc />
        public override string TypeId => TypeIds.GeometryContainer;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            // A geometry value that is not an object fails this cast outside the try block and is
            // not wrapped. A missing one gives null, which fails at the first ContainsKey below
            // and is wrapped.
            var jsonObj = (JObject)jsonToken["geometry"];

            try
            {
                // Clearing first matters when a key is absent, since the list would otherwise keep
                // entries from before the parse. This clears the existing instance, so a reference
                // to it held elsewhere also sees it emptied; when the key is present, a new list
                // replaces it.
                Curves.Clear();
                if (jsonObj.ContainsKey(CurveArray.PropertyName))
                    Curves = new CurveArray(jsonObj[CurveArray.PropertyName], "curves");

                Points.Clear();
                if (jsonObj.ContainsKey(PointArray.PropertyName))
                    Points = new PointArray(jsonObj[PointArray.PropertyName], "points");

                Surfaces.Clear();
                if (jsonObj.ContainsKey(SurfaceArray.PropertyName))
                    Surfaces = new SurfaceArray(jsonObj[SurfaceArray.PropertyName], "surfaces");

                BReps.Clear();
                if (jsonObj.ContainsKey(BRepArray.PropertyName))
                    BReps = new BRepArray(jsonObj[BRepArray.PropertyName], "breps");

                Meshes.Clear();
                if (jsonObj.ContainsKey(MeshArray.PropertyName))
                    Meshes = new MeshArray(jsonObj[MeshArray.PropertyName], "polygonmeshes");
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing point JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            var jsonObj = new JObject();

            // A list with no items writes no key, and the parser above treats a missing key as an
            // empty list.
            if (Curves.Count != 0) jsonObj[CurveArray.PropertyName] = Curves.ToHFDMArray("curves");
            if (Points.Count != 0) jsonObj[PointArray.PropertyName] = Points.ToHFDMArray("points");
            if (Surfaces.Count != 0) jsonObj[SurfaceArray.PropertyName] = Surfaces.ToHFDMArray("surfaces");
            if (BReps.Count != 0) jsonObj[BRepArray.PropertyName] = BReps.ToHFDMArray("breps");
            if (Meshes.Count != 0) jsonObj[MeshArray.PropertyName] = Meshes.ToHFDMArray("polygonmeshes");

            var outJsonObj = new JObject { ["geometry"] = jsonObj };
            return outJsonObj.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            if (!(obj is GeometryContainer other)) return false;

            // Each list is compared without regard to order, and all five must match.
            return Curves.Equals(other.Curves) &&
                    Points.Equals(other.Points) &&
                    Surfaces.Equals(other.Surfaces) &&
                    BReps.Equals(other.BReps) &&
                    Meshes.Equals(other.Meshes);
        }

        public override void Validate()
        {
            base.Validate();

            // Lists are validated in this order, and the first failing geometry stops the rest.
            Curves.Validate();
            Points.Validate();
            Surfaces.Validate();
            BReps.Validate();
            Meshes.Validate();
        }

        #endregion
    }
}
