/*
 * Segments a triangle mesh into regions around sampled feature vertices and draws the results with
 * OpenGL. The constructor runs the whole pipeline once. It computes angle-defect curvature and
 * finds concave vertices, then picks feature vertices by farthest-point sampling and flags them in
 * mesh.Flag. It builds a least-squares system of Laplacian rows plus one constraint row per
 * flagged vertex, factors AᵀA with a native Cholesky solver and solves one field per feature.
 * Finally it labels each vertex by its largest field and extracts isoline segments, and Display
 * draws whichever of these arrays the Show properties select.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Tao.OpenGl;
using MyGeometry;
using MeshView;

namespace IsolineSegmentation
{
    /// <summary>
    /// Implements IMeshDisplay so the viewer can call Display. The type converter lets a property
    /// grid expand the instance and edit its Show flags and FieldIndex.
    /// </summary>
    [TypeConverter(typeof(IsolineSegmenterConverter))]
    public class IsolineSegmenter : IMeshDisplay
    {
        #region Data
        public enum EnumDisplayMode
        {
            None, GaussianCurvature
        }
        private Mesh mesh;
        /// <summary>
        /// Per-vertex angle defect, divided in place by its mean in the constructor, so a vertex
        /// with average curvature holds 1.0.
        /// </summary>
        private double[] gaussianCurvature;

        //------Shown------
        public bool ShowConcaveVertices { get; set; }
        public bool ShowSegmentation { get; set; }

        public bool ShowGaussianCurvature { get; set; }
        public bool ShowHarmonicField { get; set; }


        //------Parameters-------
        public int FieldIndex { get; set; }

        public bool ShowIsolines { get; set; }

        /// <summary>
        /// Settings read by the constructor and the methods it calls. NumOfFeatures fixes the
        /// number of fields, segment labels and isoline sets.
        /// </summary>
        public class Options
        {
            public int NumOfFeatures { get; set; }
            public int NumOfIsoline { get; set; }
            public bool UseAngularDistance { get; set; }
            public Options()
            {
                this.NumOfFeatures = 20;
                // Levels are cut at 1..NumOfIsoline−1, so a value of 1 or less yields no isolines
                // at all.
                this.NumOfIsoline = 5;
                // When true, feature sampling measures paths by differences of vertex normals
                // instead of edge lengths.
                this.UseAngularDistance = false;
            }
        }
        private Options options = new Options();
        #endregion

        #region Preprocess
        /// <summary>
        /// Handle to the native Cholesky factorization; it is created in the constructor and freed
        /// there once every field has been solved.
        /// </summary>
        IntPtr solver = IntPtr.Zero;
        bool[] concaveVertices;
        /// <summary>
        /// Indices of the sampled feature vertices, in the order they were chosen.
        /// </summary>
        int[] featureVertices;
        /// <summary>
        /// A has one Laplacian row per vertex followed by one constraint row per flagged vertex, so
        /// its row count is VertexCount plus the number of flagged vertices.
        /// </summary>
        CCSMatrix ccsA;
        CCSMatrix ccsATA;
        /// <summary>
        /// solution[f][v] is the value of field f at vertex v. Each field is solved to be about 1
        /// at one constraint vertex and about 0 at the others.
        /// </summary>
        double[][] solution;
        /// <summary>
        /// Index of the field with the largest value at each vertex.
        /// </summary>
        int[] segmentation;
        /// <summary>
        /// Weight of each constraint row and its right-hand side. It exceeds the Laplacian weights,
        /// which stay at or below 1000, so it pulls constrained vertices close to their targets.
        /// </summary>
        double constraintConstant = 10000;

        /// <summary>
        /// For each field, a flat list in which entries 2k and 2k+1 are the two ends of one isoline
        /// segment.
        /// </summary>
        Vector3d[][] Isolines;

        /// <summary>
        /// Native entry points. Pointer arguments must stay pinned for the whole call, which the
        /// callers do with fixed blocks.
        /// </summary>
        [DllImport("taucs.dll")]
        static extern unsafe IntPtr CreaterCholeskySolver(int n, int nnz, int* rowIndex, int* colIndex, double* value);
        [DllImport("taucs.dll")]
        static extern unsafe int Solve(IntPtr solver, double* x, double* b);
        [DllImport("taucs.dll")]
        static extern unsafe double SolveEx(IntPtr solver, double* x, int xIndex, double* b, int bIndex);
        [DllImport("taucs.dll")]
        static extern unsafe int FreeSolver(IntPtr sp);

        /// <summary>
        /// The steps must run in this order because BuildMatrixA reads gaussianCurvature,
        /// concaveVertices and the mesh.Flag marks that FindFeatureVertices sets.
        /// </summary>
        unsafe public IsolineSegmenter(Mesh mesh, Options options)
        {
            //------Feature vertex...
            this.mesh = mesh;
            this.options = options;
            // Curvature is computed and mean-normalized before BuildMatrixA reads it.
            this.gaussianCurvature = ComputeGaussianCurvature();
            LinearNormalizeVector(gaussianCurvature);

            this.concaveVertices = FindConcaveVertices();
            // Also rewrites mesh.Flag so that only feature vertices are 1; BuildMatrixA turns
            // those flags into constraint rows.
            this.featureVertices = this.FindFeatureVertices();

            SparseMatrix A = this.BuildMatrixA();
            this.ccsA = new CCSMatrix(A);
            // Only the compressed copy is kept; the triplet form is dropped once it has been
            // converted.
            A = null;
            // Normal equations: solving AᵀA x = Aᵀb gives the least-squares solution of A x = b.
            // AᵀA is square and symmetric, as a Cholesky factorization needs.
            this.ccsATA = this.ccsA.MultiplyATA();
            solver = this.Factorization(this.ccsATA);

            // A zero handle is treated as a failed factorization, after which no field can be
            // solved.
            if (solver == IntPtr.Zero)
            {
                throw new Exception();
            }

            int numOfVertex = mesh.VertexCount;
            // b spans every row of A, and atb spans every column, which is one entry per vertex.
            double[] b = new double[this.ccsA.RowSize];
            double[] atb = new double[this.ccsA.ColumnSize];
            this.solution = new double[this.options.NumOfFeatures][];
            for (int i = 0; i < this.options.NumOfFeatures; i++)
            {
                double[] xi = new double[numOfVertex];

                // b is reused across fields, so it is cleared each time to leave a single nonzero
                // entry.
                for (int j = 0; j < b.Length; j++)
                    b[j] = 0;
                
                // Row numOfVertex + i is the i-th constraint row, which belongs to the i-th
                // flagged vertex in ascending vertex index. Its target c·x = c asks for a value of
                // 1 there, while all other rows ask for 0.
                b[numOfVertex + i] = this.constraintConstant;
                // atb = Aᵀb, the right-hand side of the normal equations.
                this.ccsA.PreMultiply(b, atb);

                // Pins both arrays so the native solver can write xi and read atb through raw
                // pointers.
                fixed (double* px = xi, patb = atb)
                {
                    Solve(solver, px, patb);
                }
                solution[i] = xi;
            }
            // The same factorization serves every right-hand side above and is released only after
            // the last field.
            FreeSolver(solver);
            //-------------
            {
                segmentation = new int[numOfVertex];
                //-------------Hard segmentation-------------
                for (int i = 0; i < numOfVertex; i++)
                {
                    // Strict comparison means ties go to the lower field index; for example,
                    // values 0.4, 0.7, 0.7 select field 1.
                    int selectedField = -1;
                    double maxValue = double.MinValue;
                    for (int j = 0; j < this.options.NumOfFeatures; j++)
                    {
                        double value = solution[j][i];
                        if (value > maxValue)
                        {
                            maxValue = value;
                            selectedField = j;
                        }
                    }
                    segmentation[i] = selectedField;
                }

                // Isolines are built from solution, so this call must follow the solve loop.
                Isolines = FindIsolines();
                Program.OutputText(Isolines.Length.ToString() + " isolines", true);
            }

            this.ShowSegmentation = true;
        }
        /// <summary>
        /// Computes the angle defect per vertex. It sums each triangle's interior angles at its
        /// corners and returns |2π − sum|. A flat interior vertex with six 60° corners sums to
        /// exactly 2π and gets 0, while a cube corner with three 90° corners gets π/2.
        /// </summary>
        private double[] ComputeGaussianCurvature()
        {
            Program.OutputText("Compute Gaussian curvature...", true);

            int numOfVertex = mesh.VertexCount;
            int numOfFaces = mesh.FaceCount;

            double[] theta = new double[numOfVertex];

            for (int i = 0; i < numOfVertex; i++)
                theta[i] = 0;

            for (int i = 0; i < numOfFaces; i++)
            {
                // FaceIndex holds three vertex indices per face and VertexPos holds three
                // coordinates per vertex, hence the factors of 3.
                int v0 = i * 3;

                int pi = mesh.FaceIndex[v0];
                int pj = mesh.FaceIndex[v0 + 1];
                int pk = mesh.FaceIndex[v0 + 2];

                Vector3d pv0 = new Vector3d(mesh.VertexPos, pi * 3);
                Vector3d pv1 = new Vector3d(mesh.VertexPos, pj * 3);
                Vector3d pv2 = new Vector3d(mesh.VertexPos, pk * 3);

                // Each side is named after the corner opposite it: a faces pi, b faces pj and c
                // faces pk.
                double a = (pv1 - pv2).Length();
                double b = (pv2 - pv0).Length();
                double c = (pv0 - pv1).Length();
                //-------------
                double a2 = a * a;
                double b2 = b * b;
                double c2 = c * c;

                // The law of cosines gives each corner angle from the three side lengths.
                double tho_i = Math.Acos((c2 + b2 - a2) / (2 * b * c));
                double tho_j = Math.Acos((c2 + a2 - b2) / (2 * c * a));
                double tho_k = Math.Acos((a2 + b2 - c2) / (2 * a * b));                
                // A zero-length side divides by zero, and rounding can push the cosine beyond ±1.
                // Either case gives NaN and aborts the whole construction.
                if (double.IsNaN(tho_i) || double.IsNaN(tho_j) || double.IsNaN(tho_k))
                    throw new Exception();
                theta[pi] += tho_i;
                theta[pj] += tho_j;
                theta[pk] += tho_k;
            }

            double pi2 = Math.PI * 2;
            for (int i = 0; i < numOfVertex; i++)
                theta[i] = Math.Abs(theta[i] - pi2);

            return theta;
        }
        /// <summary>
        /// Picks NumOfFeatures vertices by farthest-point sampling. The first is an approximate
        /// diameter endpoint, and each later one is the vertex whose distance to its nearest chosen
        /// feature is largest. The chosen vertices are marked in mesh.Flag and returned in
        /// selection order.
        /// </summary>
        private int[] FindFeatureVertices()
        {
            //------Find two farthest vertex--------------------
            int v = this.FindFarthestVertexFrom(0);
            v = this.FindFarthestVertexFrom(v);
            Program.OutputText(v.ToString(), true);

            //----------Farthest point sampling-----------------
            int n = mesh.VertexCount;

            // dists[j] is the distance from j to the nearest feature chosen so far; MaxValue means
            // no feature has been chosen yet.
            double[] dists = new double[n];
            for (int i = 0; i < n; i++)
                dists[i] = double.MaxValue;

            List<int> featureVertices = new List<int>();
            for (int i = 0; i < this.options.NumOfFeatures; i++)
            {
                featureVertices.Add(v);

                double[] d;
                if (this.options.UseAngularDistance)
                    d = this.FindDistanceFrom_angular(v);
                else
                    d = this.FindDistanceFrom(v);


                // Merging with the new feature's distances keeps dists as a running minimum over
                // all features.
                for (int j = 0; j < n; j++)
                    if (d[j] < dists[j])
                        dists[j] = d[j];

                double maxDist = 0;
                int maxIndex = -1;
                // The vertex farthest from every chosen feature becomes the next one. Chosen
                // features sit at distance 0, so none is picked again while another vertex has a
                // positive distance.
                for (int j = 0; j < n; j++)
                {
                    if (dists[j] > maxDist)
                    {
                        maxDist = dists[j];
                        maxIndex = j;
                    }
                }
                v = maxIndex;
                Program.OutputText(maxDist.ToString(), true);
            }
            // Flags are reset first so that other nonzero marks do not become extra constraint
            // rows in BuildMatrixA.
            for (int i = 0; i < n; i++)
                mesh.Flag[i] = 0;
            for (int i = 0; i < featureVertices.Count; i++)
                mesh.Flag[featureVertices[i]] = 1;
            return featureVertices.ToArray();
        }
        /// <summary>
        /// Runs Dijkstra's shortest paths along mesh edges, weighted by Euclidean edge length.
        /// Every vertex enters the queue at MaxValue except the source, which starts at 0. A vertex
        /// not connected to the source keeps double.MaxValue in the result.
        /// </summary>
        private double[] FindDistanceFrom(int sourceIndex)
        {
            int numOfVertex = mesh.VertexCount;

            //------Create vertex records------
            VertexRecord[] vertexRecords = new VertexRecord[numOfVertex];
            PriorityQueue priorityQueue = new PriorityQueue(numOfVertex);
            for (int i = 0; i < numOfVertex; i++)
                vertexRecords[i] = new VertexRecord(i);

            vertexRecords[sourceIndex].Distance = 0;
            for (int i = 0; i < numOfVertex; i++)
                priorityQueue.Insert(vertexRecords[i]);

            while (!priorityQueue.IsEmpty())
            {
                // DeleteMin yields vertices in nondecreasing distance, so a removed vertex's
                // distance is final.
                VertexRecord vi = priorityQueue.DeleteMin() as VertexRecord;

                Vector3d vertexi = new Vector3d(mesh.VertexPos, vi.Index * 3);
                foreach (int vj in mesh.AdjVV[vi.Index])
                {
                    Vector3d vertexj = new Vector3d(mesh.VertexPos, vj * 3);
                    // Adding an edge length to MaxValue rounds back to MaxValue, so unreached
                    // vertices never relax their neighbors.
                    double tempDist = vi.Distance + (vertexi - vertexj).Length();
                    if (tempDist < vertexRecords[vj].Distance)
                    {
                        vertexRecords[vj].Distance = tempDist;
                        // Update reorders the queue after this record's key decreased.
                        priorityQueue.Update(vertexRecords[vj]);
                    }
                }
            }
            //-------Distance copy---------
            double[] dists = new double[numOfVertex];
            {
                for (int i = 0; i < numOfVertex; i++)
                    dists[i] = vertexRecords[i].Distance;
                return dists;
            }
        }
        /// <summary>
        /// Runs the same Dijkstra search, but each step costs the length of the difference between
        /// the two vertex normals. Paths across creases are therefore long and paths over flat
        /// areas nearly free; for unit normals, a 90° turn costs √2 ≈ 1.414.
        /// </summary>
        private double[] FindDistanceFrom_angular(int sourceIndex)
        {
            int numOfVertex = mesh.VertexCount;

            //------Create vertex records------
            VertexRecord[] vertexRecords = new VertexRecord[numOfVertex];
            PriorityQueue priorityQueue = new PriorityQueue(numOfVertex);
            for (int i = 0; i < numOfVertex; i++)
                vertexRecords[i] = new VertexRecord(i);

            vertexRecords[sourceIndex].Distance = 0;
            for (int i = 0; i < numOfVertex; i++)
                priorityQueue.Insert(vertexRecords[i]);

            while (!priorityQueue.IsEmpty())
            {
                VertexRecord vi = priorityQueue.DeleteMin() as VertexRecord;

                Vector3d vertexi = new Vector3d(mesh.VertexNormal, vi.Index * 3);
                foreach (int vj in mesh.AdjVV[vi.Index])
                {
                    Vector3d vertexj = new Vector3d(mesh.VertexNormal, vj * 3);
                    double tempDist = vi.Distance + (vertexi - vertexj).Length();
                    if (tempDist < vertexRecords[vj].Distance)
                    {
                        vertexRecords[vj].Distance = tempDist;
                        priorityQueue.Update(vertexRecords[vj]);
                    }
                }
            }
            //-------Distance copy---------
            double[] dists = new double[numOfVertex];
            {
                for (int i = 0; i < numOfVertex; i++)
                    dists[i] = vertexRecords[i].Distance;
                return dists;
            }
        }
        /// <summary>
        /// Returns the vertex with the largest distance from the source, with ties going to the
        /// lowest index. A vertex outside the source's connected component has MaxValue and so
        /// wins. It returns −1 when every distance is 0.
        /// </summary>
        private int FindFarthestVertexFrom(int sourceIndex)
        {
            double[] dists = this.FindDistanceFrom(sourceIndex);
            double maxDist = 0;
            int maxIndex = -1;
            for (int i = 0; i < dists.Length; i++)
            {
                if (dists[i] > maxDist)
                {
                    maxDist = dists[i];
                    maxIndex = i;
                }
            }
            return maxIndex;
        }
        /// <summary>
        /// Dijkstra node holding the vertex index, its tentative distance as the priority key, and
        /// the PQIndex slot required by PriorityQueueElement.
        /// </summary>
        private class VertexRecord : PriorityQueueElement
        {
            private int pqIndex = -1;
            private int index = -1;
            private double distance = double.MaxValue;

            public VertexRecord(int index)
            {
                this.index = index;
            }

            public int Index
            {
                get { return this.index; }
            }
            public double Distance
            {
                get { return this.distance; }
                set { this.distance = value; }
            }
            #region PriorityQueueElement 成员
            public int PQIndex
            {
                get
                {
                    return this.pqIndex;
                }
                set
                {
                    this.pqIndex = value;
                }
            }

            /// <summary>
            /// Orders records by distance alone. The argument must be a VertexRecord, because the
            /// cast result is dereferenced.
            /// </summary>
            public int CompareTo(PriorityQueueElement other)
            {
                VertexRecord vertex = other as VertexRecord;
                if (this.distance < vertex.distance)
                    return -1;
                else if (this.distance > vertex.distance)
                    return 1;
                else
                    return 0;
            }
            #endregion
        }
        /// <summary>
        /// Marks a vertex when the sum of the vectors to its neighbors points along its normal. The
        /// dot product must exceed 0.2 times that sum's length, which for a unit normal means an
        /// angle under about 78.5°; for example, a sum of length 2 needs a normal component above
        /// 0.4. A vertex whose sum is zero is never marked.
        /// </summary>
        private bool[] FindConcaveVertices()
        {
            int n = mesh.VertexCount;
            bool[] result = new bool[n];
           
            for (int i = 0; i < n; i++)
            {
                Vector3d vertex = new Vector3d(mesh.VertexPos, i * 3);
                Vector3d newPos = new Vector3d(0,0,0);
                Vector3d normal = new Vector3d(mesh.VertexNormal, i * 3);
                foreach (int j in mesh.AdjVV[i])
                {
                    Vector3d adjVertex = new Vector3d(mesh.VertexPos, j * 3);
                    newPos += adjVertex - vertex;
                }
                double length = newPos.Length();

                result[i] = newPos.Dot(normal) > length * 0.2;
            }
            return result;
        }

        /// <summary>
        /// Row i holds neighbor weights w_ij and −Σw on the diagonal, so A x = 0 asks each value to
        /// equal the weighted mean of its neighbors. One constraint row is then appended per vertex
        /// flagged in mesh.Flag.
        /// </summary>
        private SparseMatrix BuildMatrixA()
        {
            int n = mesh.VertexCount;

            SparseMatrix A = new SparseMatrix(n, n);
            for (int i = 0; i < n; i++)
            {
                double w = 1.0 / mesh.AdjVV[i].Length;
                double sumWeight = 0;
                double curvature = Math.Sqrt(gaussianCurvature[i]);

                curvature = gaussianCurvature[i];
                if (concaveVertices[i] == false)
                    curvature = 0;
                double curvWeight = 1.0 / (curvature * curvature + 0.001);


                Vector3d normalI = new Vector3d(mesh.VertexNormal, i * 3);
                foreach (int j in mesh.AdjVV[i])
                {
                    Vector3d normalJ = new Vector3d(mesh.VertexNormal, j * 3);
                    // The weight falls as neighboring normals differ: a normal difference of 0.5
                    // gives 1/0.501 ≈ 2.0, while identical normals give 1000. Fields therefore
                    // change easily across creases and resist change on smooth areas.
                    w = (normalI - normalJ).Length();
                    // At vertices not marked concave, the weight becomes 1/0.001 = 1000 for every
                    // neighbor, so their rows ignore normal differences.
                    if (concaveVertices[i] == false)
                        w = 0;
                    w = 1.0 / (w + 0.001);

                    A.AddElement(i, j, w);
                    sumWeight += w;
                }
                // The diagonal makes every Laplacian row sum to zero, so a constant field
                // satisfies these rows exactly.
                A.AddElement(i, i, -sumWeight);
            }
            for (int i = 0; i < n; i++)
            {
                // Constraint rows follow ascending vertex index, not the order in which features
                // were selected.
                if (mesh.Flag[i] != 0)
                {
                    A.AddRow();
                    A.AddValueTo(A.RowSize - 1, i, constraintConstant);
                }
            }

            // Entries are sorted before A is converted to a CCSMatrix by the caller.
            A.SortElement();
            return A;
        }
        /// <summary>
        /// Pins the compressed-column arrays only for the native call and returns the solver
        /// handle; the constructor treats IntPtr.Zero as failure.
        /// </summary>
        private unsafe IntPtr Factorization(CCSMatrix C)
        {
            IntPtr solver;
            fixed (int* pr = C.RowIndex, pc = C.ColIndex)
            fixed (double* pv = C.Values)
            {
                solver = CreaterCholeskySolver(C.ColumnSize, C.NumNonZero, pr, pc, pv);
            }
            return solver;
        }
        #endregion

        #region Processing
        /// <summary>
        /// Divides every value in place by the mean, so the mean becomes 1; for example, [1, 2, 3]
        /// becomes [0.5, 1, 1.5]. Nothing changes when all values are equal, and an empty array is
        /// left untouched.
        /// </summary>
        private void LinearNormalizeVector(double[] values)
        {
            double maxValue = double.MinValue;
            double minValue = double.MaxValue;
            double avgValue = 0;
            int n = values.Length;
            for (int i = 0; i < n; i++)
            {
                if (values[i] < minValue)
                    minValue = values[i];
                if (values[i] > maxValue)
                    maxValue = values[i];
                avgValue += values[i];
            }
            avgValue /= n;
            if ((maxValue - minValue) > 0)
            {
                for (int i = 0; i < n; i++)
                    values[i] /= avgValue;
            }
        }
        /// <summary>
        /// Rescales values to 0..1 between their min and max and maps them onto a
        /// blue→cyan→green→yellow→red ramp, returning three color components per vertex. For
        /// example, 0.1 gives (0, 0.4, 1) and 0.6 gives (0.4, 1, 0).
        /// </summary>
        private double[] ConvertColor(double[] values)
        {
            if (values == null)
                return null;
            int n = mesh.VertexCount;
            double minValue = double.MaxValue;
            double maxValue = double.MinValue;
            double[] colors = new double[n * 3];
            for (int i = 0; i < n; i++)
            {
                if (values[i] < minValue)
                    minValue = values[i];
                if (values[i] > maxValue)
                    maxValue = values[i];
            }
            for (int i = 0; i < n; i++)
            {
                double normalizeValue = (values[i] - minValue) / (maxValue - minValue);
                double red = 1;
                double green = 1;
                double blue = 1;
                if (normalizeValue < 0.25)
                {
                    red = 0;
                    green = 4 * normalizeValue;
                }
                else if (normalizeValue < 0.5)
                {
                    red = 0;
                    blue = 1 + 4 * (0.25 - normalizeValue);
                }
                else if (normalizeValue < 0.75)
                {
                    red = 4 * (normalizeValue - 0.5);
                    blue = 0;
                }
                else
                {
                    green = 1 + 4 * (0.75 - normalizeValue);
                    blue = 0;
                }

                int vertexIndex = i * 3;
                colors[vertexIndex] = red;
                colors[vertexIndex + 1] = green;
                colors[vertexIndex + 2] = blue;
            }
            return colors;
        }
        /// <summary>
        /// Draws the mesh as lit, smooth-shaded triangles with per-vertex colors from vertex
        /// arrays. colorValue must hold three entries per vertex, as ConvertColor returns.
        /// </summary>
        private unsafe void DrawColorValue(double[] colorValue)
        {
            if (colorValue == null)
                return;

            Gl.glShadeModel(Gl.GL_SMOOTH);

            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_DEPTH_TEST);

            Mesh m = mesh;
            Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
            Gl.glEnableClientState(Gl.GL_NORMAL_ARRAY);
            Gl.glEnableClientState(Gl.GL_COLOR_ARRAY);
            // All arrays stay pinned through glDrawElements, which reads client-side arrays during
            // the call.
            fixed (double* pVpos = m.VertexPos, pVnorm = m.VertexNormal, pColor = colorValue)
            fixed (int* pFace = m.FaceIndex)
            {
                Gl.glVertexPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(pVpos));
                Gl.glNormalPointer(Gl.GL_DOUBLE, 0, new IntPtr(pVnorm));
                Gl.glColorPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(pColor));
                Gl.glDrawElements(Gl.GL_TRIANGLES, m.FaceCount * 3, Gl.GL_UNSIGNED_INT, new IntPtr(pFace));
            }
            Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            Gl.glDisableClientState(Gl.GL_NORMAL_ARRAY);
            Gl.glDisableClientState(Gl.GL_COLOR_ARRAY);

            Gl.glDisable(Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Each field is scaled by NumOfIsoline and cut at the integer levels 1..NumOfIsoline−1.
        /// For example, with 5 levels, cuts fall at field values 0.2, 0.4, 0.6 and 0.8.
        /// </summary>
        private Vector3d[][] FindIsolines()
        {
            int numOfFeatures = this.options.NumOfFeatures;
            int numOfFaces = mesh.FaceCount;
            int numOfVertex = mesh.VertexCount;

            List<Vector3d>[] isolines = new List<Vector3d>[numOfFeatures];
            for (int i = 0; i < this.options.NumOfFeatures; i++)
            {
                isolines[i] = new List<Vector3d>();
                for (int j = 1; j < this.options.NumOfIsoline; j++)//unit
                {
                    for (int k = 0; k < numOfFaces; k++)//faces
                    {
                        //------比較faces中的每3個均勻分佈的點是否會被 isoline 經過-----
                        int indexP = -1;
                        int indexQ = -1;
                        Vector3d posP = new Vector3d();
                        Vector3d posQ = new Vector3d();
                        // Each face edge (w, w+1 mod 3) that straddles level j contributes one
                        // crossing point. Edges with both ends strictly below or both strictly
                        // above the level are skipped.
                        for (int w = 0; w < 3; w++)
                        {
                            int I = mesh.FaceIndex[k * 3 + w];
                            int J = mesh.FaceIndex[k * 3 + (w + 1) % 3];

                            double valueI = this.solution[i][I] * this.options.NumOfIsoline ;
                            double valueJ = this.solution[i][J] * this.options.NumOfIsoline ;

                            if (((valueI < j) && (valueJ < j)) || 
                                ((valueI > j) && (valueJ > j)))
                                continue;
                            // Ordering the ends so that valueI ≤ valueJ keeps ratio in 0..1 and
                            // gives the same point whichever face visits the shared edge.
                            if (valueI > valueJ)
                            {
                                double temp = valueI;
                                valueI = valueJ;
                                valueJ = temp;

                                int intTemp = I;
                                I = J;
                                J = intTemp;
                            }
                            Vector3d vertexI = new Vector3d(mesh.VertexPos, I * 3);
                            Vector3d vertexJ = new Vector3d(mesh.VertexPos, J * 3);

                            // Linear interpolation along the edge: with NumOfIsoline 5 and field
                            // values 0.3 and 0.5, the scaled values are 1.5 and 2.5, so level 2
                            // sits at ratio 0.5, the edge midpoint.
                            double ratio = (j - valueI) / (valueJ - valueI);
                            // The first crossing edge fills P and later ones fill Q. A third
                            // crossing, possible when a vertex lies exactly on the level,
                            // overwrites Q.
                            if (indexP == -1)
                            {
                                indexP = w;
                                posP = vertexI * (1.0 - ratio) + vertexJ * ratio;
                            }
                            else
                            {
                                indexQ = w;
                                posQ = vertexI * (1.0 - ratio) + vertexJ * ratio;
                            }
                        }

                        // A face adds a segment only when two crossings were found.
                        if (indexP != -1 && indexQ != -1)
                        {
                            isolines[i].Add(posP);
                            isolines[i].Add(posQ);
                        }
                    }
                }
            }//for all field


            Vector3d[][] result = new Vector3d[numOfFeatures][];
            for (int i = 0; i < numOfFeatures; i++)
                result[i] = isolines[i].ToArray();
            return result;
        }
        #endregion

        /// <summary>
        /// Draws the concave vertices as 4-pixel cyan points.
        /// </summary>
        private unsafe void DrawConcaveVertices()
        {
            if (this.concaveVertices == null)
                return;

            Mesh m = mesh;

            Gl.glColor3f(0, 1, 1);
            Gl.glPointSize(4);
            fixed (double* pVpos = m.VertexPos)
            {
                Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
                Gl.glVertexPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(pVpos));
                Gl.glBegin(Gl.GL_POINTS);
                for (int i = 0; i < m.VertexCount; i++)
                {
                    if (this.concaveVertices[i] == false)
                        continue;
                    Gl.glVertex3dv(new IntPtr(pVpos + i * 3));
                }
                Gl.glEnd();
                Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            }
        }
        /// <summary>
        /// Draws each vertex as a point colored by its segment label.
        /// </summary>
        private unsafe void DrawSegmentation()
        {
            if (this.featureVertices == null)
                return;
            if (this.segmentation == null)
                return;
            Mesh m = mesh;

            Gl.glColor3f(1, 0.4f, 0.4f);
            Gl.glPointSize(4f);
            fixed (double* pVpos = m.VertexPos)
            {
                Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
                Gl.glVertexPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(pVpos));

                Gl.glBegin(Gl.GL_POINTS);
                for (int i = 0; i < m.VertexCount; i++)
                {
                    // Colors cycle every 12 labels, so segments 0 and 12 share magenta. With the
                    // default 20 features, labels 12..19 repeat the first eight colors.
                    switch (segmentation[i] % 12)
                    {
                        case 0://magenta
                            Gl.glColor3f(1, 0, 1);
                            break;
                        case 1://red
                            Gl.glColor3f(1, 0, 0);
                            break;
                        case 2://green
                            Gl.glColor3f(0, 1, 0);
                            break;
                        case 3://blue
                            Gl.glColor3f(0, 0, 1);
                            break;
                        case 4://yellow
                            Gl.glColor3f(1, 1, 0);
                            break;
                        case 5://cyan
                            Gl.glColor3f(0, 1, 1);
                            break;

                        case 6:
                            Gl.glColor3f(0.5f, 0, 0);
                            break;
                        case 7:
                            Gl.glColor3f(0, 0.5f, 0);
                            break;
                        case 8:
                            Gl.glColor3f(0, 0, 0.5f);
                            break;
                        case 9:
                            Gl.glColor3f(0.5f, 0.5f, 0);
                            break;
                        case 10:
                            Gl.glColor3f(0, 0.5f, 0.5f);
                            break;
                        case 11:
                            Gl.glColor3f(0.5f, 0, 0.5f);
                            break;
                    }
                    Gl.glVertex3dv(new IntPtr(pVpos + i * 3));
                }
                Gl.glEnd();
                Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            }
        }

        /// <summary>
        /// Colors each vertex by its mean-normalized curvature on the same ramp as ConvertColor,
        /// but without rescaling. An average vertex (value 1.0) is therefore red, and only values
        /// below 0.75 get blue, cyan or green tones.
        /// </summary>
        private unsafe void DrawGaussianCurvature()
        {
            if (this.gaussianCurvature == null)
                return;
            Mesh m = mesh;

            Gl.glPointSize(4f);
            fixed (double* pVpos = m.VertexPos)
            {
                Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
                Gl.glVertexPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(pVpos));
                Gl.glBegin(Gl.GL_POINTS);
                for (int i = 0; i < m.VertexCount; i++)
                {
                    float normalizeValue = (float)this.gaussianCurvature[i];
                    double red = 1;
                    double green = 1;
                    double blue = 1;
                    if (normalizeValue < 0.25)
                    {
                        red = 0;
                        green = 4f * normalizeValue;
                    }
                    else if (normalizeValue < 0.5)
                    {
                        red = 0;
                        blue = 1 + 4f * (0.25 - normalizeValue);
                    }
                    else if (normalizeValue < 0.75)
                    {
                        red = 4f * (normalizeValue - 0.5);
                        blue = 0;
                    }
                    else
                    {
                        green = 1 + 4f * (0.75 - normalizeValue);
                        blue = 0;
                    }
                    Gl.glColor3d(red, green, blue);
                    Gl.glVertex3dv(new IntPtr(pVpos + i * 3));
                }
                Gl.glEnd();
                Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            }
        }
        /// <summary>
        /// Colors vertices by the selected field's raw value on the same ramp, so values near 1
        /// around its constraint vertex show red and values near 0 show blue.
        /// </summary>
        private unsafe void DrawHarmonicField()
        {
            if (this.gaussianCurvature == null || this.FieldIndex < 0 || this.FieldIndex >= this.solution.Length)
                return;
            Mesh m = mesh;

            Gl.glPointSize(4f);
            fixed (double* pVpos = m.VertexPos)
            {
                Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
                Gl.glVertexPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(pVpos));
                Gl.glBegin(Gl.GL_POINTS);
                for (int i = 0; i < m.VertexCount; i++)
                {
                    float normalizeValue = (float)this.solution[this.FieldIndex][i];
                    double red = 1;
                    double green = 1;
                    double blue = 1;
                    if (normalizeValue < 0.25)
                    {
                        red = 0;
                        green = 4 * normalizeValue;
                    }
                    else if (normalizeValue < 0.5)
                    {
                        red = 0;
                        blue = 1 + 4 * (0.25 - normalizeValue);
                    }
                    else if (normalizeValue < 0.75)
                    {
                        red = 4 * (normalizeValue - 0.5);
                        blue = 0;
                    }
                    else
                    {
                        green = 1 + 4 * (0.75 - normalizeValue);
                        blue = 0;
                    }
                    Gl.glColor3d(red, green, blue);
                    Gl.glVertex3dv(new IntPtr(pVpos + i * 3));
                }
                Gl.glEnd();
                Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            }
        }

        /// <summary>
        /// Draws the selected field's isoline segments as 3-pixel red lines, reading the array in
        /// endpoint pairs.
        /// </summary>
        private void DrawIsolines()
        {
            if (this.Isolines == null || this.FieldIndex < 0 || this.FieldIndex >= this.Isolines.Length)
                return;
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
            // Culling is disabled for this draw and re-enabled afterwards, whatever its state was
            // before.
            Gl.glDisable(Gl.GL_CULL_FACE);

            Gl.glLineWidth(3);
            Gl.glColor3d(1, 0, 0);
            Gl.glBegin(Gl.GL_LINES);
            Vector3d[] A = this.Isolines[this.FieldIndex];
            for (int i = 0; i < A.Length; i += 2)
            {
                Vector3d v1 = A[i];
                Vector3d v2 = A[i + 1];
                Gl.glVertex3d(v1.x, v1.y, v1.z);
                Gl.glVertex3d(v2.x, v2.y, v2.z);
            }
            Gl.glEnd();

            Gl.glEnable(Gl.GL_CULL_FACE);
        }
        #region IMeshDisplay Members

        /// <summary>
        /// Draws the enabled layers in a fixed order. Each draw method returns early when the data
        /// it needs is missing.
        /// </summary>
        public void Display()
        {
            if (ShowSegmentation)
                this.DrawSegmentation();
            if (ShowConcaveVertices)
                this.DrawConcaveVertices();
            if (ShowGaussianCurvature)
                this.DrawGaussianCurvature();
            if (ShowHarmonicField)
                this.DrawHarmonicField();
            if (ShowIsolines)
                this.DrawIsolines();
        }

        public void SetData()
        {
            
        }

        #endregion
    }

    /// <summary>
    /// Returns the instance itself when asked for IsolineSegmenter and its ToString text when asked
    /// for string. Any other request goes to ExpandableObjectConverter, which lets a property grid
    /// expand the object.
    /// </summary>
    public class IsolineSegmenterConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(IsolineSegmenter)) return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(IsolineSegmenter) && value is IsolineSegmenter)
                return value;
            if ((destinationType == typeof(System.String)) && (value is IsolineSegmenter))
                return value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
