/*
 * Hosts a Windows Forms CheckBox on a ToolStrip by handing a new CheckBox to ToolStripControlHost;
 * CheckBoxControl casts the hosted control back, and Checked reads and writes that checkbox
 * directly, storing no state of its own.
 */
using System.Windows.Forms.Layout;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace BelraLor.Controls
{
    /// <summary>
    /// Allows a checkbox to be placed on a toolstrip
    /// </summary>
    public class ToolStripCheckBox : ToolStripControlHost
    {
        public ToolStripCheckBox()
            : base(new CheckBox())
        {
        }
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        public CheckBox CheckBoxControl
        {
            get
            {
                return Control as CheckBox;
            }
        }
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        public bool Checked
        {
            get { return CheckBoxControl.Checked; }
            set { CheckBoxControl.Checked = value; }
        }
    }
}
