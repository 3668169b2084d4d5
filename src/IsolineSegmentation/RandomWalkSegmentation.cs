/*
 * Segments a triangle mesh into patches by running a random walk over its faces. Seed vertices are
 * chosen by farthest-point sampling over Dijkstra distances along mesh edges, and the first face
 * next to each seed becomes a constrained face. Each face edge gets a weight from its length and
 * from the change in normal across it. These weights build a sparse least-squares system that is
 * factored once in the native solver and solved once per seed, and each face goes to the seed with
 * the largest value. The OpenGL drawing methods only read the arrays that the constructor fills.
 */
namespace IsolineSegmentation {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using MyGeometry;
    using Tao.OpenGl;
    using System.ComponentModel;

    #region public class RandomWalkSegmenter : MeshView.IMeshDisplay
    /// <summary>
    /// The converter lets a property grid expand this object, so the Show flags can be toggled
    /// there after the constructor has run the whole segmentation.
    /// </summary>
    [TypeConverter(typeof(RandomWalkSegmenterConverter))]
    public class RandomWalkSegmenter : global::MeshView.IMeshDisplay {
        #region public class Options
        /// <summary>
        /// Settings read only during construction: the number of seeds, and whether seeds are
        /// spread by accumulated normal change instead of by Euclidean edge length.
        /// </summary>
        public class Options {
            public int NumOfFeatures { get; set; }
            public bool UseAngularDistance { get; set; }
            public Options() {
                NumOfFeatures = 10;
                UseAngularDistance = false;
            }
        }
        #endregion

        #region private class VertexRecord : PriorityQueueElement
        /// <summary>
        /// Per-vertex entry for the Dijkstra queues; PQIndex is kept for the PriorityQueue so
        /// Update can reposition an entry after its Distance drops.
        /// </summary>
        private class VertexRecord : PriorityQueueElement, IComparable<PriorityQueueElement> {
            private int pqIndex = -1;
            private int index = -1;
            /// <summary>
            /// Starts at double.MaxValue so a vertex counts as unreached until a shorter path
            /// lowers it.
            /// </summary>
            private double distance = double.MaxValue;
            public VertexRecord(int index) {
                this.index = index;
            }
            public int Index {
                get { return index; }
            }
            public double Distance {
                get { return distance; }
                set { distance = value; }
            }
            public int PQIndex {
                get { return pqIndex; }
                set { pqIndex = value; }
            }
            /// <summary>
            /// Orders records by distance alone, which gives DeleteMin the closest unsettled
            /// vertex; the cast assumes the queue only ever holds VertexRecord instances.
            /// </summary>
            public int CompareTo(PriorityQueueElement other) {
                VertexRecord vRec = other as VertexRecord;
                if (distance < vRec.distance)
                    return -1;
                if (distance > vRec.distance)
                    return 1;
                return 0;
            }
        }
        #endregion

        #region private class Segment
        /// <summary>
        /// One output patch: the faces labelled with its seed, and boundary totals keyed by the
        /// index of each neighbouring segment.
        /// </summary>
        private class Segment {
            public int Index { get; set; }
            public HashSet<int> FaceSet { get; private set; }
            public Dictionary<int, SegmentAdjacentInfo> AdjacentInfo { get; private set; }
            public Segment(int index) {
                this.Index = index;
                this.FaceSet = new HashSet<int>();
                this.AdjacentInfo = new Dictionary<int, SegmentAdjacentInfo>();
            }
        }
        #endregion

        #region private class SegmentAdjacentInfo
        /// <summary>
        /// Running totals over the face pairs on the border between two segments. Difference sums
        /// the normalized normal-change term of each pair, and Length sums the shared edge lengths.
        /// </summary>
        private class SegmentAdjacentInfo {
            public double Difference { get; set; }
            public double Length { get; set; }
            public SegmentAdjacentInfo() {
                this.Difference = 0.0;
                this.Length = 0.0;
            }
        }
        #endregion

        private Mesh mesh;
        private Options options;
        /// <summary>
        /// The seed vertices in the order they were selected; the element at index 0 is the second
        /// farthest-vertex result, not a sampled point.
        /// </summary>
        private int[] featureVertices;
        private int[] featureFaces;
        private HashSet<int> featureFacesSet;
        /// <summary>
        /// Edge weights indexed face*3+slot, in the same slot order as mesh.AdjFF, so entry i*3+j
        /// belongs to the edge shared with AdjFF[i][j].
        /// </summary>
        private double[] probability;
        /// <summary>
        /// The normalized normal-change term per face edge (the angle array from
        /// ComputeProbability), reused by MergeSegment as the per-edge difference.
        /// </summary>
        private double[] faceDistance;
        /// <summary>
        /// Two vertex indices per face edge, stored at face*6+slot*2; only DrawProbability reads
        /// it.
        /// </summary>
        private int[] edgeIndex;
        /// <summary>
        /// A keeps both the walk rows and the constraint rows, because each per-seed right-hand
        /// side A^T*b is rebuilt from it.
        /// </summary>
        private CCSMatrix ccsA;
        private CCSMatrix ccsATA;
        /// <summary>
        /// solution[k][f] is the walk value of face f for the k-th constraint row.
        /// </summary>
        private double[][] solution;
        /// <summary>
        /// Per-face label: the index of the solution array with the largest value for that face, or
        /// -1 if no value compared greater than double.MinValue.
        /// </summary>
        private int[] segmentation;

