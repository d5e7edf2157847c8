using Autodesk.GeometryPrimitives.Dynamo.Geometry;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Autodesk.GeometryPrimitives.Dynamo.Math;
using Newtonsoft.Json.Linq;
using System;

namespace Autodesk.GeometryPrimitives.Dynamo.Design
{
    /// <summary>
    /// Represents a geometry point.
    /// </summary>
    public class DesignPoint : Geometry.Geometry
    {
        #region Properties

        /// <summary>
        /// The setter swaps null for a new Point, so Geometry is never null.
        /// </summary>
        private Point _geometry = new Point();

        #endregion

        #region Constructors

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public DesignPoint() { }

        /// <summary>
        /// This constructor instantiates a new DesignPoint at the provided location.
        /// </summary>
        /// <param name="x">The x coordinate of the point.</param>
        /// <param name="y">The y coordinate of the point.</param>
        /// <param name="z">The z coordinate of the point.</param>
        public DesignPoint(double x, double y, double z) { Geometry = new Point(x, y, z); }

        /// <summary>
        /// The Point is built from the given position.
        /// </summary>
        public DesignPoint(Point3d position) { Geometry = new Point(position); }

        /// <summary>
        /// This constructor instantiates a new Design.Point from a JSON string.
        /// </summary>
        /// <param name="json">JSON string</param>
        public DesignPoint(string json) { Parse(json); }

        /// <summary>
        /// This constructor creates a Design.Point from JToken.
        /// </summary>
        /// <param name="jsonToken">JToken with JSON string.</param>
        public DesignPoint(JToken jsonToken) { Parse(jsonToken); }

        #endregion

        #region Public properties

        /// <summary>
        /// Point
        /// </summary>
        public Point Geometry { get => _geometry; set => _geometry = value ?? new Point(); }

        /// <inheritdoc />
        public override string TypeId => TypeIds.DesignPoint;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                // Parsing writes into the existing Point instance rather than replacing it. The
                // path geometry/<point type id>/position must match ToChangeSetJSON.
                Geometry.ParseChangeSetJSON(jsonToken["geometry"][TypeIds.Point]["position"]);
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing design point JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            // Output path mirrors the one read in ParseChangeSetJSON.
            var jsonObj = new JObject
            {
                ["geometry"] = new JObject
                {
                    [TypeIds.Point] = new JObject
                    {
                        ["position"] = Geometry.ToChangeSetJSON()
                    }
                }
            };

            return jsonObj.ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            if (!(obj is DesignPoint other)) return false;

            // Only the point is compared; nothing from the base class takes part.
            return Geometry.Equals(other.Geometry);
        }

        public override void Validate()
        {
            base.Validate();

            // Base checks run before the point's own checks.
            Geometry.Validate();
        }

        #endregion
    }
}
