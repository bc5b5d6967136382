// Stand-in for UnityEngine.Matrix4x4 (Unity core math): a 4x4 float matrix with element access,
// product and inverse computed for real.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        /// <summary>
        /// Copies of this struct share one array, so writing an element through a copy also changes
        /// the original; Unity's matrix keeps its sixteen floats as value fields, so its copies are
        /// independent.
        /// </summary>
        private float[] _m;

        private float[] M => _m ??= new float[16];

        public float this[int row, int column]
        {
            // Indices are not range-checked: row 0, column 5 reads the element at row 1, column 1,
            // where Unity throws for any index outside the matrix.
            get => M[row * 4 + column];
            set => M[row * 4 + column] = value;
        }

        public static Matrix4x4 zero => new Matrix4x4 { _m = new float[16] };

        public static Matrix4x4 identity
        {
            get
            {
                var m = zero;
                for (int i = 0; i < 4; i++) m[i, i] = 1f;
                return m;
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = zero;
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++) sum += a[i, k] * b[k, j];
                    r[i, j] = sum;
                }
            return r;
        }

        /// <summary>
        /// Gauss-Jordan elimination; a singular matrix gives the zero matrix, as Unity does.
        /// </summary>
        public Matrix4x4 inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++) a[i, j] = this[i, j];
                    a[i, 4 + i] = 1;
                }
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; r++) if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c])) pivot = r;
                    if (System.Math.Abs(a[pivot, c]) < 1e-12) return zero;
                    for (int j = 0; j < 8; j++) { var t = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = t; }
                    double p = a[c, c];
                    for (int j = 0; j < 8; j++) a[c, j] /= p;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c) continue;
                        double f = a[r, c];
                        for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
                    }
                }
                var inv = zero;
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++) inv[i, j] = (float)a[i, 4 + j];
                return inv;
            }
        }
    }
}
