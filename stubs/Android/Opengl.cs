// Stand-in for Mono.Android's Android.Opengl.Matrix: 4x4 float matrices stored column-major in an
// array at an offset, as OpenGL expects them (element (row, col) at offset + col * 4 + row).
using System;

namespace Android.Opengl
{
    public class Matrix : Java.Lang.Object
    {
        public static void SetIdentityM(float[] sm, int smOffset)
        {
            for (int i = 0; i < 16; i++)
            {
                sm[smOffset + i] = i % 5 == 0 ? 1 : 0;
            }
        }

        /// <summary> result = lhs x rhs. </summary>
        public static void MultiplyMM(float[] result, int resultOffset, float[] lhs, int lhsOffset, float[] rhs, int rhsOffset)
        {
            var product = new float[16];
            for (int col = 0; col < 4; col++)
            {
                for (int row = 0; row < 4; row++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += lhs[lhsOffset + k * 4 + row] * rhs[rhsOffset + col * 4 + k];
                    }
                    product[col * 4 + row] = sum;
                }
            }
            Array.Copy(product, 0, result, resultOffset, 16);
        }

        public static void TransposeM(float[] mTrans, int mTransOffset, float[] m, int mOffset)
        {
            var copy = new float[16];
            Array.Copy(m, mOffset, copy, 0, 16);
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    mTrans[mTransOffset + col * 4 + row] = copy[row * 4 + col];
                }
            }
        }

        /// <summary> The inverse by cofactors; false, leaving mInv as it was, when m is singular. </summary>
        public static bool InvertM(float[] mInv, int mInvOffset, float[] m, int mOffset)
        {
            var cof = new double[16];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    double minor = Minor(m, mOffset, row, col);
                    cof[col * 4 + row] = ((row + col) % 2 == 0 ? 1 : -1) * minor;
                }
            }
            double det = 0;
            for (int col = 0; col < 4; col++)
            {
                det += m[mOffset + col * 4] * cof[col * 4];
            }
            if (det == 0)
            {
                return false;
            }
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    // The inverse is the transposed cofactor matrix over the determinant.
                    mInv[mInvOffset + col * 4 + row] = (float)(cof[row * 4 + col] / det);
                }
            }
            return true;
        }

        /// <summary> The perspective projection of the given near-plane box (glFrustum). </summary>
        public static void FrustumM(float[] m, int offset, float left, float right, float bottom, float top, float near, float far)
        {
            Array.Clear(m, offset, 16);
            m[offset + 0] = 2 * near / (right - left);
            m[offset + 5] = 2 * near / (top - bottom);
            m[offset + 8] = (right + left) / (right - left);
            m[offset + 9] = (top + bottom) / (top - bottom);
            m[offset + 10] = -(far + near) / (far - near);
            m[offset + 11] = -1;
            m[offset + 14] = -2 * far * near / (far - near);
        }

        /// <summary> The orthographic projection of the given box (glOrtho). </summary>
        public static void OrthoM(float[] m, int mOffset, float left, float right, float bottom, float top, float near, float far)
        {
            Array.Clear(m, mOffset, 16);
            m[mOffset + 0] = 2 / (right - left);
            m[mOffset + 5] = 2 / (top - bottom);
            m[mOffset + 10] = -2 / (far - near);
            m[mOffset + 12] = -(right + left) / (right - left);
            m[mOffset + 13] = -(top + bottom) / (top - bottom);
            m[mOffset + 14] = -(far + near) / (far - near);
            m[mOffset + 15] = 1;
        }

        /// <summary> The view matrix of an eye looking at a centre, with the given up direction. </summary>
        public static void SetLookAtM(float[] rm, int rmOffset, float eyeX, float eyeY, float eyeZ, float centerX, float centerY, float centerZ, float upX, float upY, float upZ)
        {
            float[] f = Normalized(centerX - eyeX, centerY - eyeY, centerZ - eyeZ);
            float[] s = Normalized(f[1] * upZ - f[2] * upY, f[2] * upX - f[0] * upZ, f[0] * upY - f[1] * upX);
            float[] u = { s[1] * f[2] - s[2] * f[1], s[2] * f[0] - s[0] * f[2], s[0] * f[1] - s[1] * f[0] };
            float[] eye = { eyeX, eyeY, eyeZ };
            for (int col = 0; col < 3; col++)
            {
                rm[rmOffset + col * 4 + 0] = s[col];
                rm[rmOffset + col * 4 + 1] = u[col];
                rm[rmOffset + col * 4 + 2] = -f[col];
                rm[rmOffset + col * 4 + 3] = 0;
            }
            rm[rmOffset + 12] = -(s[0] * eye[0] + s[1] * eye[1] + s[2] * eye[2]);
            rm[rmOffset + 13] = -(u[0] * eye[0] + u[1] * eye[1] + u[2] * eye[2]);
            rm[rmOffset + 14] = f[0] * eye[0] + f[1] * eye[1] + f[2] * eye[2];
            rm[rmOffset + 15] = 1;
        }

        private static float[] Normalized(float x, float y, float z)
        {
            float length = (float)Math.Sqrt(x * x + y * y + z * z);
            return new[] { x / length, y / length, z / length };
        }

        /// <summary> The determinant of m without the given row and column. </summary>
        private static double Minor(float[] m, int offset, int skipRow, int skipCol)
        {
            var sub = new double[9];
            int n = 0;
            for (int col = 0; col < 4; col++)
            {
                for (int row = 0; row < 4; row++)
                {
                    if (row != skipRow && col != skipCol)
                    {
                        sub[n++] = m[offset + col * 4 + row];
                    }
                }
            }
            // sub is column-major 3x3: (r, c) at c * 3 + r.
            return sub[0] * (sub[4] * sub[8] - sub[7] * sub[5])
                 - sub[3] * (sub[1] * sub[8] - sub[7] * sub[2])
                 + sub[6] * (sub[1] * sub[5] - sub[4] * sub[2]);
        }
    }
}
