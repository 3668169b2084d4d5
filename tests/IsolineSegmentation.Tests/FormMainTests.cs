/*
 * Tests that drive FormMain through reflection. They read private controls by field name, call
 * private event handlers directly with the form as sender, and raise the mesh view's protected
 * mouse methods. The constructor puts each test's form into the program's private static formMain
 * field, and Dispose clears that field and disposes the form. Because every test writes that one
 * static field, the assembly turns off parallel test runs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyGeometry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IsolineSegmentation.Tests
{
    /// <summary>
    /// Drives the main form as its handlers are wired; needs an X display (xvfb-run).
    /// </summary>
    public class FormMainTests : IDisposable
    {
        private FormMain form = new FormMain();
        /// <summary>
        /// Program.formMain is static, so it is set with a null target; the program writes its
        /// output to whichever form this field holds.
        /// </summary>
        private FieldInfo programForm = typeof(FormMain).Assembly.GetType("IsolineSegmentation.Program").GetField("formMain", BindingFlags.NonPublic | BindingFlags.Static);

        // As Main does, the program's output goes to this form.
        public FormMainTests()
        {
            programForm.SetValue(null, form);
        }

        public void Dispose()
        {
            programForm.SetValue(null, null);
            form.Dispose();
        }

        private T Get<T>(string name)
        {
            // Reads a private instance field of the form. A misspelt name makes GetField return
            // null, so the call fails with a NullReferenceException rather than returning a
            // default.
            return (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void Call(string handler, object argument = null)
        {
            // Handlers take (sender, e), so the form is passed as sender and EventArgs.Empty
            // stands in when no argument is given. An exception thrown inside the handler reaches
            // the test wrapped in a TargetInvocationException.
            typeof(FormMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, argument ?? EventArgs.Empty });
        }

        private static void Mouse(Control view, string method, MouseButtons button, int x, int y)
        {
            // Calls Control's protected OnMouseDown or OnMouseMove by name with a single click at
            // (x, y) and no wheel delta, so the view handles it as if it came from the window.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        [Fact]
        public void BarChartPanelsAndOutputText()
        {
            Assert.Equal("Isoline Segmentation", form.Text);
            BarChart chart = Get<BarChart>("barChart1");
            // Samples a pixel two in from the chart's bottom-left corner. With 1 as the second
            // argument of DisplayData that pixel matches the empty chart; with 0 it changes.
            Func<Color> bottomLeft = () =>
            {
                using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
                {
                    chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                    return bitmap.GetPixel(2, chart.Height - 2);
                }
            };
            Color empty = bottomLeft();
            form.DisplayData(new double[] { 1, 2 }, 1);
            Assert.Equal(empty, bottomLeft());
            form.DisplayData(new double[] { 1, 2 }, 0);
            Assert.NotEqual(empty, bottomLeft());

            SplitContainer right = Get<SplitContainer>("splitContainer1"), down = Get<SplitContainer>("splitContainer2");
            // Each click toggles its panel, so the first round collapses both and the second round
            // restores both.
            Call("buttonShowHideRightPanel_Click");
            Call("buttonShowHideDownPanel_Click");
            Assert.True(right.Panel2Collapsed && down.Panel2Collapsed);
            Call("buttonShowHideRightPanel_Click");
            Call("buttonShowHideDownPanel_Click");
            Assert.False(right.Panel2Collapsed || down.Panel2Collapsed);

            TextBox output = Get<TextBox>("textBoxOutputText");
            // The flag decides the line end: "a" with false and then "b" with true gives "ab"
            // followed by one newline.
            form.OutputText("a", false);
            form.OutputText("b", true);
            Assert.Equal("ab" + Environment.NewLine, output.Text);
            Call("buttonClearOutputText_Click");
            Assert.Equal("", output.Text);
            // Copying the empty output, right after Clear, is no error.
            Call("buttonCopyOutputText_Click");
        }

        [Fact]
        public void TabsKeepTheirTurnAndPickingTogglesTheNearestVertex()
        {
            // Showing the form gives the controls window handles, so the view can paint and answer
            // mouse input.
            form.Show();
            TabControl tabs = Get<TabControl>("tabControlMain");
            MeshView view = Get<MeshView>("meshView1");
            PropertyGrid grid = Get<PropertyGrid>("propertyGrid1");
            MeshRecord first = new MeshRecord(GeometryTests.Read(SegmenterTests.Dumbbell()));
            MeshRecord second = new MeshRecord(GeometryTests.Read(SegmenterTests.Dumbbell()));
            tabs.TabPages.Add(new TabPage("first") { Tag = first });
            tabs.TabPages.Add(new TabPage("second") { Tag = second });
            // Selecting a page hands that page's Tag to both the view and the property grid.
            tabs.SelectedIndex = 1;
            Assert.Same(second, view.MeshRecord);
            Assert.Same(second, grid.SelectedObject);

            // F2, then a drag turns only the shown record.
            Call("FormMain_KeyUp", new KeyEventArgs(Keys.F2));
            // A 40-pixel drag to the right, with the left button held, while F2 mode is on.
            Mouse(view, "OnMouseDown", MouseButtons.Left, 100, 100);
            Mouse(view, "OnMouseMove", MouseButtons.Left, 140, 100);
            Assert.NotEqual(Matrix4d.IdentityMatrix().Elements, second.CurrentTransformation.Elements);
            tabs.SelectedIndex = 0;
            Assert.Same(first, view.MeshRecord);
            Assert.Equal(Matrix4d.IdentityMatrix().Elements, first.CurrentTransformation.Elements);

            // F3: a click right of the centre picks a vertex on the bulbs' rim, at x = 1, y = 0 (the
            // view fits the bounding sphere, radius 2.45, to its half height).
            Call("FormMain_KeyUp", new KeyEventArgs(Keys.F3));
            view.Refresh();
            // A quarter of the height is half the fitted radius, about 1.22 units right of centre.
            // The nearest vertex to that point lies on a bulb's widest ring, at x = 1.
            int x = view.ClientSize.Width / 2 + view.ClientSize.Height / 4, y = view.ClientSize.Height / 2;
            Mouse(view, "OnMouseDown", MouseButtons.Left, x, y);
            // VertexPos holds x, y, z for each vertex in turn, so the picked vertex's coordinates
            // start at picked * 3.
            int picked = Array.FindIndex(first.Mesh.Flag, f => f != 0);
            Assert.Equal(1, first.Mesh.Flag.Count(f => f != 0));
            Assert.Equal(1, first.Mesh.VertexPos[picked * 3], 6);
            Assert.Equal(0, first.Mesh.VertexPos[picked * 3 + 1], 6);
            Assert.Equal(picked + Environment.NewLine, Get<TextBox>("textBoxOutputText").Text);
            // A second click on the same point clears the flag again.
            Mouse(view, "OnMouseDown", MouseButtons.Left, x, y);
            Assert.All(first.Mesh.Flag, f => Assert.Equal(0, f));

            // One press each of F4 to F7 leaves vertices and hidden lines shown and smooth shading
            // and antialiasing off.
            foreach (Keys key in new[] { Keys.F4, Keys.F5, Keys.F6, Keys.F7 })
                Call("FormMain_KeyUp", new KeyEventArgs(key));
            Assert.True(view.ShowVertices && view.ShowHiddenLine && !view.SmoothShading && !view.Antialiasing);

            // The shown page is "first", so closing removes it and the view moves on to "second".
            Call("buttonCloseModel_Click");
            Assert.Single(tabs.TabPages.Cast<TabPage>(), p => p.Tag == second);
            Assert.Same(second, view.MeshRecord);

            // With the view empty, F8 and F9 open no dialog and add nothing.
            tabs.TabPages.Clear();
            Assert.Null(view.MeshRecord);
            Call("FormMain_KeyUp", new KeyEventArgs(Keys.F8));
            Call("FormMain_KeyUp", new KeyEventArgs(Keys.F9));
        }
    }
}
