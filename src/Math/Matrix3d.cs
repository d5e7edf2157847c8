using System;
using System.Linq;
using Autodesk.GeometryPrimitives.Dynamo.Components;
using Autodesk.GeometryPrimitives.Dynamo.JSON;
using Newtonsoft.Json.Linq;

namespace Autodesk.GeometryPrimitives.Dynamo.Math
{
    /// <summary>
    /// A 4 by 4 transformation matrix.
    /// </summary>
    public class Matrix3d : Base
    {
        private readonly double[,] _values = new double[4, 4];

        #region Constructors

        /// <summary>
        /// Constructs the identity matrix.
        /// </summary>
        public Matrix3d()
        {
            for (int i = 0; i < 4; i++)
                _values[i, i] = 1;
        }

        /// <summary>
        /// JSON Token Constructor.
        /// </summary>
        /// <param name="jsonToken">json token</param>
        public Matrix3d(JToken jsonToken) : this() { Parse(jsonToken); }

        #endregion

        #region Public properties

        /// <summary>
        /// The value at a row and column.
        /// </summary>
        public double this[int row, int column]
        {
            get => _values[row, column];
            set => _values[row, column] = value;
        }

        /// <summary>
        /// True when no value is NaN or infinite.
        /// </summary>
        public bool IsValid => _values.Cast<double>().All(Point3d.IsFinite);

        /// <summary>
        /// A new identity matrix.
        /// </summary>
        public static Matrix3d Identity => new Matrix3d();

        /// <inheritdoc />
        public override string TypeId => TypeIds.Matrix3d;

        #endregion

        #region JSON methods

        internal override void ParseChangeSetJSON(JToken jsonToken)
        {
            try
            {
                var array = jsonToken.FromArrayObject("matrix");
                for (int i = 0; i < 16; i++)
                    _values[i / 4, i % 4] = (double)array[i];
            }
            catch (Exception e)
            {
                throw new JSONParseException("Error parsing matrix JSON.", e);
            }
        }

        internal override JObject ToChangeSetJSON(bool includeTypeId = false)
        {
            return new JArray(_values.Cast<double>()).ToArrayObject("matrix", TypeIds.Float64).ConditionallyType(TypeId, includeTypeId);
        }

        #endregion

        #region Public methods

        public override bool Equals(object obj)
        {
            return obj is Matrix3d other && _values.Cast<double>().SequenceEqual(other._values.Cast<double>());
        }

        #endregion
    }
}
