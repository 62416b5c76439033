/*
 * Handles the export click. It builds an export descriptor from the two checkboxes and the current
 * selection. If the selection gives nothing to export, it stops early with a message. Otherwise it
 * exports to the typed path while advancing the progress bar.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    public partial class OBJExportDialog
    {
        /// <summary>
        /// Writes the meshes of the selected objects to the chosen file, with the dialog's
        /// settings; the progress bar counts the objects written.
        /// </summary>
        private unsafe void btnExport_Click(object sender, System.EventArgs e)
        {
            // The using block disposes the descriptor on every path, including the early return
            // and a failed export.
            using (OBJExportDescriptor descriptor = new OBJExportDescriptor())
            {
                descriptor.ExportGroups = cbExportGroups.Checked;
                descriptor.FlipZ = cbFlipZ.Checked;
                foreach (ISelectable selected in SelectionManager.Instance.CurrentSelection)
                {
                    MGameObjectTemplate template = selected as MGameObjectTemplate;
                    // Selected items that are not game object templates are ignored.
                    if (template != null)
                        descriptor.AddGameObject(template.GetClientGameObject());
                }

                // The count is taken after all additions, so a selection with nothing usable stops
                // here before any file is touched.
                if (descriptor.ObjectCount == 0)
                {
                    MessageBox.Show("None of the selected objects has a mesh to export.");
                    return;
                }

                // The maximum equals the object count, so each "written" value from the callback
                // stays within the bar's range.
                progressBar1.Maximum = descriptor.ObjectCount;
                try
                {
                    // The path is passed as typed. Any failure is caught below and reported, and
                    // the dialog stays open.
                    descriptor.Export(txtExportPath.Text, written => progressBar1.Value = written);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Export failed: " + ex.Message);
                }
            }
        }
    }
}
