/*
 * A modal picker that lists sound events and returns the ones the user selects. Each change to the
 * search box rebuilds the list with a case-insensitive regex that requires every space-separated
 * term to appear somewhere in the name, in any order. OK is enabled only while at least one item
 * is selected. GetSoundEvents appends the current selection to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

namespace DortaLor
{
	public class SoundResourceEditorPanel : System.Windows.Forms.Form
	{
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private Button btn_Cancel;
		private Button btn_OK;
		private List<SoundEvent> m_SoundEvents;
		private ListBox listSounds;
		private TextBox txtSearchBox;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Lists the given events; the search box narrows them and OK stays disabled until one
		/// is selected.
		/// </summary>
		public SoundResourceEditorPanel(List<SoundEvent> soundEvents)
		{
			m_SoundEvents = soundEvents;
			InitializeComponent();
			Filter(this, EventArgs.Empty);
		}

		public void GetSoundEvents(List<SoundEvent> outList)
		{
			// The list allows extended multi-selection and is sorted, so items arrive in display
			// order.
			foreach (SoundEvent soundEvent in listSounds.SelectedItems)
			{
				outList.Add(soundEvent);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.panel1 = new Panel();
			this.btn_Cancel = new Button();
			this.btn_OK = new Button();
			this.listSounds = new ListBox();
			this.txtSearchBox = new TextBox();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.listSounds, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.txtSearchBox, 0, 0);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			this.tableLayoutPanel1.Size = new Size(260, 432);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btn_Cancel);
			this.panel1.Controls.Add(this.btn_OK);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(3, 403);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(254, 26);
			this.panel1.TabIndex = 0;
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btn_Cancel.DialogResult = DialogResult.Cancel;
			this.btn_Cancel.Location = new Point(176, 3);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new Size(75, 23);
			this.btn_Cancel.TabIndex = 1;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			// 
			// btn_OK
			// 
			this.btn_OK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btn_OK.DialogResult = DialogResult.OK;
			this.btn_OK.Location = new Point(95, 3);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new Size(75, 23);
			this.btn_OK.TabIndex = 0;
			this.btn_OK.Text = "Ok";
			this.btn_OK.UseVisualStyleBackColor = true;
			// 
			// listSounds
			// 
			this.listSounds.Dock = DockStyle.Fill;
			this.listSounds.FormattingEnabled = true;
			this.listSounds.Location = new Point(3, 27);
			this.listSounds.Name = "listSounds";
			this.listSounds.SelectionMode = SelectionMode.MultiExtended;
			this.listSounds.Size = new Size(254, 368);
			this.listSounds.Sorted = true;
			this.listSounds.TabIndex = 1;
			this.listSounds.SelectedIndexChanged += new EventHandler(this.Select);
			// 
			// txtSearchBox
			// 
			this.txtSearchBox.Dock = DockStyle.Fill;
			this.txtSearchBox.Location = new Point(3, 3);
			this.txtSearchBox.Name = "txtSearchBox";
			this.txtSearchBox.Size = new Size(254, 20);
			this.txtSearchBox.TabIndex = 2;
			this.txtSearchBox.TextChanged += new EventHandler(this.Filter);
			// 
			// SoundResourceEditorPanel
			// 
			this.ClientSize = new Size(260, 432);
			this.ControlBox = false;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SoundResourceEditorPanel";
			this.StartPosition = FormStartPosition.CenterParent;
			this.TopMost = true;
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void Filter(object sender, EventArgs e)
		{
			listSounds.BeginUpdate();
			listSounds.Items.Clear();

			string escaped = Regex.Escape(txtSearchBox.Text);
			string terms = "";
			if (!string.IsNullOrEmpty(escaped))
			{
				// Regex.Escape turns a space into "\ ", which is replaced here so that each term
				// becomes its own lookahead. For example, "foot step" becomes
				// ^(?=.*foot)(?=.*step).*$, which also matches "StepFoot". Empty text gives
				// ^(?=.*).*$, which matches every name.
				terms = escaped.Replace("\\ ", ")(?=.*");
			}

			Regex regex = new Regex("^(?=.*" + terms + ").*$", RegexOptions.IgnoreCase);
			foreach (SoundEvent soundEvent in m_SoundEvents)
			{
				if (regex.IsMatch(soundEvent.Name))
				{
					listSounds.Items.Add(soundEvent);
				}
			}

			listSounds.EndUpdate();
			// Clearing the items drops the selection, so the OK state is checked again after each
			// rebuild.
			Select(sender, e);
		}

		private void Select(object sender, EventArgs e)
		{
			btn_OK.Enabled = listSounds.SelectedItems.Count > 0;
		}

		public class SoundEvent
		{
			private string name;
			private string bank;
			private UInt32 id;

			public string Name
			{
				get
				{ return name; }
				set
				{ name = value; }
			}

			public string Bank
			{
				get
				{ return bank; }
				set
				{ bank = value; }
			}

			public UInt32 ID
			{
				get
				{ return id; }
				set
				{ id = value; }
			}

			public override string ToString()
			{
				return name;
			}
		}
	}

}