        /// <summary>
        /// Native sparse Cholesky routines. CreaterCholeskySolver takes a matrix in
        /// compressed-column arrays and returns an opaque handle, Solve fills x from b with that
        /// handle, and FreeSolver releases it.
        /// </summary>
        [DllImport("taucs.dll")]
        private static unsafe extern void* CreaterCholeskySolver(int n, int nnz, int* rowIndex, int* colIndex, double* value);

        [DllImport("taucs.dll")]
        private static unsafe extern int Solve(void* solver, double* x, double* b);

        [DllImport("taucs.dll")]
        private static unsafe extern double SolveEx(void* solver, double* x, int xIndex, double* b, int bIndex);

        [DllImport("taucs.dll")]
        private static unsafe extern int FreeSolver(void* sp);

        /// <summary>
        /// Display flags read by Display; the constructor turns ShowSegmentation on once labels
        /// exist.
        /// </summary>
        public bool ShowProbability { get; set; }
        public bool ShowFeatureFaces { get; set; }
        public bool ShowSegmentation { get; set; }
        public bool ShowSolution { get; set; }
        /// <summary>
        /// Weight of each seed-face constraint row, and also the value placed in b for the selected
        /// seed. Being large relative to the walk rows, it makes the least-squares solution match
        /// the constraint closely.
        /// </summary>
        private double constraintConstant = 1000.0;

        /// <summary>
        /// The native factorization handle; it is valid only between Factorization and the
        /// FreeSolver call inside MainProcess.
        /// </summary>
        unsafe void* solver = null;

        /// <summary>
        /// All computation happens here, so a segmenter is fully built, or the constructor throws,
        /// before it can be displayed.
        /// </summary>
        public unsafe RandomWalkSegmenter(Mesh mesh) {
            this.mesh = mesh;
            this.options = new Options();
            MainProcess();
        }

        public unsafe RandomWalkSegmenter(Mesh mesh, Options options) {
            this.mesh = mesh;
            this.options = options;
            MainProcess();
        }

        /// <summary>
        /// The steps depend on each other in this order: the seeds must exist before the constraint
        /// rows, the probability array before BuildMatrixA, A before A^T*A and its factorization,
        /// and the solutions before labelling.
        /// </summary>
        private unsafe void MainProcess() {
            // 边的索引
            edgeIndex = FindEdgeIndex();
            // 特征点集
            featureVertices = FindFeatureVertices();
            // 特征点对应的面
            featureFaces = new int[options.NumOfFeatures];
            featureFacesSet = new HashSet<int>();
            for (int i = 0; i < options.NumOfFeatures; i++) {
                // The seed face is whichever face comes first in the vertex's face adjacency list;
                // two seeds sharing that face add one entry to the set, not two.
                int faceIndex = mesh.AdjVF[featureVertices[i]][0];
                featureFaces[i] = faceIndex;
                featureFacesSet.Add(faceIndex);
            }
            // （概率，距离）
            double[][] t = ComputeProbability();
            this.probability = t[0];
            this.faceDistance = t[1];

            // 计算矩阵A，返回CCS格式矩阵C = A^T * A
            SparseMatrix sparseA = BuildMatrixA();
            ccsA = new CCSMatrix(sparseA);
            sparseA = null;
            // The solver factors the normal matrix A^T*A, so each solve gives the least-squares x
            // that minimizes |A*x - b|.
            ccsATA = ccsA.MultiplyATA();
            // 初始化Solver
            solver = Factorization(ccsATA);
            // A null handle means the native factorization failed, and nothing after this point
            // can run.
            if (solver == null)
                throw new Exception();

            #region 求解
            int numOfFaces = mesh.FaceCount;
            double[] b = new double[ccsA.RowSize];
            double[] atb = new double[ccsA.ColumnSize];
            solution = new double[options.NumOfFeatures][];
            for (int i = 0; i < options.NumOfFeatures; i++) {
                // A new result array is allocated for each seed because solution keeps a reference
                // to it; b and atb are reused across iterations, which is why b is cleared first.
                double[] result = new double[numOfFaces];
                for (int j = 0; j < b.Length; j++) {
                    b[j] = 0.0;
                }
                // The last NumOfFeatures rows of A are the constraint rows appended by
                // BuildMatrixA, one per seed face in ascending face order. Putting
                // constraintConstant in row i selects seed i, so atb = A^T * b carries
                // constraintConstant squared in that seed face's column and zero elsewhere.
                int startRowIndex = ccsA.RowSize - options.NumOfFeatures;
                b[startRowIndex + i] = constraintConstant;
                ccsA.PreMultiply(b, atb);
                fixed (double* pResult = result, pAtb = atb)
                    Solve(solver, pResult, pAtb);
                solution[i] = result;
            }
            // The handle is released as soon as all the seeds are solved; the solver is not
            // touched again after this point.
            FreeSolver(solver);
            #endregion

            #region 分割
            segmentation = new int[numOfFaces];
            for (int i = 0; i < numOfFaces; i++) {
                int maxIndex = -1;
                double maxValue = double.MinValue;
                // Ties go to the lowest index because the test is a strict greater-than; with
                // values 0.3, 0.7, 0.7 the face gets label 1.
                for (int j = 0; j < options.NumOfFeatures; j++) {
                    double v = solution[j][i];
                    if (v > maxValue) {
                        maxValue = v;
                        maxIndex = j;
                    }
                }
                segmentation[i] = maxIndex;
            }
            // Boundary statistics are gathered after labelling, since they compare each face's
            // label with its neighbours' labels.
            MergeSegment();
            #endregion

            // Turning this flag on here makes Display draw the result immediately.
            ShowSegmentation = true;
        }

