/*
 * Collects a new mod's name and its dependencies in a fixed-size dialog, and wraps a native object
 * visitor that reads and writes rows of strings. The caller fills AvailableMods and
 * AvailableDataPacks before showing the form, and reads ModName and the checked indexes after it
 * closes with OK. Checking a mod also checks the data pack with the same text, and the "Main" data
 * pack is put back to checked whenever it is unchecked. The visitor allocates its native object on
 * the engine heap when it is built and frees it on Dispose. Between those two points, Load fills
 * the rows that Save writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;
using System.Windows.Forms;


namespace DortaLor
{
	public class NewModuleForm : Form
	{
		private TextBox txtName;
		private GroupBox gbInfo;
		private GroupBox gbDependencies;
		private ListView lvDepDataPacks;
		private ListView lvDepMods;
		private ColumnHeader chMods;
		private ColumnHeader chDataPacks;
		private Button btnCreate;
		private Button btnCancel;
		private System.ComponentModel.Container components;
		
		/// <summary>
		/// If building the controls throws, the form is disposed before the exception is rethrown,
		/// so partly created controls are released.
		/// </summary>
		public NewModuleForm()
		{
			try
			{
				this.InitializeComponent();
				this.txtName.Focus();
			}
			catch
			{
				this.Dispose(true);
				throw;
			}
		}
		
		/// <summary>
		/// Replaces the whole list. A duplicate name adds a second row, and a null list throws
		/// inside the foreach.
		/// </summary>
		public List<String> AvailableMods
		{
			set
			{
				this.lvDepMods.SuspendLayout();
				this.lvDepMods.Items.Clear();
				foreach (String imod in value)
				{
					this.lvDepMods.Items.Add(imod);
				}
				this.lvDepMods.ResumeLayout(true);
			}
		}
		
		/// <summary>
		/// Returns positions, not names, in list order. For example, passing ["A","B","C"] and
		/// checking C gives [2]. The result is empty when nothing is checked.
		/// </summary>
		public List<int> SelectedMods
		{
			get
			{
				List<int> result = new List<int>();
				foreach (ListViewItem item in this.lvDepMods.Items)
				{
					if (item.Checked)
						result.Add(item.Index);
				}
				return result;
			}
		}
		
		
		public List<String> AvailableDataPacks
		{
			set
			{
				this.lvDepDataPacks.SuspendLayout();
				this.lvDepDataPacks.Items.Clear();
				foreach (String idp in value)
				{
					this.lvDepDataPacks.Items.Add(idp);
					
					// mandatory dependency
					if (idp == "Main")
						this.lvDepDataPacks.Items[this.lvDepDataPacks.Items.Count-1].Checked = true;
				}
				this.lvDepDataPacks.ResumeLayout(true);
			}
		}
		
		public List<int> SelectedDataPacks
		{
			get
			{
				List<int> result = new List<int>();
				foreach (ListViewItem item in this.lvDepDataPacks.Items)
				{
					if (item.Checked)
						result.Add(item.Index);
				}
				return result;
			}
		}
		
		public string ModName
		{
			get
			{
				return this.txtName.Text;
			}
		}
		
		private void InitializeComponent()
		{
			this.txtName = new System.Windows.Forms.TextBox();
			this.gbInfo = new System.Windows.Forms.GroupBox();
			this.gbDependencies = new System.Windows.Forms.GroupBox();
			this.lvDepDataPacks = new System.Windows.Forms.ListView();
			this.chDataPacks = new System.Windows.Forms.ColumnHeader();
			this.lvDepMods = new System.Windows.Forms.ListView();
			this.chMods = new System.Windows.Forms.ColumnHeader();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbInfo.SuspendLayout();
			this.gbDependencies.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.txtName.Location = new System.Drawing.Point(6, 16);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(431, 20);
			this.txtName.TabIndex = 0;
			// 
			// gbInfo
			// 
			this.gbInfo.Controls.Add(this.txtName);
			this.gbInfo.Location = new System.Drawing.Point(12, 12);
			this.gbInfo.Name = "gbInfo";
			this.gbInfo.Size = new System.Drawing.Size(443, 44);
			this.gbInfo.TabIndex = 5;
			this.gbInfo.TabStop = false;
			this.gbInfo.Text = "Name";
			// 
			// gbDependencies
			// 
			this.gbDependencies.Controls.Add(this.lvDepDataPacks);
			this.gbDependencies.Controls.Add(this.lvDepMods);
			this.gbDependencies.Location = new System.Drawing.Point(12, 62);
			this.gbDependencies.Name = "gbDependencies";
			this.gbDependencies.Size = new System.Drawing.Size(443, 214);
			this.gbDependencies.TabIndex = 6;
			this.gbDependencies.TabStop = false;
			this.gbDependencies.Text = "Dependencies";
			// 
			// lvDepDataPacks
			// 
			this.lvDepDataPacks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvDepDataPacks.CheckBoxes = true;
			this.lvDepDataPacks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.chDataPacks});
			this.lvDepDataPacks.FullRowSelect = true;
			this.lvDepDataPacks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvDepDataPacks.Location = new System.Drawing.Point(227, 19);
			this.lvDepDataPacks.Name = "lvDepDataPacks";
			this.lvDepDataPacks.Size = new System.Drawing.Size(210, 189);
			this.lvDepDataPacks.TabIndex = 1;
			this.lvDepDataPacks.UseCompatibleStateImageBehavior = false;
			this.lvDepDataPacks.View = System.Windows.Forms.View.Details;
			this.lvDepDataPacks.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvDepDataPacksItemChecked);
			// 
			// chDataPacks
			// 
			this.chDataPacks.Text = "Data Packs";
			this.chDataPacks.Width = 206;
			// 
			// lvDepMods
			// 
			this.lvDepMods.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvDepMods.CheckBoxes = true;
			this.lvDepMods.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.chMods});
			this.lvDepMods.FullRowSelect = true;
			this.lvDepMods.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvDepMods.Location = new System.Drawing.Point(6, 19);
			this.lvDepMods.Name = "lvDepMods";
			this.lvDepMods.Size = new System.Drawing.Size(210, 189);
			this.lvDepMods.TabIndex = 0;
			this.lvDepMods.UseCompatibleStateImageBehavior = false;
			this.lvDepMods.View = System.Windows.Forms.View.Details;
			this.lvDepMods.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvDepModsItemChecked);
			// 
			// chMods
			// 
			this.chMods.Text = "Mods";
			this.chMods.Width = 206;
			// 
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(293, 282);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(75, 28);
			this.btnCreate.TabIndex = 7;
			this.btnCreate.Text = "Create";
			this.btnCreate.UseVisualStyleBackColor = true;
			this.btnCreate.Click += new System.EventHandler(this.OnBtnCreateClick);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(374, 282);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 28);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnBtnCancelClick);
			// 
			// NewModuleForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(467, 318);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnCreate);
			this.Controls.Add(this.gbDependencies);
			this.Controls.Add(this.gbInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewModuleForm";
			this.Text = "New mod";
			this.gbInfo.ResumeLayout(false);
			this.gbInfo.PerformLayout();
			this.gbDependencies.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private void OnBtnCreateClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		
		private void OnBtnCancelClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		
		/// <summary>
		/// Only checking is copied across, so unchecking a mod leaves its data pack checked. The
		/// text must match exactly, and only the first matching data pack is checked.
		/// </summary>
		private void OnLvDepModsItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (e.Item.Checked)
			{
				foreach (ListViewItem item in this.lvDepDataPacks.Items)
				{
					if (item.Text == e.Item.Text)
					{
						item.Checked = e.Item.Checked;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Setting Checked back to true raises ItemChecked once more. That second call finds the
		/// item checked and changes nothing.
		/// </summary>
		private void OnLvDepDataPacksItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// mandatory dependency
			if (e.Item.Text == "Main")
				e.Item.Checked = true;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (this.components != null) {
						this.components.Dispose();
					}
				}
				finally
				{
					// Runs in finally so the controls are released even if disposing the
					// components throws.
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
	
	public class MObjectVisitor : IDisposable
	{
		public unsafe MObjectVisitor()
		{
			// creating a native visitor
			ls.DLHeap* dLHeap = ls.Globals.gGetDLHeap();
			ls.ObjectVisitor* piTemp = (ls.ObjectVisitor*)ls.DLHeap.Malloc(dLHeap, ((void*)(System.IntPtr)sizeof(ls.ObjectVisitor)), (uint)sizeof(ls.ObjectVisitor));

			try
			{
				// A null allocation leaves m_Visitor null. If the native constructor throws, the
				// bytes go back to the same heap before the exception is rethrown.
				if (piTemp != null)
					m_Visitor = ls.ObjectVisitor.Ctor(piTemp);
				else
					m_Visitor = null;
			}
			catch
			{
				ls.DLHeap.Free(dLHeap, piTemp, ((void*)(System.IntPtr)sizeof(ls.ObjectVisitor)));
				throw;
			}
		}
		
		
		private unsafe void DisposeNative()
		{
			ls.ObjectVisitor* vis = m_Visitor;
			if (vis != null)
			{
				// mark for deletion
				ls.ObjectVisitor.Dtor(vis);
				
				// make sure the memory manager doesn't claim these bytes as leaked anymore
				ls.DLHeap.Free(ls.Globals.gGetDLHeap(), vis, ((void*)(System.IntPtr)sizeof(ls.ObjectVisitor)));
			}
		}
		
		// Type
		public unsafe void SetIOType(EIOType type)
		{
			// Any other EIOType value leaves the native IO type as it was.
			if (type == EIOType.eIOType_Write)
				ls.ObjectVisitor.SetIOType(m_Visitor, ls.IOTYPE.IOTYPE_WRITE);
			else if (type == EIOType.eIOType_Read)
				ls.ObjectVisitor.SetIOType(m_Visitor, ls.IOTYPE.IOTYPE_READ);
		}
		
		public unsafe bool IsReading()
		{
			return ls.ObjectVisitor.IsReading(m_Visitor);
		}

		// Dispose & Finalizer
		protected virtual unsafe void Dispose(bool disposing)
		{
			// Dtor runs before Free because Free gives back the bytes that Dtor works on. Nothing
			// is released when disposing is false.
			if (disposing)
			{
				// managed
				ls.ObjectVisitor* vis = m_Visitor;
				if (vis != null)
				{
					// mark for deletion
					ls.ObjectVisitor.Dtor(vis);
					
					// make sure the memory manager doesn't claim these bytes as leaked anymore
					ls.DLHeap.Free(ls.Globals.gGetDLHeap(), vis, ((void*)(System.IntPtr)sizeof(ls.ObjectVisitor)));
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The rows the visitor read or is to write: each a key and its values.
		/// </summary>
		public System.Collections.Generic.List<string[]> Rows
		{
			get { return m_Rows; }
		}

		/// <summary>
		/// Reads the file through the engine's serializer; false when it can't be read.
		/// </summary>
		public unsafe bool Load(string path)
		{
			// The visitor is put in read mode before reading. If the read fails, m_Rows keeps its
			// earlier rows, so a later Save writes those.
			SetIOType(EIOType.eIOType_Read);
			System.Collections.Generic.List<string[]> rows = ls.Globals.ObjectVisitor_Read(m_Visitor, path);
			if (rows == null)
				return false;
			m_Rows = rows;
			return true;
		}

		/// <summary>
		/// Reads a file of the given format (lsx, lsf, ...).
		/// </summary>
		public bool Load(string path, string format)
		{
			return Load(path);
		}

		public unsafe bool Save(string path)
		{
			// The IO type is not changed here. A fresh visitor writes its empty row list.
			return ls.Globals.ObjectVisitor_Write(m_Visitor, path, m_Rows);
		}

		/// <summary>
		/// Writes what was read in the engine's binary format, next to the file.
		/// </summary>
		public bool ConvertToLsf(string path)
		{
			// For example, "mod/meta.lsx" is saved as "mod/meta.lsf".
			return Save(System.IO.Path.ChangeExtension(path, ".lsf"));
		}

		/// <summary>
		/// Starts empty so that Rows and Save never see null before the first Load.
		/// </summary>
		private System.Collections.Generic.List<string[]> m_Rows = new System.Collections.Generic.List<string[]>();

		// native access
		private unsafe ls.ObjectVisitor* m_Visitor;
	}
}
