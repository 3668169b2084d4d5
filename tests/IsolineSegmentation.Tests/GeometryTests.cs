/*
 * Unit tests for the geometry library: reading OBJ text into a Mesh with its adjacency and
 * normals, turning a row-built SparseMatrix into a CCSMatrix and forming AᵀA and Aᵀb with it,
 * reordering a PriorityQueue after keys change in place, and hashing Pair values. Read is shared
 * with the other test classes, which build their meshes from OBJ text through it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MyGeometry;
using Xunit;

namespace IsolineSegmentation.Tests
{
    public class GeometryTests
    {
        public static Mesh Read(string obj)
        {
            // The OBJ text is encoded as UTF-8 into a memory stream, and the Mesh constructor
            // reads it through the StreamReader.
            return new Mesh(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(obj))));
        }

        [Fact]
        public void MeshReadsObjWithQuadsAndSlashesIntoClosedAdjacency()
        {
            // A unit cube of counter-clockwise quads, with texture and normal indices to pass over.
            Mesh m = Read("# cube\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nvt 0 0\nvn 0 0 1\n" +
                "f 1/1/1 4/1/1 3/1/1 2/1/1\nf 5//1 6//1 7//1 8//1\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n");
            Assert.Equal(8, m.VertexCount);
            // The six quads are each split into two triangles, 12 faces in all.
            Assert.Equal(12, m.FaceCount);
            // The first quad, 1 4 3 2 in 1-based indices, becomes triangles 0 3 2 and 0 2 1: a fan
            // from its first vertex, with indices made 0-based.
            Assert.Equal(new[] { 0, 3, 2, 0, 2, 1 }, m.FaceIndex.Take(6));
            for (int f = 0; f < m.FaceCount; f++)
            {
                // In a closed mesh each triangle has three different neighbours, and adjacency
                // runs both ways.
                Assert.Equal(3, m.AdjFF[f].Distinct().Count());
                foreach (int g in m.AdjFF[f])
                    Assert.Contains(f, m.AdjFF[g]);
                // Outward: the normal points away from the cube's centre.
                Vector3d c = (new Vector3d(m.VertexPos, m.FaceIndex[f * 3] * 3) + new Vector3d(m.VertexPos, m.FaceIndex[f * 3 + 1] * 3)) * 0.5;
                Assert.True(new Vector3d(m.FaceNormal, f * 3).Dot(c - new Vector3d(0.5, 0.5, 0.5)) > 0);
            }
            for (int v = 0; v < m.VertexCount; v++)
            {
                Assert.Equal(m.AdjVV[v].Length, m.AdjVV[v].Distinct().Count());
                foreach (int w in m.AdjVV[v])
                    Assert.Contains(v, m.AdjVV[w]);
                Assert.All(m.AdjVF[v], f => Assert.Contains(v, m.FaceIndex.Skip(f * 3).Take(3)));
                Assert.Equal(1, new Vector3d(m.VertexNormal, v * 3).Length(), 9);
                Assert.Equal(0, m.Flag[v]);
            }
            // 12 triangles with 3 corners each give 36 vertex-to-face entries.
            Assert.Equal(36, m.AdjVF.Sum(a => a.Length));
        }

        [Fact]
        public void CCSMatrixFormsATAAndATb()
        {
            // A = [1 2; 0 3; 4 0], with the 2 made of two AddValueTo calls.
            SparseMatrix A = new SparseMatrix(2, 2);
            A.AddElement(0, 0, 1);
            A.AddValueTo(0, 1, 0.5);
            // The two additions accumulate into one entry: 0.5 + 1.5 = 2.
            A.AddValueTo(0, 1, 1.5);
            A.AddElement(1, 1, 3);
            A.AddRow();
            A.AddElement(2, 0, 4);
            A.SortElement();
            CCSMatrix C = new CCSMatrix(A);
            Assert.Equal(3, C.RowSize);
            // The four stored values are 1, 2, 3 and 4.
            Assert.Equal(4, C.NumNonZero);

            // AᵀA = [17 2; 2 13], stored in full.
            CCSMatrix ata = C.MultiplyATA();
            // ColIndex gives where each column starts: column 0 holds entries 0–1 and column 1
            // holds entries 2–3. Traced values: 1·1 + 4·4 = 17, 1·2 = 2, and 2·2 + 3·3 = 13.
            Assert.Equal(new[] { 0, 2, 4 }, ata.ColIndex);
            Assert.Equal(new[] { 0, 1, 0, 1 }, ata.RowIndex);
            Assert.Equal(new double[] { 17, 2, 2, 13 }, ata.Values);

            // Aᵀ(1, 2, 3) = (13, 8).
            double[] x = new double[2];
            // PreMultiply multiplies by the transpose: (1·1 + 0·2 + 4·3, 2·1 + 3·2 + 0·3) = (13,
            // 8).
            C.PreMultiply(new double[] { 1, 2, 3 }, x);
            Assert.Equal(new double[] { 13, 8 }, x);
        }

        /// <summary>
        /// A queue element compared by Value alone; its PQIndex is left for the queue to set.
        /// </summary>
        private class Key : PriorityQueueElement
        {
            public double Value;
            public int PQIndex { get; set; }
            public int CompareTo(PriorityQueueElement other)
            {
                return Value.CompareTo(((Key)other).Value);
            }
        }

        [Fact]
        public void PriorityQueueDeletesInOrderAfterUpdate()
        {
            Key[] keys = new[] { 5.0, 3, 8, 1, 9, 7 }.Select(v => new Key { Value = v }).ToArray();
            PriorityQueue q = new PriorityQueue(keys.Length);
            foreach (Key k in keys)
                q.Insert(k);
            // Keys change in place and then Update is called: 9 becomes 2 and 8 becomes 0.
            // DeleteMin must then yield 0, 1, 2, 3, 5, 7 in that order.
            keys[4].Value = 2;
            q.Update(keys[4]);
            keys[2].Value = 0;
            q.Update(keys[2]);
            List<double> order = new List<double>();
            while (!q.IsEmpty())
                order.Add(((Key)q.DeleteMin()).Value);
            Assert.Equal(new double[] { 0, 1, 2, 3, 5, 7 }, order);
        }

        [Fact]
        public void PairsWithEqualPartsAreOneInAHashSet()
        {
            // The two copies of (1, 2) count as one, while (2, 1) stays separate, so the order of
            // the parts matters.
            HashSet<Pair<int, int>> set = new HashSet<Pair<int, int>> { new Pair<int, int>(1, 2), new Pair<int, int>(1, 2), new Pair<int, int>(2, 1) };
            Assert.Equal(2, set.Count);
        }
    }
}