        /// <summary>
        /// Spreads NumOfFeatures seeds across the mesh. The returned vertices also get their
        /// mesh.Flag entries set to 1 as a side effect.
        /// </summary>
        private int[] FindFeatureVertices() {
            // The two passes go from vertex 0 to its farthest vertex and then to the vertex
            // farthest from that one, which gives an end of a long path as the first seed. These
            // two passes always use Euclidean edge lengths, even when UseAngularDistance is set.
            int r = FindFarthestVertexFrom(0);
            r = FindFarthestVertexFrom(r);
            Program.OutputText(r.ToString(), true);
            int numOfVertices = mesh.VertexCount;
            double[] fv = new double[numOfVertices];
            for (int i = 0; i < numOfVertices; i++) {
                fv[i] = double.MaxValue;
            }
            List<int> selected = new List<int>();
            // Farthest-point sampling: fv holds each vertex's distance to the nearest seed chosen
            // so far, and the next seed is the vertex where fv is largest. If every fv is 0,
            // maxIndex stays -1.
            for (int i = 0; i < options.NumOfFeatures; i++) {
                selected.Add(r);
                double[] v = null;
                if (options.UseAngularDistance) {
                    v = FindDistanceFrom_angular(r);
                }
                else {
                    v = FindDistanceFrom(r);
                }
                // Taking the minimum keeps fv equal to the distance from each vertex to its
                // closest chosen seed; for example, with distances 5 and 3 from two seeds, fv is
                // 3.
                for (int j = 0; j < numOfVertices; j++) {
                    if (v[j] < fv[j])
                        fv[j] = v[j];
                }
                double max = 0.0;
                int maxIndex = -1;
                for (int j = 0; j < numOfVertices; j++) {
                    if (fv[j] > max) {
                        max = fv[j];
                        maxIndex = j;
                    }
                }
                // The pick made on the last iteration is computed and logged but is not added to
                // the list.
                r = maxIndex;
                Program.OutputText(max.ToString(), true);
            }
            for (int i = 0; i < selected.Count; i++)
                mesh.Flag[selected[i]] = 1;
            return selected.ToArray();
        }

        /// <summary>
        /// Dijkstra over the vertex graph with Euclidean edge lengths. It returns the shortest path
        /// length along edges from sourceIndex to each vertex, and double.MaxValue for vertices it
        /// cannot reach.
        /// </summary>
        private double[] FindDistanceFrom(int sourceIndex) {
            int numOfVertices = mesh.VertexCount;
            VertexRecord[] verRecs = new VertexRecord[numOfVertices];
            PriorityQueue q = new PriorityQueue(numOfVertices);
            for (int i = 0; i < numOfVertices; i++) {
                verRecs[i] = new VertexRecord(i);
            }
            verRecs[sourceIndex].Distance = 0.0;
            // Every vertex is queued at the start, with the source at 0 and the rest at MaxValue,
            // so relaxations go through Update rather than Insert.
            for (int i = 0; i < numOfVertices; i++) {
                q.Insert(verRecs[i]);
            }
            while (!q.IsEmpty()) {
                VertexRecord r = q.DeleteMin() as VertexRecord;
                Vector3d u = new Vector3d(mesh.VertexPos, r.Index * 3);
                foreach (int v in mesh.AdjVV[r.Index]) {
                    Vector3d p = new Vector3d(mesh.VertexPos, v * 3);
                    double d = r.Distance + (u - p).Length();
                    if (d < verRecs[v].Distance) {
                        verRecs[v].Distance = d;
                        q.Update(verRecs[v]);
                    }
                }
            }
            {
                double[] distance = new double[numOfVertices];
                for (int i = 0; i < numOfVertices; i++) {
                    distance[i] = verRecs[i].Distance;
                }
                return distance;
            }
        }

