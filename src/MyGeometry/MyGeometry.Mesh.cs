using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace MyGeometry
{
    /// <summary>
    /// A triangle mesh read from a Wavefront .obj file. Positions, normals and corner indices are
    /// flat arrays with three entries a vertex or a face.
    /// </summary>
    public class Mesh
    {
        public int VertexCount { get; private set; }
        public int FaceCount { get; private set; }
        public double[] VertexPos { get; private set; }
        public double[] VertexNormal { get; private set; }
        public int[] FaceIndex { get; private set; }
        public double[] FaceNormal { get; private set; }
        public int[][] AdjVV { get; private set; }
        public int[][] AdjVF { get; private set; }
        /// <summary>
        /// AdjFF[f][j] is the face across the edge from corner j to corner j + 1 of face f.
        /// </summary>
        public int[][] AdjFF { get; private set; }
        public byte[] Flag { get; private set; }

        /// <summary>
        /// Reads the "v" and "f" lines (indices from 1; in "a/b/c" the vertex is a); a face with more
        /// than three corners is split into a fan of triangles. Other lines are passed over.
        /// </summary>
        public Mesh(StreamReader sr)
        {
            List<double> pos = new List<double>();
            List<int> faces = new List<int>();
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                string[] tokens = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0)
                    continue;
                if (tokens[0] == "v")
                {
                    for (int i = 1; i <= 3; i++)
                        pos.Add(double.Parse(tokens[i], CultureInfo.InvariantCulture));
                }
                else if (tokens[0] == "f")
                {
                    int[] corners = new int[tokens.Length - 1];
                    for (int i = 0; i < corners.Length; i++)
                        corners[i] = int.Parse(tokens[i + 1].Split('/')[0], CultureInfo.InvariantCulture) - 1;
                    for (int i = 2; i < corners.Length; i++)
                        faces.AddRange(new int[] { corners[0], corners[i - 1], corners[i] });
                }
            }
            this.VertexPos = pos.ToArray();
            this.FaceIndex = faces.ToArray();
            this.VertexCount = this.VertexPos.Length / 3;
            this.FaceCount = this.FaceIndex.Length / 3;
            this.Flag = new byte[this.VertexCount];
            this.ComputeNormals();
            this.ComputeAdjacency();
        }

        private static void Normalize(double[] a, int index)
        {
            Vector3d v = new Vector3d(a, index);
            double length = v.Length();
            if (length > 0)
                for (int k = 0; k < 3; k++)
                    a[index + k] /= length;
        }

        /// <summary>
        /// Face normals point outward for counter-clockwise faces; a vertex normal is the
        /// area-weighted sum of its faces' normals.
        /// </summary>
        private void ComputeNormals()
        {
            this.FaceNormal = new double[this.FaceCount * 3];
            this.VertexNormal = new double[this.VertexCount * 3];
            for (int f = 0; f < this.FaceCount; f++)
            {
                Vector3d p0 = new Vector3d(this.VertexPos, this.FaceIndex[f * 3] * 3);
                Vector3d p1 = new Vector3d(this.VertexPos, this.FaceIndex[f * 3 + 1] * 3);
                Vector3d p2 = new Vector3d(this.VertexPos, this.FaceIndex[f * 3 + 2] * 3);
                Vector3d n = (p1 - p0).Cross(p2 - p0);
                for (int j = 0; j < 3; j++)
                {
                    int v = this.FaceIndex[f * 3 + j];
                    this.VertexNormal[v * 3] += n.x;
                    this.VertexNormal[v * 3 + 1] += n.y;
                    this.VertexNormal[v * 3 + 2] += n.z;
                }
                this.FaceNormal[f * 3] = n.x;
                this.FaceNormal[f * 3 + 1] = n.y;
                this.FaceNormal[f * 3 + 2] = n.z;
                Normalize(this.FaceNormal, f * 3);
            }
            for (int v = 0; v < this.VertexCount; v++)
                Normalize(this.VertexNormal, v * 3);
        }

        private void ComputeAdjacency()
        {
            List<int>[] vv = new List<int>[this.VertexCount];
            List<int>[] vf = new List<int>[this.VertexCount];
            for (int v = 0; v < this.VertexCount; v++)
            {
                vv[v] = new List<int>();
                vf[v] = new List<int>();
            }
            // Each directed edge (a, b) of a face maps to that face, so the face across it is the
            // one that holds (b, a).
            Dictionary<long, int> edgeFace = new Dictionary<long, int>();
            for (int f = 0; f < this.FaceCount; f++)
            {
                for (int j = 0; j < 3; j++)
                {
                    int a = this.FaceIndex[f * 3 + j];
                    int b = this.FaceIndex[f * 3 + (j + 1) % 3];
                    vf[a].Add(f);
                    if (!vv[a].Contains(b))
                        vv[a].Add(b);
                    if (!vv[b].Contains(a))
                        vv[b].Add(a);
                    edgeFace[(long)a * this.VertexCount + b] = f;
                }
            }
            this.AdjFF = new int[this.FaceCount][];
            for (int f = 0; f < this.FaceCount; f++)
            {
                List<int> adj = new List<int>();
                for (int j = 0; j < 3; j++)
                {
                    int a = this.FaceIndex[f * 3 + j];
                    int b = this.FaceIndex[f * 3 + (j + 1) % 3];
                    int g;
                    if (edgeFace.TryGetValue((long)b * this.VertexCount + a, out g))
                        adj.Add(g);
                }
                this.AdjFF[f] = adj.ToArray();
            }
            this.AdjVV = new int[this.VertexCount][];
            this.AdjVF = new int[this.VertexCount][];
            for (int v = 0; v < this.VertexCount; v++)
            {
                this.AdjVV[v] = vv[v].ToArray();
                this.AdjVF[v] = vf[v].ToArray();
            }
        }
    }
}
