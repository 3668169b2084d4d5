/*
 * Provides small value and matrix types for the mesh code. Vector3d is a struct of three doubles
 * with the arithmetic used for normals and bounding boxes. Matrix4d keeps a 4 by 4 transform in a
 * flat column-major array that OpenGL can take directly. Rotations are built from an axis and an
 * angle and combined by multiplication, where a * b applies b first to a column vector.
 */
using System;

namespace MyGeometry
{
    public struct Vector3d
    {
        public double x, y, z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary>
        /// Reads three consecutive entries, as VertexPos and the normal arrays store them.
        /// </summary>
        public Vector3d(double[] array, int index)
        {
            this.x = array[index];
            this.y = array[index + 1];
            this.z = array[index + 2];
        }
        public static Vector3d operator +(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z);
        }
        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
        }
        public static Vector3d operator *(Vector3d a, double s)
        {
            return new Vector3d(a.x * s, a.y * s, a.z * s);
        }
        public double Length()
        {
            return Math.Sqrt(this.Dot(this));
        }
        public double Dot(Vector3d v)
        {
            return x * v.x + y * v.y + z * v.z;
        }
        public Vector3d Cross(Vector3d v)
        {
            // By the right-hand rule, for counter-clockwise p0, p1, p2, (p1 - p0) × (p2 - p0)
            // points outward, and its length is twice the triangle's area.
            return new Vector3d(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        }
    }

    /// <summary>
    /// A 4 by 4 matrix kept in column-major order, the order glMultMatrixd reads.
    /// </summary>
    public class Matrix4d
    {
        private double[] e = new double[16];

        /// <summary>
        /// The live array is returned, so writing through it changes the matrix.
        /// </summary>
        public double[] Elements { get { return e; } }

        public static Matrix4d IdentityMatrix()
        {
            Matrix4d m = new Matrix4d();
            // Indices 0, 5, 10 and 15 are the diagonal.
            m.e[0] = m.e[5] = m.e[10] = m.e[15] = 1;
            return m;
        }
        /// <summary>
        /// Turns by angle (radians) about the unit axis.
        /// </summary>
        public static Matrix4d RotationMatrix(Vector3d axis, double angle)
        {
            // This is the axis-angle rotation formula. Index col * 4 + row means e[4] is row 0,
            // column 1. For the axis z at π/2, e[1] = 1 and e[4] = -1, so x maps to y.
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = axis.x, y = axis.y, z = axis.z;
            Matrix4d m = IdentityMatrix();
            m.e[0] = t * x * x + c; m.e[4] = t * x * y - s * z; m.e[8] = t * x * z + s * y;
            m.e[1] = t * x * y + s * z; m.e[5] = t * y * y + c; m.e[9] = t * y * z - s * x;
            m.e[2] = t * x * z - s * y; m.e[6] = t * y * z + s * x; m.e[10] = t * z * z + c;
            return m;
        }
        public static Matrix4d operator *(Matrix4d a, Matrix4d b)
        {
            Matrix4d m = new Matrix4d();
            // Entry (row, col) sums a(row, k) · b(k, col) into a fresh zeroed array.
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    for (int k = 0; k < 4; k++)
                        m.e[col * 4 + row] += a.e[k * 4 + row] * b.e[col * 4 + k];
            return m;
        }
    }
}