        /// <summary>
        /// The same Dijkstra as FindDistanceFrom, but each step costs the length of the difference
        /// between the two vertex normals, so the path length measures accumulated normal change
        /// rather than distance.
        /// </summary>
        private double[] FindDistanceFrom_angular(int sourceIndex)
        {
            int numOfVertices = mesh.VertexCount;
            VertexRecord[] verRecs = new VertexRecord[numOfVertices];
            PriorityQueue q = new PriorityQueue(numOfVertices);
            for (int i = 0; i < numOfVertices; i++)
            {
                verRecs[i] = new VertexRecord(i);
            }
            verRecs[sourceIndex].Distance = 0.0;
            for (int i = 0; i < numOfVertices; i++)
            {
                q.Insert(verRecs[i]);
            }
            while (!q.IsEmpty())
            {
                VertexRecord r = q.DeleteMin() as VertexRecord;
                Vector3d u = new Vector3d(mesh.VertexNormal, r.Index * 3);
                foreach (int v in mesh.AdjVV[r.Index])
                {
                    Vector3d p = new Vector3d(mesh.VertexNormal, v * 3);
                    double d = r.Distance + (u - p).Length();
                    if (d < verRecs[v].Distance)
                    {
                        verRecs[v].Distance = d;
                        q.Update(verRecs[v]);
                    }
                }
            }
            {
                double[] distance = new double[numOfVertices];
                for (int i = 0; i < numOfVertices; i++)
                {
                    distance[i] = verRecs[i].Distance;
                }
                return distance;
            }
        }

