/*
 * Runs both segmenters on a dumbbell mesh built here from OBJ text and reads their private results
 * by reflection. The checks cover the count of labels, that every label lies in range, and that
 * each seed ends up in its own segment. The isoline test also reads glibc's mallinfo2 before and
 * after repeated runs, to bound how much native heap those runs keep. FormMainTests uses Dumbbell
 * too.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using MyGeometry;
using Xunit;

namespace IsolineSegmentation.Tests
{
    public class SegmenterTests
    {
        /// <summary>
        /// A closed dumbbell: two bulbs joined by a narrow neck, as rings of counter-clockwise
        /// quads between two poles.
        /// </summary>
        public static string Dumbbell()
        {
            // The loop makes 11 rings of 12 vertices, plus the 2 poles: 134 vertices. Each of the
            // 12 columns has 2 pole triangles and 10 quads, which gives 264 triangles.
            const int rings = 12, segments = 12;
            StringBuilder obj = new StringBuilder("v 0 0 -2\n");
            for (int i = 1; i < rings; i++)
            {
                double t = (double)i / rings;
                // r runs from 1 on the bulbs (i = 3 and 9, where sin is ±1) to 0.25 at the neck (i
                // = 6, z = 0). z goes from -2 to 2.
                double r = 0.25 + 0.75 * Math.Abs(Math.Sin(2 * Math.PI * t));
                for (int j = 0; j < segments; j++)
                {
                    double a = 2 * Math.PI * j / segments;
                    // The invariant culture keeps the decimal point a '.', so the OBJ text reads
                    // the same in any locale.
                    obj.AppendFormat(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", r * Math.Cos(a), r * Math.Sin(a), 4 * t - 2);
                }
            }
            obj.Append("v 0 0 2\n");
            // Gives 1-based OBJ indices, where vertex 1 is the bottom pole. The j % segments term
            // wraps the last column: index(1, 12) = 2 + 0 + 0 = 2, the first vertex of ring 1.
            Func<int, int, int> index = (i, j) => 2 + (i - 1) * segments + j % segments;
            // 2 + 11 · 12 = 134, the top pole, written last.
            int top = 2 + (rings - 1) * segments;
            for (int j = 0; j < segments; j++)
            {
                obj.AppendFormat("f 1 {0} {1}\n", index(1, j + 1), index(1, j));
                obj.AppendFormat("f {0} {1} {2}\n", top, index(rings - 1, j), index(rings - 1, j + 1));
                for (int i = 1; i < rings - 1; i++)
                    obj.AppendFormat("f {0} {1} {2} {3}\n", index(i, j), index(i, j + 1), index(i + 1, j + 1), index(i + 1, j));
            }
            return obj.ToString();
        }

        private static T Field<T>(object o, string name)
        {
            // Reads a private instance field from the object's runtime type.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Matches glibc's struct mallinfo2: ten size_t fields in order, with UIntPtr giving the
        /// native width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MallocInfo
        {
            public UIntPtr Arena, Ordblks, Smblks, Hblks, Hblkhd, Usmblks, Fsmblks, Uordblks, Fordblks, Keepcost;
        }

        [DllImport("libc")]
        private static extern MallocInfo mallinfo2();

        // Native heap bytes in use, where the solver's factorization lives.
        private static long NativeBytesInUse()
        {
            MallocInfo info = mallinfo2();
            // uordblks counts bytes in allocated heap chunks and hblkhd counts bytes in mmapped
            // blocks; together they make up the in-use total.
            return (long)info.Uordblks.ToUInt64() + (long)info.Hblkhd.ToUInt64();
        }

        [Fact]
        public void IsolineSegmenterLabelsEveryVertexAndFindsIsolines()
        {
            Mesh mesh = GeometryTests.Read(Dumbbell());
            var options = new IsolineSegmenter.Options { NumOfFeatures = 4, NumOfIsoline = 2 };
            var segmenter = new IsolineSegmenter(mesh, options);

            int[] segmentation = Field<int[]>(segmenter, "segmentation");
            int[] seeds = Field<int[]>(segmenter, "featureVertices");
            Assert.Equal(4, seeds.Length);
            Assert.Equal(mesh.VertexCount, segmentation.Length);
            Assert.All(segmentation, s => Assert.InRange(s, 0, 3));
            // Every seed vertex lies in a segment of its own.
            Assert.Equal(4, seeds.Select(v => segmentation[v]).Distinct().Count());
            Assert.Equal(4, mesh.Flag.Count(f => f != 0));
            Assert.Equal(4, Field<Vector3d[][]>(segmenter, "Isolines").Length);
            Assert.Contains(Field<Vector3d[][]>(segmenter, "Isolines"), line => line.Length > 0);
            Assert.True(segmenter.ShowSegmentation);

            // Each run frees its solver: ten more runs leave no factorization (about 57 kB here) behind.
            long before = NativeBytesInUse();
            for (int i = 0; i < 10; i++)
                new IsolineSegmenter(GeometryTests.Read(Dumbbell()), options);
            // At about 57 kB a run, ten kept factorizations would add roughly 570 kB, well above
            // the 200,000-byte bound.
            Assert.True(NativeBytesInUse() - before < 200000);
        }

        [Fact]
        public void RandomWalkSegmenterLabelsEveryFace()
        {
            Mesh mesh = GeometryTests.Read(Dumbbell());
            var segmenter = new RandomWalkSegmenter(mesh, new RandomWalkSegmenter.Options { NumOfFeatures = 3 });

            // This segmenter gives one label per face, not per vertex.
            int[] segmentation = Field<int[]>(segmenter, "segmentation");
            int[] seedFaces = Field<int[]>(segmenter, "featureFaces");
            Assert.Equal(mesh.FaceCount, segmentation.Length);
            Assert.All(segmentation, s => Assert.InRange(s, 0, 2));
            // The three seed faces fall into three different segments.
            Assert.Equal(3, seedFaces.Select(f => segmentation[f]).Distinct().Count());
            Assert.True(segmenter.ShowSegmentation);
        }
    }
}
