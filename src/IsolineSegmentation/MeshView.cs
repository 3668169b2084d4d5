/*
 * Renders a mesh with OpenGL and turns mouse input into view changes. Each paint fits an
 * orthographic box to the mesh's bounds, the zoom and the record's transformation. It saves the
 * resulting matrices and viewport, then draws the faces, the optional wireframe and points, and
 * finally the algorithm objects. Drags change the record's transformation and the wheel changes
 * the zoom, each followed by a repaint. Picking reuses the matrices saved by the last paint, so it
 * matches what was last on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyGeometry;
using Tao.OpenGl;
using Tao.Platform.Windows;

namespace IsolineSegmentation
{
    /// <summary>
    /// The OpenGL view of a MeshRecord: it draws the mesh, then each of the record's algorithm
    /// objects. In Viewing mode a drag turns the mesh and the wheel zooms; in Picking mode a click
    /// toggles the flag of the nearest vertex.
    /// </summary>
    public class MeshView : SimpleOpenGlControl
    {
        /// <summary>
        /// Rotation and zoom act only in Viewing and picking only in Picking; the caller switches
        /// modes through CurrentMode.
        /// </summary>
        public enum EnumOperationMode
        {
            Viewing, Picking
        }

        private MeshRecord meshRecord;
        /// <summary>
        /// Each of these display switches repaints when set, through its property.
        /// </summary>
        private bool showVertices, showHiddenLine, smoothShading, antialiasing;
        /// <summary>
        /// Divides the half-extents of the orthographic box, so a zoom of 2 shows the mesh twice as
        /// large. Only the wheel changes it.
        /// </summary>
        private double zoom = 1.0;
        /// <summary>
        /// Where the previous drag step ended. It is set on press and after each rotation step, so
        /// each move turns by the distance since the last one.
        /// </summary>
        private Point lastMouse;
        // The transformation of the last frame, which picking projects the vertices with.
        private double[] modelView = new double[16];
        private double[] projection = new double[16];
        private int[] viewport = new int[4];

        public MeshView()
        {
            this.Paint += this.MeshView_Paint;
        }

        public MeshRecord MeshRecord
        {
            get { return meshRecord; }
            set { meshRecord = value; this.Invalidate(); }
        }
        /// <summary>
        /// Changing the mode alters no drawing, so unlike the other properties it does not repaint.
        /// </summary>
        public EnumOperationMode CurrentMode { get; set; }
        public bool ShowVertices
        {
            get { return showVertices; }
            set { showVertices = value; this.Invalidate(); }
        }
        public bool ShowHiddenLine
        {
            get { return showHiddenLine; }
            set { showHiddenLine = value; this.Invalidate(); }
        }
        public bool SmoothShading
        {
            get { return smoothShading; }
            set { smoothShading = value; this.Invalidate(); }
        }
        public bool Antialiasing
        {
            get { return antialiasing; }
            set { antialiasing = value; this.Invalidate(); }
        }

        private void MeshView_Paint(object sender, PaintEventArgs e)
        {
            Color back = this.BackColor;
            // The viewport is set again each frame because the control may have been resized.
            Gl.glViewport(0, 0, this.ClientSize.Width, this.ClientSize.Height);
            Gl.glClearColor(back.R / 255f, back.G / 255f, back.B / 255f, 1);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            // The background is cleared even without a mesh, so an empty record shows a blank
            // view.
            if (meshRecord == null || meshRecord.Mesh == null)
                return;
            Mesh m = meshRecord.Mesh;

            // An orthographic projection fitted to the bounding sphere, centred on the box.
            Vector3d min = new Vector3d(double.MaxValue, double.MaxValue, double.MaxValue);
            // Starting min at +MaxValue and max at -MaxValue lets the first vertex replace both.
            Vector3d max = min * -1;
            for (int i = 0; i < m.VertexCount * 3; i += 3)
            {
                min = new Vector3d(Math.Min(min.x, m.VertexPos[i]), Math.Min(min.y, m.VertexPos[i + 1]), Math.Min(min.z, m.VertexPos[i + 2]));
                max = new Vector3d(Math.Max(max.x, m.VertexPos[i]), Math.Max(max.y, m.VertexPos[i + 1]), Math.Max(max.z, m.VertexPos[i + 2]));
            }
            Vector3d center = (min + max) * 0.5;
            // The floor keeps a mesh that is a single point from giving a zero-sized box. For a 2
            // by 2 by 1 box the diagonal is 3, so r is 1.5.
            double r = Math.Max((max - min).Length() * 0.5, 1e-6);
            // The aspect ratio keeps pixels square, and clamping the height to 1 avoids dividing
            // by zero. For example, 800 by 400 gives an aspect of 2, so with r = 1.5 and zoom 1 x
            // spans ±3.
            double aspect = (double)this.ClientSize.Width / Math.Max(this.ClientSize.Height, 1);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            // After centring, every vertex lies within r of the origin, so the depth range of ±2r
            // holds the mesh at any rotation.
            Gl.glOrtho(-r * aspect / zoom, r * aspect / zoom, -r / zoom, r / zoom, -2 * r, 2 * r);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();
            // The light is set before any model transform, so it stays fixed to the eye. With w =
            // 0 it is directional, shining along the view.
            Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION, new float[] { 0, 0, 1, 0 });
            // OpenGL applies the translation first, so the mesh turns about its box centre.
            Gl.glMultMatrixd(meshRecord.CurrentTransformation.Elements);
            Gl.glTranslated(-center.x, -center.y, -center.z);
            // These are kept for Pick, which must project vertices exactly as this frame drew
            // them.
            Gl.glGetDoublev(Gl.GL_MODELVIEW_MATRIX, modelView);
            Gl.glGetDoublev(Gl.GL_PROJECTION_MATRIX, projection);
            Gl.glGetIntegerv(Gl.GL_VIEWPORT, viewport);

            // The algorithm objects change this state, so it is set again each frame.
            Gl.glDisableClientState(Gl.GL_NORMAL_ARRAY);
            Gl.glDisableClientState(Gl.GL_COLOR_ARRAY);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_LIGHT0);
            Gl.glEnable(Gl.GL_NORMALIZE);
            // Culling is off, so back faces are visible and two-sided lighting lights them too.
            Gl.glLightModeli(Gl.GL_LIGHT_MODEL_TWO_SIDE, 1);
            Gl.glEnable(Gl.GL_COLOR_MATERIAL);
            Gl.glColorMaterial(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT_AND_DIFFUSE);
            Gl.glShadeModel(smoothShading ? Gl.GL_SMOOTH : Gl.GL_FLAT);
            if (antialiasing)
            {
                Gl.glEnable(Gl.GL_LINE_SMOOTH);
                Gl.glEnable(Gl.GL_POINT_SMOOTH);
                Gl.glEnable(Gl.GL_BLEND);
                Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            }
            else
            {
                Gl.glDisable(Gl.GL_LINE_SMOOTH);
                Gl.glDisable(Gl.GL_POINT_SMOOTH);
                Gl.glDisable(Gl.GL_BLEND);
            }

            // The faces lie a little behind what is drawn over them.
            Gl.glEnable(Gl.GL_POLYGON_OFFSET_FILL);
            Gl.glPolygonOffset(1, 1);
            Gl.glColor3f(0.8f, 0.8f, 0.8f);
            this.DrawFaces(m, true);
            // The offset is switched off before the wireframe, so lines and points sit at their
            // true depth in front of the faces.
            Gl.glDisable(Gl.GL_POLYGON_OFFSET_FILL);
            // With lighting off, the lines and points below show their glColor unshaded.
            Gl.glDisable(Gl.GL_LIGHTING);

            if (showHiddenLine)
            {
                // The wireframe reuses the face loop in line mode. The depth test against the
                // faces already drawn hides the edges behind them.
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
                Gl.glLineWidth(1);
                Gl.glColor3f(0.1f, 0.1f, 0.1f);
                this.DrawFaces(m, false);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
            }
            if (showVertices)
                this.DrawVertices(m, false, 3, 0, 0, 0.6f);
            this.DrawVertices(m, true, 8, 1, 0.5f, 0);

            // These are drawn last, with the matrices and state left by this frame.
            foreach (var o in meshRecord.AlgorithmObjects)
                o.Display();
        }

        /// <summary>
        /// Draws every triangle, with normals when lit: per vertex under smooth shading, per face
        /// otherwise.
        /// </summary>
        private void DrawFaces(Mesh m, bool lit)
        {
            Gl.glBegin(Gl.GL_TRIANGLES);
            for (int f = 0; f < m.FaceCount; f++)
            {
                // Flat shading sends one normal per face, before its corners.
                if (lit && !smoothShading)
                    Gl.glNormal3d(m.FaceNormal[f * 3], m.FaceNormal[f * 3 + 1], m.FaceNormal[f * 3 + 2]);
                for (int j = 0; j < 3; j++)
                {
                    // FaceIndex holds vertex numbers, so they are multiplied by 3 to give offsets
                    // into the flat arrays.
                    int v = m.FaceIndex[f * 3 + j] * 3;
                    if (lit && smoothShading)
                        Gl.glNormal3d(m.VertexNormal[v], m.VertexNormal[v + 1], m.VertexNormal[v + 2]);
                    Gl.glVertex3d(m.VertexPos[v], m.VertexPos[v + 1], m.VertexPos[v + 2]);
                }
            }
            Gl.glEnd();
        }

        private void DrawVertices(Mesh m, bool flaggedOnly, float size, float red, float green, float blue)
        {
            Gl.glPointSize(size);
            Gl.glColor3f(red, green, blue);
            Gl.glBegin(Gl.GL_POINTS);
            for (int i = 0; i < m.VertexCount; i++)
                if (!flaggedOnly || m.Flag[i] != 0)
                    Gl.glVertex3d(m.VertexPos[i * 3], m.VertexPos[i * 3 + 1], m.VertexPos[i * 3 + 2]);
            Gl.glEnd();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The control takes focus on a click, since wheel messages go to the focused control.
            this.Focus();
            lastMouse = e.Location;
            if (CurrentMode == EnumOperationMode.Picking && e.Button == MouseButtons.Left && meshRecord != null)
                this.Pick(e.X, this.ClientSize.Height - 1 - e.Y);
        }

        /// <summary>
        /// A drag turns the mesh about the screen axis across the drag, half a turn for the
        /// view's smaller side.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (CurrentMode != EnumOperationMode.Viewing || e.Button != MouseButtons.Left || meshRecord == null)
                return;
            double dx = e.X - lastMouse.X, dy = e.Y - lastMouse.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length == 0)
                return;
            // The axis is perpendicular to the drag in the screen plane. A rightward drag gives
            // the axis (0, 1, 0), turning about the vertical; a downward drag gives (1, 0, 0).
            Vector3d axis = new Vector3d(dy / length, dx / length, 0);
            // In a 300 by 200 view, a 100-pixel drag turns 100 / 200 · π = π/2.
            double angle = length / Math.Max(Math.Min(this.ClientSize.Width, this.ClientSize.Height), 1) * Math.PI;
            // Multiplying on the left applies the new turn in eye space, after all earlier ones.
            meshRecord.CurrentTransformation = Matrix4d.RotationMatrix(axis, angle) * meshRecord.CurrentTransformation;
            lastMouse = e.Location;
            this.Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (CurrentMode != EnumOperationMode.Viewing)
                return;
            // Only the sign of Delta counts: each wheel event multiplies or divides the zoom by
            // 1.1.
            zoom *= e.Delta > 0 ? 1.1 : 1 / 1.1;
            this.Invalidate();
        }

        /// <summary>
        /// Toggles the flag of the vertex whose projection lies nearest to (x, y), in window
        /// coordinates with y upward, and writes its index.
        /// </summary>
        private void Pick(int x, int y)
        {
            Mesh m = meshRecord.Mesh;
            int nearest = -1;
            double nearestDistance = double.MaxValue, nearestDepth = double.MaxValue;
            for (int i = 0; i < m.VertexCount; i++)
            {
                double wx, wy, wz;
                // The projection gives window coordinates with y upward and a depth wz, where
                // smaller is nearer.
                Glu.gluProject(m.VertexPos[i * 3], m.VertexPos[i * 3 + 1], m.VertexPos[i * 3 + 2], modelView, projection, viewport, out wx, out wy, out wz);
                double d = (wx - x) * (wx - x) + (wy - y) * (wy - y);
                // Of vertices that project to the same point, the front one is taken.
                if (d < nearestDistance || d == nearestDistance && wz < nearestDepth)
                {
                    nearestDistance = d;
                    nearestDepth = wz;
                    nearest = i;
                }
            }
            // The index stays -1 only when the mesh has no vertices.
            if (nearest < 0)
                return;
            // A zero flag becomes 1 and any other value becomes 0.
            m.Flag[nearest] = (byte)(m.Flag[nearest] == 0 ? 1 : 0);
            Program.OutputText(nearest.ToString(), true);
            this.Invalidate();
        }
    }
}
