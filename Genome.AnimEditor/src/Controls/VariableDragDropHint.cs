using System.Drawing;
using System.Windows.Forms;
using Genome.AnimEditor.Properties;
using Genome.DataModel.Variables;
using UiLibrary.Styles;

namespace Genome.AnimEditor.Controls
{
	/// <summary>
	/// Small window beside the pointer while a variable is dragged from the components list: the
	/// variable's name with an icon telling whether it can be dropped where the pointer is.
	/// </summary>
	internal sealed class VariableDragDropHint : Form
	{
		private readonly PictureBox icon = new PictureBox { Dock = DockStyle.Left, Width = 20, SizeMode = PictureBoxSizeMode.CenterImage };
		private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };

		public VariableDragDropHint(Control owner)
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			Size = new Size(200, 20);
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			label.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			Controls.Add(label);
			Controls.Add(icon);
			Font = owner.Font;
		}

		public Variable DraggableVariable { get; set; }

		protected override bool ShowWithoutActivation => true;

		public void UpdateHint(DragDropEffects effect)
		{
			label.Text = DraggableVariable?.Name ?? string.Empty;
			icon.Image = effect == DragDropEffects.None ? Resources.ForbidDropIcon : Resources.ApplyDropIcon;
			Location = System.Windows.Forms.Cursor.Position + new Size(16, 16);
		}
	}
}
