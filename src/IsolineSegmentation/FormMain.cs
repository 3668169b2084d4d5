/*
 * Keeps one tab per loaded mesh, and each tab's Tag holds the MeshRecord that the mesh view draws
 * and the property grid edits. Toolbar buttons and F1 to F9 keys lead to the same actions: loading
 * an .obj file, switching between viewing and picking, toggling display flags and building
 * segmenters. A new segmenter is built from options confirmed in a FormInput dialog. It replaces
 * any earlier segmenter of its kind in the current record's AlgorithmObjects, and the view is then
 * invalidated. OutputText and DisplayData are public so that other code can write to the lower
 * output box and the bar chart.
 */
namespace IsolineSegmentation {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;
	using MyGeometry;

	public partial class FormMain : Form {
		public FormMain() {
			this.InitializeComponent();
		}

		#region Events

		private void FormMain_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
		}

		/// <summary>
		/// Because the form sets KeyPreview, these keys work even while a child control has focus.
		/// KeyData carries the modifier keys, so Shift+F1 matches no case and does nothing.
		/// </summary>
		private void FormMain_KeyUp(object sender, KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.F1:
					this.LoadMesh();
					break;
				case Keys.F2:
					this.meshView1.CurrentMode = MeshView.EnumOperationMode.Viewing;
					break;
				case Keys.F3:
					this.meshView1.CurrentMode = MeshView.EnumOperationMode.Picking;
					break;
				case Keys.F4:
					this.meshView1.ShowVertices = !this.meshView1.ShowVertices;
					break;
				case Keys.F5:
					this.meshView1.ShowHiddenLine = !this.meshView1.ShowHiddenLine;
					break;
				case Keys.F6:
					this.meshView1.SmoothShading = !this.meshView1.SmoothShading;
					break;
				case Keys.F7:
					this.meshView1.Antialiasing = !this.meshView1.Antialiasing;
					break;
				case Keys.F8:
					this.CreateIsolineSegmenter();
					break;
				case Keys.F9:
					this.CreateRandomWalkSegmenter();
					break;
			}
		}

		private void toolStripButtonOpenFile_Click(object sender, EventArgs e) {
			this.LoadMesh();
		}

		private void toolStripButtonViewTool_Click(object sender, EventArgs e) {
			this.meshView1.CurrentMode = MeshView.EnumOperationMode.Viewing;
		}

		private void toolStripButtonPickTool_Click(object sender, EventArgs e) {
			this.meshView1.CurrentMode = MeshView.EnumOperationMode.Picking;
		}

		private void toolStripButtonShowHideVertices_Click(object sender, EventArgs e) {
			this.meshView1.ShowVertices = !this.meshView1.ShowVertices;
		}

		private void toolStripButtonShowHideEdges_Click(object sender, EventArgs e) {
			this.meshView1.ShowHiddenLine = !this.meshView1.ShowHiddenLine;
		}

		private void toolStripButtonSmoothShading_Click(object sender, EventArgs e) {
			this.meshView1.SmoothShading = !this.meshView1.SmoothShading;
		}

		/// <summary>
		/// SelectedTab is null once the last tab is closed, and then view and grid are cleared. The
		/// cast relies on every tab's Tag being the MeshRecord that LoadMesh put there.
		/// </summary>
		private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e) {
			if (this.tabControlMain.SelectedTab != null) {
				MeshRecord record = (MeshRecord)this.tabControlMain.SelectedTab.Tag;
				this.meshView1.MeshRecord = record;
				this.propertyGrid1.SelectedObject = record;

				// Each algorithm object of the record now shown is told to set its data again
				// through SetData.
				foreach (global::MeshView.IMeshDisplay o in this.meshView1.MeshRecord.AlgorithmObjects) {
					o.SetData();
				}
			} else {
				this.meshView1.MeshRecord = null;
				this.propertyGrid1.SelectedObject = null;
			}
		}

		private void buttonCloseModel_Click(object sender, EventArgs e) {
			if (this.tabControlMain.SelectedTab != null) {
				this.tabControlMain.TabPages.Remove(this.tabControlMain.SelectedTab);
				// Mono may keep SelectedIndex and raise no SelectedIndexChanged, so the view and
				// the grid are handed the tab now selected here.
				this.tabControlMain_SelectedIndexChanged(sender, e);
			}
		}

		/// <summary>
		/// Collapsing Panel2 hides the property grid and gives its width to the mesh side.
		/// </summary>
		private void buttonShowHideRightPanel_Click(object sender, EventArgs e) {
			this.splitContainer1.Panel2Collapsed = !this.splitContainer1.Panel2Collapsed;
		}

		/// <summary>
		/// Collapsing Panel2 hides the output text panel, so the mesh view gets its height.
		/// </summary>
		private void buttonShowHideDownPanel_Click(object sender, EventArgs e) {
			this.splitContainer2.Panel2Collapsed = !this.splitContainer2.Panel2Collapsed;
		}

		private void buttonClearOutputText_Click(object sender, EventArgs e) {
			this.textBoxOutputText.Text = "";
		}

		private void buttonCopyOutputText_Click(object sender, EventArgs e) {
			// The clipboard takes no empty text, so there is nothing to copy then.
			if (this.textBoxOutputText.Text.Length > 0)
				Clipboard.SetText(this.textBoxOutputText.Text);
		}

		private void toolStripButtonAntialiasing_Click(object sender, EventArgs e) {
			this.meshView1.Antialiasing = !this.meshView1.Antialiasing;
		}

		private void toolStripButtonIsolineSegmentation_Click(object sender, EventArgs e) {
			this.CreateIsolineSegmenter();
		}

		private void toolStripButtonRandomWalkSegmentation_Click(object sender, EventArgs e) {
			this.CreateRandomWalkSegmenter();
		}

		// A Show flag or FieldIndex edited in the grid changes what the view draws.
		private void propertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e) {
			this.meshView1.Invalidate();
		}

		#endregion

		/// <summary>
		/// Returns null when the dialog is cancelled. Each successful load makes a new tab and
		/// record, so opening the same file twice gives two independent tabs.
		/// </summary>
		private Mesh LoadMesh() {
			var dialog = new OpenFileDialog();
			dialog.FileName = "";
			dialog.Filter = "Wavefront Object File (*.obj)|*.obj|All files (*.*)|*.*";
			dialog.CheckFileExists = true;
			if (dialog.ShowDialog(this) == DialogResult.OK) {
				// Read the Mesh object.
				string filename = dialog.FileName;
				string shortFilename = Path.GetFileName(filename);
				var sr = new System.IO.StreamReader(filename);
				Mesh mesh;
				try {
					mesh = new Mesh(sr);
				} finally {
					// Closing in finally releases the file even when the Mesh constructor throws;
					// the exception itself still reaches the caller.
					sr.Close();
				}

				var meshRecord = new MeshRecord(mesh);
				meshRecord.Filename = filename;

				// Update the window.
				this.meshView1.MeshRecord = meshRecord;
				this.propertyGrid1.SelectedObject = meshRecord;

				// Add this mesh in a new tab page.
				var tabPage = new TabPage(shortFilename);
				tabPage.Tag = meshRecord;
				this.tabControlMain.TabPages.Add(tabPage);
				this.tabControlMain.SelectedTab = tabPage;

				return mesh;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Does nothing when no mesh is shown. If the dialog is not confirmed, no segmenter is
		/// built and the record stays as it was.
		/// </summary>
		private void CreateIsolineSegmenter() {
			if (this.meshView1.MeshRecord == null)
				return;
			if (this.meshView1.MeshRecord.Mesh == null)
				return;

			var options = new IsolineSegmenter.Options();
			// The same Options instance goes into the dialog and then into the segmenter's
			// constructor.
			var formInput = new FormInput(options);
			if (formInput.ShowDialog(this) == DialogResult.OK) {
				var segmenter = new IsolineSegmenter(this.meshView1.MeshRecord.Mesh, options);
				// As with the random-walk segmenter, the previous one is removed first.
				if (this.meshView1.MeshRecord.IsolineSegmenter != null) {
					this.meshView1.MeshRecord.AlgorithmObjects.Remove(this.meshView1.MeshRecord.IsolineSegmenter);
				}
				this.meshView1.MeshRecord.AlgorithmObjects.Add(segmenter);
				// The list entry and this field are changed together, because the next run uses
				// the field to find the entry it must remove.
				this.meshView1.MeshRecord.IsolineSegmenter = segmenter;
				this.meshView1.Invalidate();
			}
		}

		/// <summary>
		/// Follows the same steps as CreateIsolineSegmenter, but keeps the record in a local
		/// variable.
		/// </summary>
		private void CreateRandomWalkSegmenter() {
			var meshRecord = this.meshView1.MeshRecord;
			if (meshRecord == null)
				return;
			if (meshRecord.Mesh == null)
				return;

			var options = new RandomWalkSegmenter.Options();
			var formInput = new FormInput(options);
			if (formInput.ShowDialog(this) == DialogResult.OK) {
				var segmenter = new RandomWalkSegmenter(meshRecord.Mesh, options);
				if (meshRecord.RandomWalkSegmenter != null) {
					meshRecord.AlgorithmObjects.Remove(meshRecord.RandomWalkSegmenter);
				}
				meshRecord.AlgorithmObjects.Add(segmenter);
				meshRecord.RandomWalkSegmenter = segmenter;
				this.meshView1.Invalidate();
			}
		}

		/// <summary>
		/// Passing false lets a caller build one line over several calls; for example, ("a", false)
		/// and then ("b", true) gives "ab" followed by a line break.
		/// </summary>
		public void OutputText(string s, bool newLine) {
			if (newLine) {
				this.textBoxOutputText.AppendText(s + Environment.NewLine);
			} else {
				this.textBoxOutputText.AppendText(s);
			}
		}

		/// <summary>
		/// Only index 0 is routed, to the bar chart; any other index is ignored without error.
		/// </summary>
		public void DisplayData(double[] data, int index) {
			switch (index) {
				case 0:
					this.barChart1.SetData(data);
					break;
				default:
					break;
			}
		}
	}
}
