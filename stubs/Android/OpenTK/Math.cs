// Stand-in for OpenTK-1.0's vector and matrix math (OpenTK namespace): row vectors, so a point is
// transformed as v x M.
using System;

namespace OpenTK
{
    public static class MathHelper
    {
        public const float TwoPi = 6.2831855f;
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public void Normalize()
        {
            float scale = 1f / (float)Math.Sqrt(X * X + Y * Y);
            X *= scale;
            Y *= scale;
        }

        public static Vector2 operator *(Vector2 vec, float scale)
        {
            return new Vector2(vec.X * scale, vec.Y * scale);
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public static readonly Vector3 Zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float Length
        {
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        public float LengthSquared
        {
            get { return X * X + Y * Y + Z * Z; }
        }

        public void Normalize()
        {
            this = this * (1f / Length);
        }

        public static Vector3 Normalize(Vector3 vec)
        {
            vec.Normalize();
            return vec;
        }

        public static Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        public static Vector3 Multiply(Vector3 vector, float scale)
        {
            return vector * scale;
        }

        public static float Dot(Vector3 left, Vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        public static Vector3 Cross(Vector3 left, Vector3 right)
        {
            return new Vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
        }

        /// <summary> The point (vec, 1) times the matrix. </summary>
        public static Vector4 Transform(Vector3 vec, Matrix4 mat)
        {
            var v = new Vector4(vec.X, vec.Y, vec.Z, 1);
            return new Vector4(
                v.X * mat.Row0.X + v.Y * mat.Row1.X + v.Z * mat.Row2.X + v.W * mat.Row3.X,
                v.X * mat.Row0.Y + v.Y * mat.Row1.Y + v.Z * mat.Row2.Y + v.W * mat.Row3.Y,
                v.X * mat.Row0.Z + v.Y * mat.Row1.Z + v.Z * mat.Row2.Z + v.W * mat.Row3.Z,
                v.X * mat.Row0.W + v.Y * mat.Row1.W + v.Z * mat.Row2.W + v.W * mat.Row3.W);
        }

        public static Vector3 operator *(Vector3 vec, float scale)
        {
            return new Vector3(vec.X * scale, vec.Y * scale, vec.Z * scale);
        }

        public static Vector3 operator *(float scale, Vector3 vec)
        {
            return vec * scale;
        }

        public static Vector3 operator +(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static Vector3 operator -(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        public static Vector3 operator -(Vector3 vec)
        {
            return new Vector3(-vec.X, -vec.Y, -vec.Z);
        }
    }

    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Xyz can only be read in this stub; in OpenTK it also has a setter, which writes X, Y and
        /// Z.
        /// </summary>
        public Vector3 Xyz
        {
            get { return new Vector3(X, Y, Z); }
        }
    }

    public struct Matrix4
    {
        public Vector4 Row0;
        public Vector4 Row1;
        public Vector4 Row2;
        public Vector4 Row3;

        /// <summary> A rotation of angle radians about the Y axis (Z turns towards X). </summary>
        public static Matrix4 CreateRotationY(float angle)
        {
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            return new Matrix4
            {
                Row0 = new Vector4(cos, 0, -sin, 0),
                Row1 = new Vector4(0, 1, 0, 0),
                Row2 = new Vector4(sin, 0, cos, 0),
                Row3 = new Vector4(0, 0, 0, 1),
            };
        }
    }
}
