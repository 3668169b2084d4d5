/*
 * Builds a fixed-size modal dialog around a PropertyGrid bound to the given object. Edits go
 * straight into that object as they are made, and the dialog only reports whether OK or Cancel
 * closed it.
 */
using System.Windows.Forms;

namespace IsolineSegmentation
{
    /// <summary>
    /// Lets the user edit an options object in place; ShowDialog answers OK or Cancel.
    /// </summary>
    public class FormInput : Form
    {
        public FormInput(object options)
        {
            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            // The grid edits the caller's own object, so the caller reads the results from it
            // after ShowDialog.
            propertyGrid.SelectedObject = options;
            propertyGrid.ToolbarVisible = false;
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            // A button with a DialogResult closes a modal form with that answer when clicked, so
            // no click handlers are needed.
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Dock = DockStyle.Right;
            Button buttonCancel = new Button();
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Dock = DockStyle.Right;
            Panel panel = new Panel();
            panel.Height = 30;
            panel.Dock = DockStyle.Bottom;
            panel.Controls.Add(buttonOK);
            panel.Controls.Add(buttonCancel);
            // The grid, added first, takes the space left once the bottom panel is docked.
            this.Controls.Add(propertyGrid);
            this.Controls.Add(panel);
            // These let Enter answer OK and Escape answer Cancel.
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
            this.Text = "Options";
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
        }
    }
}