        /// <summary>
        /// Returns the vertex with the largest shortest-path distance from sourceIndex. The strict
        /// test keeps the first vertex on ties, and it returns -1 only if no distance is above
        /// zero.
        /// </summary>
        private int FindFarthestVertexFrom(int sourceIndex) {
            double[] distance = FindDistanceFrom(sourceIndex);
            double maxDistance = 0.0;
            int maxIndex = -1;
            for (int i = 0; i < distance.Length; i++) {
                if (distance[i] > maxDistance) {
                    maxDistance = distance[i];
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Records the two vertices shared between each face and each of its AdjFF neighbours, at
        /// face*6+slot*2, so that DrawProbability can draw the edge that matches each probability
        /// slot.
        /// </summary>
        private int[] FindEdgeIndex() {
            int numOfFaces = mesh.FaceCount;
            int[] edgeIndex = new int[numOfFaces * 6];
            for (int i = 0; i < numOfFaces; i++) {
                HashSet<int> t1 = new HashSet<int>();
                for (int j = 0; j < 3; j++) {
                    t1.Add(mesh.FaceIndex[i * 3 + j]);
                }
                for (int j = 0; j < 3; j++) {
                    int adjFaceIndex = mesh.AdjFF[i][j];
                    HashSet<int> t2 = new HashSet<int>();
                    for (int k = 0; k < 3; k++) {
                        t2.Add(mesh.FaceIndex[adjFaceIndex * 3 + k]);
                    }
                    t2.IntersectWith(t1);
                    // r[1] assumes the face and its neighbour share exactly two vertices; the
                    // order of the pair follows the HashSet and is not tied to the face's winding.
                    int[] r = t2.ToArray();
                    edgeIndex[i * 6 + j * 2] = r[0];
                    edgeIndex[i * 6 + j * 2 + 1] = r[1];
                }
            }
            return edgeIndex;
        }

        /// <summary>
        /// Produces one weight per face edge, where the edge weight is the shared edge length times
        /// exp(-normalized bend). It also returns that normalized bend term. Both arrays use the
        /// face*3+slot layout of AdjFF.
        /// </summary>
        private double[][] ComputeProbability() {
            int numOfFaces = mesh.FaceCount;
            double[] angle = new double[numOfFaces * 3];
            double[] probability = new double[numOfFaces * 3];
            double[] centerDistance = new double[numOfFaces * 3];
            for (int i = 0; i < numOfFaces; i++) {
                int f = i * 3;
                Vector3d n = new Vector3d(mesh.FaceNormal, f);
                int v0 = mesh.FaceIndex[f + 0];
                int v1 = mesh.FaceIndex[f + 1];
                int v2 = mesh.FaceIndex[f + 2];
                Vector3d p0 = new Vector3d(mesh.VertexPos, v0 * 3);
                Vector3d p1 = new Vector3d(mesh.VertexPos, v1 * 3);
                Vector3d p2 = new Vector3d(mesh.VertexPos, v2 * 3);
                HashSet<int> t0 = new HashSet<int>();
                t0.Add(v0); t0.Add(v1); t0.Add(v2);
                for (int j = 0; j < 3; j++) {
                    int af = mesh.AdjFF[i][j];
                    int v = -1;
                    HashSet<int> t1 = new HashSet<int>();
                    for (int k = 0; k < 3; k++) {
                        int temp = mesh.FaceIndex[af * 3 + k];
                        t1.Add(temp);
                        // v ends as the neighbour's vertex that is not on face i, the apex
                        // opposite the shared edge.
                        if (!t0.Contains(temp))
                            v = temp;
                    }
                    if (v == -1)
                        throw new Exception();
                    Vector3d p3 = new Vector3d(mesh.VertexPos, v * 3);
                    Vector3d n2 = new Vector3d(mesh.FaceNormal, af * 3);
                    // This is the signed volume of the tetrahedron formed by face i and the
                    // opposite apex. A negative sign gives the bend a full factor of 1.0, and any
                    // other sign gives 0.2, so bends of that other sign cost less.
                    double vectorProduct = (p0 - p3).Dot((p1 - p3).Cross(p2 - p3));
                    double convex = vectorProduct < 0 ? 1.0 : 0.2;
                    // With unit normals, length*length/2 equals 1 minus the cosine of the angle
                    // between the faces. For faces at 90 degrees that is 1, times the factor 1.0
                    // or 0.2.
                    double length = (n - n2).Length();
                    angle[i * 3 + j] = length * length * convex / 2.0;
                    t1.IntersectWith(t0);
                    int[] e = t1.ToArray();
                    Vector3d c1 = new Vector3d(mesh.VertexPos, e[0] * 3);
                    Vector3d c2 = new Vector3d(mesh.VertexPos, e[1] * 3);
                    // Despite the array's name, this holds the length of the edge that face i
                    // shares with neighbour j.
                    centerDistance[i * 3 + j] = (c1 - c2).Length();
                }
            }
            double ave = 0.0;
            for (int i = 0; i < numOfFaces * 3; i++) {
                ave += angle[i];
            }
            // The sum is divided by the face count rather than by the 3*faces entries, so after
            // this step the per-edge terms average 1/3.
            ave /= numOfFaces;
            // 除以平均角度
            for (int i = 0; i < numOfFaces * 3; i++) {
                angle[i] /= ave;
            }
            for (int i = 0; i < numOfFaces * 3; i++) {
                // For example, an edge of length 2 with normalized bend 0 gets 2, and with bend 1
                // it gets 2*e^-1, about 0.74. Long, flat edges get the largest weights.
                probability[i] = centerDistance[i] * Math.Exp(-angle[i]);
            }
            // 平均化
            ave = 0.0;
            for (int i = 0; i < numOfFaces * 3; i++) {
                ave += probability[i];
            }
            // As with angle, dividing by the face count scales the weights by a single factor.
            // Their ratios, which is all BuildMatrixA uses, stay the same.
            ave /= numOfFaces;
            for (int i = 0; i < numOfFaces * 3; i++) {
                probability[i] /= ave;
            }
            return new double[][] { probability, angle };
        }

        /// <summary>
        /// Row i states that face i equals the weighted average of its three neighbours. With
        /// weights 2, 1 and 1, the row holds 0.5, 0.25 and 0.25 for the neighbours and -1 on the
        /// diagonal, so the row sums to zero. The rows appended after these fix the seed faces.
        /// </summary>
        private SparseMatrix BuildMatrixA() {
            int numOfFaces = mesh.FaceCount;
            SparseMatrix m = new SparseMatrix(numOfFaces, numOfFaces);
            for (int i = 0; i < numOfFaces; i++) {
                double sum = 0.0;
                for (int j = 0; j < 3; j++) {
                    sum += probability[i * 3 + j];
                }
                for (int j = 0; j < 3; j++) {
                    int adjFaceIndex = mesh.AdjFF[i][j];
                    double val = probability[i * 3 + j];
                    m.AddElement(i, adjFaceIndex, val / sum);
                }
                m.AddElement(i, i, -1.0);
            }
            // Scanning faces in ascending order makes the k-th constraint row belong to the k-th
            // smallest seed face, so solution index k and segmentation label k follow that face
            // order, not the order in featureVertices.
            for (int i = 0; i < numOfFaces; i++) {
                if (featureFacesSet.Contains(i)) {
                    m.AddRow();
                    m.AddElement(m.RowSize - 1, i, constraintConstant);
                }
            }
            m.SortElement();
            return m;
        }

        /// <summary>
        /// The three fixed statements pin the managed CCS arrays only for the native call, and
        /// C.ColumnSize is passed as the order of the square matrix.
        /// </summary>
        private unsafe void* Factorization(CCSMatrix C) {
            fixed (int* rowIndex = C.RowIndex) {
            fixed (int* colIndex = C.ColIndex) {
            fixed (double* value = C.Values) {
                return CreaterCholeskySolver(C.ColumnSize, C.NumNonZero, rowIndex, colIndex, value);
            } } }
        }

        private void ComputeBoundaryLength() {
        }

        /// <summary>
        /// Lists the face pairs on segment borders and sums, per pair, the shared edge length times
        /// the stored bend term into one matrix and the bare edge length into the other.
        /// </summary>
        private SparseMatrix[] ComputeMergeCostMatrix() {
            int numOfFaces = mesh.FaceCount;
            Dictionary<int, int> boundary = new Dictionary<int, int>();
            for (int i = 0; i < numOfFaces; i++) {
                for (int j = 0; j < 3; j++) {
                    int adjFaceIndex = mesh.AdjFF[i][j];
                    if (segmentation[i] != segmentation[adjFaceIndex]) {
                        boundary.Add(i, adjFaceIndex);
                    }
                }
            }
            int numOfSegments = options.NumOfFeatures;
            SparseMatrix m1 = new SparseMatrix(numOfSegments, numOfSegments);
            SparseMatrix m2 = new SparseMatrix(numOfSegments, numOfSegments);
            foreach (KeyValuePair<int, int> kvp in boundary) {
                int f0 = kvp.Key;
                int f1 = kvp.Value;
                int of0 = f0 * 3;
                int of1 = f1 * 3;
                HashSet<int> set0 = new HashSet<int>();
                HashSet<int> set1 = new HashSet<int>();
                set0.Add(mesh.FaceIndex[of0]);
                set0.Add(mesh.FaceIndex[of0 + 1]);
                set0.Add(mesh.FaceIndex[of0 + 2]);
                set1.Add(mesh.FaceIndex[of1]);
                set1.Add(mesh.FaceIndex[of1 + 1]);
                set1.Add(mesh.FaceIndex[of1 + 2]);
                int[] vertices = set0.Intersect(set1).ToArray();
                if (vertices.Length < 2)
                    throw new Exception();
                Vector3d v0 = new Vector3d(mesh.VertexPos, vertices[0] * 3);
                Vector3d v1 = new Vector3d(mesh.VertexPos, vertices[1] * 3);
                double length = (v0 - v1).Length();
                double curvature = 0.0;
                for (int j = 0; j < 3; j++) {
                    int adjFaceIndex = mesh.AdjFF[f0][j];
                    if (adjFaceIndex == f1) {
                        curvature = faceDistance[f0 * 3 + j];
                    }
                }
                double pathCost = length * curvature;
                m1.AddValueTo(f0, f1, pathCost);
                m2.AddValueTo(f0, f1, length);
            }
            m1.SortElement();
            m2.SortElement();
            return new SparseMatrix[] { m1, m2 };
        }

        /// <summary>
        /// Groups faces by label and, for each ordered pair of touching segments, sums the bend
        /// terms and shared edge lengths along their border. Each border edge is met from both of
        /// its faces, so both directions are recorded.
        /// </summary>
        private void MergeSegment() {
            int numOfSegments = options.NumOfFeatures;
            Segment[] segments = new Segment[numOfSegments];
            for (int i = 0; i < numOfSegments; i++) {
                segments[i] = new Segment(i);
            }
            int numOfFaces = mesh.FaceCount;
            HashSet<Pair<int, int>> adjacent = new HashSet<Pair<int, int>>();
            for (int i = 0; i < numOfFaces; i++) {
                int s1 = segmentation[i];
                segments[s1].FaceSet.Add(i);
                for (int j = 0; j < 3; j++) {
                    int f2 = mesh.AdjFF[i][j];
                    int s2 = segmentation[f2];
                    if (s1 != s2) {
                        adjacent.Add(new Pair<int, int>(i, f2));
                    }
                }
            }
            foreach (Pair<int, int> p in adjacent) {
                int f0 = p.Item1;
                int f1 = p.Item2;
                int of0 = f0 * 3;
                int of1 = f1 * 3;
                int s1 = segmentation[f0];
                int s2 = segmentation[f1];
                HashSet<int> set0 = new HashSet<int>();
                HashSet<int> set1 = new HashSet<int>();
                set0.Add(mesh.FaceIndex[of0]);
                set0.Add(mesh.FaceIndex[of0 + 1]);
                set0.Add(mesh.FaceIndex[of0 + 2]);
                set1.Add(mesh.FaceIndex[of1]);
                set1.Add(mesh.FaceIndex[of1 + 1]);
                set1.Add(mesh.FaceIndex[of1 + 2]);
                int[] vertices = set0.Intersect(set1).ToArray();
                if (vertices.Length < 2)
                    throw new Exception();
                Vector3d v0 = new Vector3d(mesh.VertexPos, vertices[0] * 3);
                Vector3d v1 = new Vector3d(mesh.VertexPos, vertices[1] * 3);
                double length = (v0 - v1).Length();
                double curvature = 0.0;
                for (int j = 0; j < 3; j++) {
                    int adjFaceIndex = mesh.AdjFF[f0][j];
                    if (adjFaceIndex == f1) {
                        curvature = faceDistance[f0 * 3 + j];
                    }
                }
                // The entry is created the first time a border between segments s1 and s2 is met,
                // and the following pairs add to it.
                if (!segments[s1].AdjacentInfo.ContainsKey(s2)) {
                    segments[s1].AdjacentInfo.Add(s2, new SegmentAdjacentInfo());
                }
                SegmentAdjacentInfo t1 = segments[s1].AdjacentInfo[s2];
                t1.Difference += curvature;
                t1.Length += length;
            }
        }

        /// <summary>
        /// Each enabled layer is drawn in turn, in this order, onto the same frame.
        /// </summary>
        public void Display() {
            if (ShowSegmentation) {
                DrawSegmentation();
            }
            if (ShowFeatureFaces) {
                DrawFeatureFaces();
            }
            if (ShowProbability) {
                DrawProbability();
            }
            if (ShowSolution) {
                DrawSolution();
            }
        }

        public void SetData() {
        }

        /// <summary>
        /// Draws every face edge as a thick line whose red channel is its weight. Weights above 1
        /// saturate to full red, and each shared edge is drawn twice, once from each of its faces.
        /// </summary>
        private unsafe void DrawProbability() {
            if (probability == null) return;
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
            Gl.glDisable(Gl.GL_CULL_FACE);
            Mesh m = mesh;
            Gl.glLineWidth(3f);
            Gl.glBegin(Gl.GL_LINES);
            int numOfFaces = m.FaceCount;
            fixed (double* vp = m.VertexPos) {
                for (int i = 0, f = 0, e = 0; i < numOfFaces; i++) {
                    for (int j = 0; j < 3; j++) {
                        double p = probability[f];
                        int v0 = edgeIndex[e], v1 = edgeIndex[e + 1];
                        Gl.glColor3d(p, 0.0, 0.0);
                        Gl.glVertex3dv(new IntPtr(vp + v0 * 3));
                        Gl.glVertex3dv(new IntPtr(vp + v1 * 3));
                        // f steps through the weight slots and e through the vertex pairs, so e
                        // always stays at 2*f and each line matches its weight.
                        f++; e += 2;
                    }
                }
            }
            Gl.glEnd();
            // Face culling is turned back on here because it was disabled for the line pass above.
            Gl.glEnable(Gl.GL_CULL_FACE);
        }

        /// <summary>
        /// Fills the seed faces in flat red, using their stored face normals.
        /// </summary>
        private unsafe void DrawFeatureFaces() {
            if (featureFaces == null) return;
            Gl.glShadeModel(Gl.GL_FLAT);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_NORMALIZE);
            Mesh m = mesh;
            Gl.glColor3d(1.0, 0.0, 0.0);
            fixed (double* vp = m.VertexPos, np = m.FaceNormal) {
            fixed (int* fp = m.FaceIndex) {
                Gl.glBegin(Gl.GL_TRIANGLES);
                foreach (int i in featureFaces) {
                    int o = i * 3;
                    Gl.glNormal3dv(new IntPtr(np + o));
                    Gl.glVertex3dv(new IntPtr(vp + fp[o + 0] * 3));
                    Gl.glVertex3dv(new IntPtr(vp + fp[o + 1] * 3));
                    Gl.glVertex3dv(new IntPtr(vp + fp[o + 2] * 3));
                }
                Gl.glEnd();
            } }
            Gl.glDisable(Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Flat-shades every face in its segment's colour; labels are taken modulo 12, so labels 1
        /// and 13 get the same colour.
        /// </summary>
        private unsafe void DrawSegmentation() {
            if (featureFaces == null) return;
            if (segmentation == null) return;
            Gl.glShadeModel(Gl.GL_FLAT);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_NORMALIZE);
            Mesh m = mesh;
            fixed (double* vp = m.VertexPos, np = m.FaceNormal) {
            fixed (int* fp = m.FaceIndex) {
                Gl.glBegin(Gl.GL_TRIANGLES);
                for (int i = 0, o = 0; i < m.FaceCount; i++) {
                    // A label of -1 gives -1 % 12 = -1 in C#, which matches no case, so that face
                    // keeps the previously set colour.
                    switch (segmentation[i] % 12) {
                    case 0: Gl.glColor3f(1f, 0f, 1f); break;
                    case 1: Gl.glColor3f(1f, 0f, 0f); break;
                    case 2: Gl.glColor3f(0f, 1f, 0f); break;
                    case 3: Gl.glColor3f(0f, 0f, 1f); break;
                    case 4: Gl.glColor3f(1f, 1f, 0f); break;
                    case 5: Gl.glColor3f(0f, 1f, 1f); break;
                    case 6: Gl.glColor3f(0.5f, 0f, 0f); break;
                    case 7: Gl.glColor3f(0f, 0.5f, 0f); break;
                    case 8: Gl.glColor3f(0f, 0f, 0.5f); break;
                    case 9: Gl.glColor3f(0.5f, 0.5f, 0f); break;
                    case 10: Gl.glColor3f(0f, 0.5f, 0.5f); break;
                    case 11: Gl.glColor3f(0.5f, 0f, 0.5f); break;
                    }
                    Gl.glNormal3dv(new IntPtr(np + o));
                    Gl.glVertex3dv(new IntPtr(vp + fp[o + 0] * 3));
                    Gl.glVertex3dv(new IntPtr(vp + fp[o + 1] * 3));
                    Gl.glVertex3dv(new IntPtr(vp + fp[o + 2] * 3));
                    o += 3;
                }
                Gl.glEnd();
            } }
            Gl.glDisable(Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Shows only the first seed's solution, coloured per face through SetColor while using
        /// smooth vertex normals for lighting.
        /// </summary>
        private unsafe void DrawSolution() {
            if (solution == null) return;
            Mesh m = mesh;
            Gl.glShadeModel(Gl.GL_SMOOTH);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_NORMALIZE);
            fixed (double* vp = m.VertexPos, np = m.VertexNormal) {
                Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
                Gl.glEnableClientState(Gl.GL_NORMAL_ARRAY);
                Gl.glVertexPointer(3, Gl.GL_DOUBLE, 0, new IntPtr(vp));
                Gl.glNormalPointer(Gl.GL_DOUBLE, 0, new IntPtr(np));
                Gl.glBegin(Gl.GL_TRIANGLES);
                for (int i = 0; i < m.FaceCount; i++) {
                    int v0 = mesh.FaceIndex[i * 3 + 0];
                    int v1 = mesh.FaceIndex[i * 3 + 1];
                    int v2 = mesh.FaceIndex[i * 3 + 2];
                    SetColor(solution[0][i]);
                    Gl.glNormal3dv(new IntPtr(np + v0 * 3));
                    Gl.glVertex3dv(new IntPtr(vp + v0 * 3));
                    Gl.glNormal3dv(new IntPtr(np + v1 * 3));
                    Gl.glVertex3dv(new IntPtr(vp + v1 * 3));
                    Gl.glNormal3dv(new IntPtr(np + v2 * 3));
                    Gl.glVertex3dv(new IntPtr(vp + v2 * 3));
                }
                Gl.glEnd();
                Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            }
            Gl.glDisable(Gl.GL_LIGHTING);
        }

        /// <summary>
        /// Maps v from 0 to 1 onto a colour ramp: blue, cyan, green, yellow, red. For example,
        /// v=0.6 falls in the third band, giving r=0.4, g=1, b=0.
        /// </summary>
        private void SetColor(double v) {
            double r = 1;
            double g = 1;
            double b = 1;
            if (v < 0.25) {
                r = 0;
                g = 4 * v;
            } else if (v < 0.5) {
                r = 0;
                b = 1 + 4 * (0.25 - v);
            } else if (v < 0.75) {
                r = 4 * (v - 0.5);
                b = 0;
            } else {
                g = 1 + 4 * (0.75 - v);
                b = 0;
            }
            Gl.glColor3d(r, g, b);
        }
    }
    #endregion

    #region class RandomWalkSegmenterConverter : ExpandableObjectConverter
    /// <summary>
    /// Lets a property grid show the segmenter as an expandable node; converting to its own type
    /// returns the same instance, and converting to string uses ToString.
    /// </summary>
    public class RandomWalkSegmenterConverter : ExpandableObjectConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(RandomWalkSegmenter)) {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(RandomWalkSegmenter) && value is RandomWalkSegmenter) {
                return value;
            }
            if (destinationType == typeof(string) && value is RandomWalkSegmenter) {
                return value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion
}
