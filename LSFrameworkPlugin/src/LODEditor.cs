/*
 * A control that edits one LOD: its index shown in a label, a distance in a numeric box, and a
 * grid that pairs each renderable object with a material name and UUID. Callers add objects with
 * AddObject. GetObjects copies the grid's UUID cells back into the stored descriptions before
 * returning them. Each row's assign and remove buttons set that row's material from the current
 * selection or clear it, then notify the dialog given to SetParentForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

using System.Runtime.InteropServices;

namespace DortaLor
{
	public class LODEditor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.DataGridView dataGridViewMaterials;
		private System.Windows.Forms.DataGridViewTextBoxColumn matROCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn matNameCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn matUUIDCol;
		private System.Windows.Forms.DataGridViewButtonColumn matAssignCol;
		private System.Windows.Forms.DataGridViewButtonColumn matRemoveCol;
		private System.Windows.Forms.NumericUpDown numericUpDownLODDistance;
		private System.Windows.Forms.Label labelLODName;
		private System.Windows.Forms.Label labelLODDistance;
		private System.ComponentModel.Container components;

		private byte m_LOD;
		private List<VisualResource.ObjectDesc> m_Objects;
		private EditVisualResourceDialog m_ParentForm;

		public LODEditor()
		{
			m_LOD = 0;
			m_Objects = null;
			bool dispose = false;
			try
			{

				//
				// Required for Designer support
				//
				InitializeComponent();

				m_Objects = new List<VisualResource.ObjectDesc>();
				this.dataGridViewMaterials.AutoSize = true;
				dispose = true;
			}
			finally
			{
				if (!dispose) Dispose();
			}
		}

		public byte GetLOD()
		{
			return m_LOD;
		}

		public void SetLOD(byte lod)
		{
			m_LOD = lod;
			this.labelLODName.Text = "LOD " + lod;
		}

		/// <summary>
		/// The float is read from a box limited to -1 through 100000 by InitializeComponent.
		/// </summary>
		public float GetLODDistance()
		{
			float ret;
			float maxFloat = (float)this.numericUpDownLODDistance.Value;
			// value -1 was used as infinity here so I keep it this way because it's easy to change
			// the data value but will not be that easy to change data on any other tool so I decided to stick
			// with this
			if(-1 == (double)maxFloat)
				ret = float.MaxValue;
			else
				ret = maxFloat;

			return ret;
		}

		/// <summary>
		/// Any distance above 3.4028234663852886e+37, such as float.MaxValue from GetLODDistance,
		/// is stored as -1, so the unlimited marker survives a round trip. Other values must lie
		/// within -1 to 100000, or setting Value throws.
		/// </summary>
		public void SetLODDistance(float distance)
		{
			decimal maxDecimal = -1;
			decimal val;
			if (distance > 3.4028234663852886e+37)
				val = maxDecimal;
			else
				val = (decimal)distance;

			this.numericUpDownLODDistance.Value = val;
		}

		/// <summary>
		/// An empty MaterialID leaves the name blank. Otherwise the ID is parsed as a Guid and
		/// looked up; a missing resource is reported in a message box, but the row is still added
		/// with an empty name.
		/// </summary>
		public void AddObject(VisualResource.ObjectDesc objectDesc)
		{			
			m_Objects.Add(objectDesc);
			string tID = objectDesc.ObjectID;
			string tMatID = "";
			string tMatName = tMatID;

			string u = objectDesc.MaterialID;
			if (u != tMatID)
			{
				Guid newGUID = new Guid(u);
				MaterialResource res = ResourceManager.Instance.GetResource(newGUID) as MaterialResource;
				if (res != null)
					tMatName = res.MaterialName;
				else
					MessageBox.Show("Can not find MaterialResource with UUID " + u + " for Renderable Object named " + tID + ".");
			}

			this.dataGridViewMaterials.Rows.Add(new object[] { tID, tMatName, u, "<-", "X" });

			this.PerformLayout();
		}

		/// <summary>
		/// Matches rows to the stored descriptions by object id and writes each row's UUID text
		/// into MaterialID. The stored list itself is returned. If several rows share an id, the
		/// last matching row wins.
		/// </summary>
		public List<VisualResource.ObjectDesc> GetObjects()
		{
			int indRO = dataGridViewMaterials.Columns.IndexOf(dataGridViewMaterials.Columns["matROCol"]);
			int indMatUUID = dataGridViewMaterials.Columns.IndexOf(dataGridViewMaterials.Columns["matUUIDCol"]);
			foreach(VisualResource.ObjectDesc o in m_Objects)
			{
				foreach (DataGridViewRow row in this.dataGridViewMaterials.Rows)
				{
					if (row.Cells[indRO].Value.ToString() == o.ObjectID)
					{
						o.MaterialID = row.Cells[indMatUUID].Value.ToString();
					}
				}
			}

			return m_Objects;
		}

		public NumericUpDown GetNumericUpDownLODDistance()
		{
			return numericUpDownLODDistance;
		}

		public void SetParentForm(EditVisualResourceDialog visResDial)
		{
			m_ParentForm = visResDial;
		}

		#region Visual Studio Generated Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGridViewMaterials = new System.Windows.Forms.DataGridView();
			this.matROCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.matNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.matUUIDCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.matAssignCol = new System.Windows.Forms.DataGridViewButtonColumn();
			this.matRemoveCol = new System.Windows.Forms.DataGridViewButtonColumn();
			this.numericUpDownLODDistance = new System.Windows.Forms.NumericUpDown();
			this.labelLODName = new System.Windows.Forms.Label();
			this.labelLODDistance = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewMaterials)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLODDistance)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridViewMaterials
			// 
			this.dataGridViewMaterials.AllowUserToAddRows = false;
			this.dataGridViewMaterials.AllowUserToDeleteRows = false;
			this.dataGridViewMaterials.AllowUserToResizeRows = false;
			this.dataGridViewMaterials.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewMaterials.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridViewMaterials.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
			this.dataGridViewMaterials.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewMaterials.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.matROCol,
            this.matNameCol,
            this.matUUIDCol,
            this.matAssignCol,
            this.matRemoveCol});
			this.dataGridViewMaterials.Location = new System.Drawing.Point(3, 29);
			this.dataGridViewMaterials.Name = "dataGridViewMaterials";
			this.dataGridViewMaterials.RowHeadersVisible = false;
			this.dataGridViewMaterials.Size = new System.Drawing.Size(527, 29);
			this.dataGridViewMaterials.TabIndex = 11;
			this.dataGridViewMaterials.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMaterials_CellContentClick);
			// 
			// matROCol
			// 
			this.matROCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.matROCol.FillWeight = 108.9082F;
			this.matROCol.HeaderText = "Object";
			this.matROCol.Name = "matROCol";
			this.matROCol.ReadOnly = true;
			// 
			// matNameCol
			// 
			this.matNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.matNameCol.FillWeight = 169.814F;
			this.matNameCol.HeaderText = "Material Name";
			this.matNameCol.Name = "matNameCol";
			this.matNameCol.ReadOnly = true;
			// 
			// matUUIDCol
			// 
			this.matUUIDCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.matUUIDCol.FillWeight = 165.5086F;
			this.matUUIDCol.HeaderText = "Material UUID";
			this.matUUIDCol.Name = "matUUIDCol";
			this.matUUIDCol.ReadOnly = true;
			// 
			// matAssignCol
			// 
			this.matAssignCol.FillWeight = 24.84897F;
			this.matAssignCol.HeaderText = "<-";
			this.matAssignCol.Name = "matAssignCol";
			this.matAssignCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.matAssignCol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.matAssignCol.Text = "";
			this.matAssignCol.Width = 25;
			// 
			// matRemoveCol
			// 
			this.matRemoveCol.FillWeight = 30.92022F;
			this.matRemoveCol.HeaderText = "x";
			this.matRemoveCol.Name = "matRemoveCol";
			this.matRemoveCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.matRemoveCol.Text = "";
			this.matRemoveCol.Width = 30;
			// 
			// numericUpDownLODDistance
			// 
			this.numericUpDownLODDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDownLODDistance.Location = new System.Drawing.Point(410, 3);
			this.numericUpDownLODDistance.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numericUpDownLODDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.numericUpDownLODDistance.Name = "numericUpDownLODDistance";
			this.numericUpDownLODDistance.Size = new System.Drawing.Size(120, 20);
			this.numericUpDownLODDistance.TabIndex = 12;
			// 
			// labelLODName
			// 
			this.labelLODName.AutoSize = true;
			this.labelLODName.Location = new System.Drawing.Point(3, 5);
			this.labelLODName.Name = "labelLODName";
			this.labelLODName.Size = new System.Drawing.Size(39, 13);
			this.labelLODName.TabIndex = 13;
			this.labelLODName.Text = "LOD #";
			// 
			// labelLODDistance
			// 
			this.labelLODDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelLODDistance.AutoSize = true;
			this.labelLODDistance.Location = new System.Drawing.Point(327, 5);
			this.labelLODDistance.Name = "labelLODDistance";
			this.labelLODDistance.Size = new System.Drawing.Size(77, 13);
			this.labelLODDistance.TabIndex = 14;
			this.labelLODDistance.Text = "LOD Distance:";
			// 
			// LODEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.labelLODDistance);
			this.Controls.Add(this.labelLODName);
			this.Controls.Add(this.numericUpDownLODDistance);
			this.Controls.Add(this.dataGridViewMaterials);
			this.Name = "LODEditor";
			this.Size = new System.Drawing.Size(533, 61);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewMaterials)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLODDistance)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

		/// <summary>
		/// Header clicks give a negative index and are ignored.
		/// </summary>
		private void dataGridViewMaterials_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			int row = e.RowIndex;
			DataGridViewRow dr = null;
			if (row >= 0)
				dr = dataGridViewMaterials.Rows[row];

			int col = e.ColumnIndex;
			DataGridViewColumn dc = null;
			if (col >= 0)
				dc = dataGridViewMaterials.Columns[col];

			if (dc != null && dr != null)
			{
				// Acts only when exactly one item is selected and it is a MaterialResource.
				if (dc == dataGridViewMaterials.Columns["matAssignCol"])
				{
					SelectionSet currentSelection = SelectionManager.Instance.CurrentSelection;
					if (currentSelection.Count == 1)
					{
						MaterialResource mat = currentSelection[0] as MaterialResource;
						if (mat != null)
						{
							// name
							int colName = dataGridViewMaterials.Columns.IndexOf(dataGridViewMaterials.Columns["matNameCol"]);
							if(colName >= 0)
								dr.Cells[colName].Value = mat.MaterialName;

                            int colUUID = dataGridViewMaterials.Columns.IndexOf(dataGridViewMaterials.Columns["matUUIDCol"]);
                            if (colUUID >= 0) {
                                Guid fullId = mat.GUID;
                                // Stored as a Guid; GetObjects turns it into text with ToString.
                                dr.Cells[colUUID].Value = fullId;
                            }
						}
					}

				}
				else
					if (dc == dataGridViewMaterials.Columns["matRemoveCol"])
					{
						// Both cells are emptied, so GetObjects later writes an empty MaterialID.
						int colName = dataGridViewMaterials.Columns.IndexOf(dataGridViewMaterials.Columns["matNameCol"]);
						int colUUID = dataGridViewMaterials.Columns.IndexOf(dataGridViewMaterials.Columns["matUUIDCol"]);
						if (colName >= 0)
							dr.Cells[colName].Value = "";
						if (colUUID >= 0)
							dr.Cells[colUUID].Value = "";
					}
			}

			// Runs on every content click, even ones that change nothing, so SetParentForm must
			// have been called first.
			m_ParentForm.OnMaterialsAndAttachementsChanged();
		}
	}
}
