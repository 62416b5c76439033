/*
 * Shows a material resource in a dialog and writes the edits back into it. SetMaterialResource
 * must be called first: it stores the resource, fills the scalar, vector and texture grids from
 * it, and sizes the grids and the form to fit their rows. The grids are only working copies, and
 * nothing reaches the resource until ApplyChanges runs from OK or Apply. ApplyChanges matches each
 * row to the resource's parameters by name. If anything changed, it marks the resource dirty,
 * saves through the resource manager and refreshes the loaded material.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using AlnoTix;

namespace DortaLor
{
	public class MaterialResourceEditorPanel : Form
	{
		/// <summary>
		/// Null until SetMaterialResource runs; ApplyChanges and the closing check dereference it,
		/// so the form must not be shown or closed before a resource is set.
		/// </summary>
		private MaterialResource m_MaterialResource;

		private System.ComponentModel.Container components;
		private System.Windows.Forms.DataGridView dgvTexture2DParameters;
		private System.Windows.Forms.Label tex2DLabel;
		private System.Windows.Forms.Label vectorLabel;
		private System.Windows.Forms.DataGridView dgvVectorParameters;
		private System.Windows.Forms.Label scalarLabel;
		private System.Windows.Forms.DataGridView dgvScalarParameters;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label materialNameLabel;
		private System.Windows.Forms.TextBox materialNameTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.DataGridViewCheckBoxColumn vecOverrideCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn vecParameterNameCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn vecValueCol;
		private System.Windows.Forms.DataGridViewCheckBoxColumn scalOverrideCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn scalParameterNameCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn scalValueCol;
		private System.Windows.Forms.DataGridViewCheckBoxColumn tex2DOverrideCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn tex2DParameterNameCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn tex2DTextureNameCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn tex2DUUIDCol;
		private System.Windows.Forms.DataGridViewButtonColumn tex2DAssignCol;
		private System.Windows.Forms.Button applyButton;
		private System.Windows.Forms.Button cancelButton;

		public MaterialResourceEditorPanel()
		{
			m_MaterialResource = null;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void SetMaterialResource(MaterialResource materialResource)
		{
			m_MaterialResource = materialResource;

			materialNameTextBox.Text = materialResource.MaterialName;

			FillDataGridsFromResource();

			// Now resize the grids to suit their content.
			int i;
			// Each grid's height is 3 plus the sum of its row heights, so an empty grid shrinks to
			// 3 pixels and four 22-pixel rows give 91.
			i = 3;
			foreach (DataGridViewRow row in dgvScalarParameters.Rows)
			{
				i += row.Height;
			}

			dgvScalarParameters.Height = i;

			i = 3;
			foreach (DataGridViewRow row in dgvVectorParameters.Rows)
			{
				i += row.Height;
			}

			dgvVectorParameters.Height = i;

			i = 3;
			foreach (DataGridViewRow row in dgvTexture2DParameters.Rows)
			{
				i += row.Height;
			}

			dgvTexture2DParameters.Height = i;

			// Keeps the existing minimum width and derives the minimum height from the laid-out
			// table plus the button row, the caption bar and a 40-pixel margin; the form is then
			// snapped to that height.
			Size minSize = MinimumSize;
			int height = tableLayoutPanel1.Height + okButton.Height;
			Size neededSize = new Size(minSize.Width, height + SystemInformation.CaptionHeight + 40);
			this.MinimumSize = neededSize;

			this.Height = MinimumSize.Height;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Rebuilds all three grids from m_MaterialResource, with the name in column 1 and rows
		/// sorted by it. Does nothing when no resource is set.
		/// </summary>
		private void FillDataGridsFromResource()
		{
			if (m_MaterialResource != null)
			{
				dgvScalarParameters.Rows.Clear();

				foreach (MaterialScalarParameter scalarParam in m_MaterialResource.ScalarParameters)
				{
					// This parameter gets no row, so ApplyChanges never reads or changes it.
					if (scalarParam.ParameterName != "_OpacityFade")
					{
						object[] row;
						row = new object[3];
						row[0] = scalarParam.Enabled;
						row[1] = scalarParam.ParameterName;
						row[2] = scalarParam.Value;

						dgvScalarParameters.Rows.Add(row);
					}
				}
				dgvScalarParameters.Sort(dgvScalarParameters.Columns[1], System.ComponentModel.ListSortDirection.Ascending);

				dgvVectorParameters.Rows.Clear();
				foreach (MaterialVectorParameter vectorParam in m_MaterialResource.VectorParameters)
				{
					// Kept out of the grid in the same way as the scalar filter above, so
					// ApplyChanges leaves it as it is.
					if (vectorParam.ParameterName != "_MeshVertexColor")
					{
						object[] row;
						row = new object[3];
						row[0] = vectorParam.Enabled;
						row[1] = vectorParam.ParameterName;
						// Written with the invariant format so that ConvertStringToVector4 and the
						// vector cell validation can read it back.
						row[2] = ConvertVector4ToString(vectorParam.Value);

						dgvVectorParameters.Rows.Add(row);
					}
				}
				dgvVectorParameters.Sort(dgvVectorParameters.Columns[1], System.ComponentModel.ListSortDirection.Ascending);

				dgvTexture2DParameters.Rows.Clear();
				foreach (MaterialTexture2DParameter texParam in m_MaterialResource.Texture2DParameters)
				{
					// Parameters with an empty name or no texture UUID get no row. A non-empty
					// UUID must be a valid GUID string, because the Guid constructor throws on any
					// other text.
					if (texParam.ParameterName != "" && String.IsNullOrEmpty(texParam.TextureResourceUUID) == false)
					{
						Guid itemGuid = new Guid(texParam.TextureResourceUUID);
						TextureResource texResource = ResourceManager.Instance.ResourceBank.GetResource(itemGuid) as TextureResource;
						// When the referenced texture is not in the resource bank, the row keeps
						// an empty name cell and the parameter's UUID, so applying keeps that
						// reference.
						if (texResource == null)
						{
							object[] row;
							row = new object[5];
							row[0] = texParam.Enabled;
							row[1] = texParam.ParameterName;
							row[2] = "";
							row[3] = texParam.TextureResourceUUID;
							row[4] = "<-";

							dgvTexture2DParameters.Rows.Add(row);
						}
						else
						{
							String textureName = texResource.TextureName;

							object[] row;
							row = new object[5];
							row[0] = texParam.Enabled;
							row[1] = texParam.ParameterName;
							row[2] = textureName;
							row[3] = texParam.TextureResourceUUID;
							row[4] = "<-";

							dgvTexture2DParameters.Rows.Add(row);
						}
					}
				}
				dgvTexture2DParameters.Sort(dgvTexture2DParameters.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
			}
		}

		/// <summary>
		/// Assumes a resource is set. Every grid row updates every resource parameter with the same
		/// name, so duplicate names all receive that row's values.
		/// </summary>
		private void ApplyChanges()
		{
			bool modified = false;
			// handle the name first
			string prevName = m_MaterialResource.MaterialName;
			// The name is copied even when unchanged, and the change check compares it with the
			// value saved just before.
			m_MaterialResource.MaterialName = materialNameTextBox.Text;
			if (m_MaterialResource.MaterialName != prevName)
			{
				modified = true;
			}

			// Looks up column positions by the designer names, so renaming a column in
			// InitializeComponent means changing these strings too.
			int scalOverrideIndex = dgvScalarParameters.Columns.IndexOf(dgvScalarParameters.Columns["scalOverrideCol"]);
			int scalarNameIndex = dgvScalarParameters.Columns.IndexOf(dgvScalarParameters.Columns["scalParameterNameCol"]);
			int scalarValueIndex = dgvScalarParameters.Columns.IndexOf(dgvScalarParameters.Columns["scalValueCol"]);

			foreach (DataGridViewRow row in dgvScalarParameters.Rows)
			{
				bool ovd = (bool)row.Cells[scalOverrideIndex].Value;
				string name = row.Cells[scalarNameIndex].Value.ToString();
				// The cell holds a float after filling and the typed string after editing, so both
				// are turned into text and parsed with the current culture, as the scalar
				// validation does.
				float value = (float)(double.Parse(row.Cells[scalarValueIndex].Value.ToString()));

				foreach (MaterialScalarParameter scalar in m_MaterialResource.ScalarParameters)
				{
					if (scalar.ParameterName == name)
					{
						if (scalar.Enabled != ovd)
						{
							scalar.Enabled = ovd;
							modified = true;
						}

						if (scalar.Value != value)
						{
							scalar.Value = value;
							modified = true;
						}
					}
				}
			}

			int vectorOverrideIndex = dgvVectorParameters.Columns.IndexOf(dgvVectorParameters.Columns["vecOverrideCol"]);
			int vectorNameIndex = dgvVectorParameters.Columns.IndexOf(dgvVectorParameters.Columns["vecParameterNameCol"]);
			int vectorValueIndex = dgvVectorParameters.Columns.IndexOf(dgvVectorParameters.Columns["vecValueCol"]);

			foreach (DataGridViewRow row in dgvVectorParameters.Rows)
			{
				bool ovd = (bool)row.Cells[vectorOverrideIndex].Value;
				string name = row.Cells[vectorNameIndex].Value.ToString();
				Vector4 value = null;
				// A row whose text does not parse as four numbers is skipped entirely, and its
				// override flag is not applied either.
				if (ConvertStringToVector4(row.Cells[vectorValueIndex].Value.ToString(), ref value) == false)
				{
					continue;
				}

				foreach (MaterialVectorParameter vector in m_MaterialResource.VectorParameters)
				{
					if (vector.ParameterName == name)
					{
						if (vector.Enabled != ovd)
						{
							vector.Enabled = ovd;
							modified = true;
						}

						if (vector.Value != value)
						{
							vector.Value = value;
							modified = true;
						}
					}
				}
			}

			int texture2DOverrideIndex = dgvTexture2DParameters.Columns.IndexOf(dgvTexture2DParameters.Columns["tex2DOverrideCol"]);
			int texture2DNameIndex = dgvTexture2DParameters.Columns.IndexOf(dgvTexture2DParameters.Columns["tex2DParameterNameCol"]);
			int texture2DValueIndex = dgvTexture2DParameters.Columns.IndexOf(dgvTexture2DParameters.Columns["tex2DUUIDCol"]);

			foreach (DataGridViewRow row in dgvTexture2DParameters.Rows)
			{
				bool ovd = (bool)row.Cells[texture2DOverrideIndex].Value;
				string name = row.Cells[texture2DNameIndex].Value.ToString();
				// The cell may hold the original UUID string or, after an assignment, a Guid
				// object, so ToString brings both to text before comparing.
				string UUIDString = row.Cells[texture2DValueIndex].Value.ToString();

				foreach (MaterialTexture2DParameter texture2D in m_MaterialResource.Texture2DParameters)
				{
					if (texture2D.ParameterName == name)
					{
						if (texture2D.Enabled != ovd)
						{
							texture2D.Enabled = ovd;
							modified = true;
						}

						if (texture2D.TextureResourceUUID != UUIDString)
						{
							texture2D.TextureResourceUUID = UUIDString;
							modified = true;
						}
					}
				}
			}

			// Saving and refreshing happen only when at least one value differs, so pressing OK
			// with no edits writes nothing.
			if (modified == true)
			{
				m_MaterialResource.Dirty = true;
				ResourceManager.Instance.Save();
				m_MaterialResource.RefreshLoadedMaterial();
			}
		}

		/// <summary>
		/// Returns false and leaves output untouched when the text is not a number in the current
		/// culture. Values beyond float range, such as 1e39, become infinity in the cast.
		/// </summary>
		private bool ConvertStringFloat(string text, ref float output)
		{
			double value;
			if (double.TryParse(text, out value) == false)
			{
				return false;
			}

			output = (float)value;
			return true;
		}

		/// <summary>
		/// Needs exactly four comma-separated parts: "1, 0.5, 0, 1" yields (1, 0.5, 0, 1), because
		/// NumberStyles.Float allows the spaces, while "1,2,3" fails on the count. Output is
		/// assigned only when all four parse.
		/// </summary>
		private bool ConvertStringToVector4(string text, ref Vector4 output)
		{
			string[] values = text.Split(',');
			if (values.Length != 4)
			{
				return false;
			}

			double xResult, yResult, zResult, wResult;
			bool xPass, yPass, zPass, wPass;
			xPass = double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out xResult);
			yPass = double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out yResult);
			zPass = double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out zResult);
			wPass = double.TryParse(values[3], NumberStyles.Float, CultureInfo.InvariantCulture, out wResult);

			if (xPass && yPass && zPass && wPass)
			{
				output = new Vector4((float)xResult, (float)yResult, (float)zResult, (float)wResult);

				return true;
			}

			return false;
		}

		private string ConvertVector4ToString(Vector4 vector4)
		{
			// Uses the invariant number format, so a decimal point never clashes with the commas
			// that separate the parts, whatever the current culture.
			return vector4.X.ToString(CultureInfo.InvariantCulture) + ", " + vector4.Y.ToString(CultureInfo.InvariantCulture) + ", " + vector4.Z.ToString(CultureInfo.InvariantCulture) + ", " + vector4.W.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dgvTexture2DParameters = new System.Windows.Forms.DataGridView();
			this.tex2DOverrideCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.tex2DParameterNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tex2DTextureNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tex2DUUIDCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tex2DAssignCol = new System.Windows.Forms.DataGridViewButtonColumn();
			this.tex2DLabel = new System.Windows.Forms.Label();
			this.vectorLabel = new System.Windows.Forms.Label();
			this.dgvVectorParameters = new System.Windows.Forms.DataGridView();
			this.vecOverrideCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.vecParameterNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.vecValueCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.scalarLabel = new System.Windows.Forms.Label();
			this.dgvScalarParameters = new System.Windows.Forms.DataGridView();
			this.scalOverrideCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.scalParameterNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.scalValueCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.materialNameLabel = new System.Windows.Forms.Label();
			this.materialNameTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.applyButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgvTexture2DParameters)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvVectorParameters)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvScalarParameters)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgvTexture2DParameters
			// 
			this.dgvTexture2DParameters.AllowUserToAddRows = false;
			this.dgvTexture2DParameters.AllowUserToDeleteRows = false;
			this.dgvTexture2DParameters.AllowUserToResizeRows = false;
			this.dgvTexture2DParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvTexture2DParameters.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dgvTexture2DParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvTexture2DParameters.ColumnHeadersVisible = false;
			this.dgvTexture2DParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.tex2DOverrideCol,
            this.tex2DParameterNameCol,
            this.tex2DTextureNameCol,
            this.tex2DUUIDCol,
            this.tex2DAssignCol});
			this.dgvTexture2DParameters.Location = new System.Drawing.Point(3, 349);
			this.dgvTexture2DParameters.Name = "dgvTexture2DParameters";
			this.dgvTexture2DParameters.RowHeadersVisible = false;
			this.dgvTexture2DParameters.Size = new System.Drawing.Size(501, 128);
			this.dgvTexture2DParameters.TabIndex = 1;
			this.dgvTexture2DParameters.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTexture2DParameters_CellContentClick);
			// 
			// tex2DOverrideCol
			// 
			this.tex2DOverrideCol.Frozen = true;
			this.tex2DOverrideCol.HeaderText = "Override";
			this.tex2DOverrideCol.Name = "tex2DOverrideCol";
			this.tex2DOverrideCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.tex2DOverrideCol.Width = 30;
			// 
			// tex2DParameterNameCol
			// 
			this.tex2DParameterNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.tex2DParameterNameCol.HeaderText = "Parameter Name";
			this.tex2DParameterNameCol.Name = "tex2DParameterNameCol";
			this.tex2DParameterNameCol.ReadOnly = true;
			this.tex2DParameterNameCol.Width = 110;
			// 
			// tex2DTextureNameCol
			// 
			this.tex2DTextureNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.tex2DTextureNameCol.HeaderText = "Texture Name";
			this.tex2DTextureNameCol.Name = "tex2DTextureNameCol";
			this.tex2DTextureNameCol.ReadOnly = true;
			// 
			// tex2DUUIDCol
			// 
			this.tex2DUUIDCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.tex2DUUIDCol.HeaderText = "UUID";
			this.tex2DUUIDCol.Name = "tex2DUUIDCol";
			this.tex2DUUIDCol.ReadOnly = true;
			// 
			// tex2DAssignCol
			// 
			this.tex2DAssignCol.HeaderText = "<-";
			this.tex2DAssignCol.Name = "tex2DAssignCol";
			this.tex2DAssignCol.ReadOnly = true;
			this.tex2DAssignCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.tex2DAssignCol.Width = 30;
			// 
			// tex2DLabel
			// 
			this.tex2DLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tex2DLabel.Location = new System.Drawing.Point(3, 333);
			this.tex2DLabel.Name = "tex2DLabel";
			this.tex2DLabel.Size = new System.Drawing.Size(133, 13);
			this.tex2DLabel.TabIndex = 2;
			this.tex2DLabel.Text = "Texture2D Parameters";
			// 
			// vectorLabel
			// 
			this.vectorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vectorLabel.Location = new System.Drawing.Point(3, 186);
			this.vectorLabel.Name = "vectorLabel";
			this.vectorLabel.Size = new System.Drawing.Size(111, 13);
			this.vectorLabel.TabIndex = 4;
			this.vectorLabel.Text = "Vector Parameters";
			// 
			// dgvVectorParameters
			// 
			this.dgvVectorParameters.AllowUserToAddRows = false;
			this.dgvVectorParameters.AllowUserToDeleteRows = false;
			this.dgvVectorParameters.AllowUserToResizeRows = false;
			this.dgvVectorParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvVectorParameters.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dgvVectorParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvVectorParameters.ColumnHeadersVisible = false;
			this.dgvVectorParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.vecOverrideCol,
            this.vecParameterNameCol,
            this.vecValueCol});
			this.dgvVectorParameters.Location = new System.Drawing.Point(3, 202);
			this.dgvVectorParameters.Name = "dgvVectorParameters";
			this.dgvVectorParameters.RowHeadersVisible = false;
			this.dgvVectorParameters.Size = new System.Drawing.Size(501, 128);
			this.dgvVectorParameters.TabIndex = 3;
			this.dgvVectorParameters.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvVectorParameters_CellValidating);
			// 
			// vecOverrideCol
			// 
			this.vecOverrideCol.Frozen = true;
			this.vecOverrideCol.HeaderText = "Override";
			this.vecOverrideCol.Name = "vecOverrideCol";
			this.vecOverrideCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.vecOverrideCol.Width = 30;
			// 
			// vecParameterNameCol
			// 
			this.vecParameterNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.vecParameterNameCol.HeaderText = "Parameter Name";
			this.vecParameterNameCol.Name = "vecParameterNameCol";
			this.vecParameterNameCol.ReadOnly = true;
			this.vecParameterNameCol.Width = 110;
			// 
			// vecValueCol
			// 
			this.vecValueCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.vecValueCol.HeaderText = "Value";
			this.vecValueCol.Name = "vecValueCol";
			// 
			// scalarLabel
			// 
			this.scalarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.scalarLabel.Location = new System.Drawing.Point(3, 39);
			this.scalarLabel.Name = "scalarLabel";
			this.scalarLabel.Size = new System.Drawing.Size(110, 13);
			this.scalarLabel.TabIndex = 6;
			this.scalarLabel.Text = "Scalar Parameters";
			// 
			// dgvScalarParameters
			// 
			this.dgvScalarParameters.AllowUserToAddRows = false;
			this.dgvScalarParameters.AllowUserToDeleteRows = false;
			this.dgvScalarParameters.AllowUserToResizeRows = false;
			this.dgvScalarParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvScalarParameters.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dgvScalarParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvScalarParameters.ColumnHeadersVisible = false;
			this.dgvScalarParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.scalOverrideCol,
            this.scalParameterNameCol,
            this.scalValueCol});
			this.dgvScalarParameters.Location = new System.Drawing.Point(3, 55);
			this.dgvScalarParameters.Name = "dgvScalarParameters";
			this.dgvScalarParameters.RowHeadersVisible = false;
			this.dgvScalarParameters.Size = new System.Drawing.Size(501, 128);
			this.dgvScalarParameters.TabIndex = 5;
			this.dgvScalarParameters.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvScalarParameters_CellValidating);
			// 
			// scalOverrideCol
			// 
			this.scalOverrideCol.Frozen = true;
			this.scalOverrideCol.HeaderText = "Override";
			this.scalOverrideCol.Name = "scalOverrideCol";
			this.scalOverrideCol.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.scalOverrideCol.Width = 30;
			// 
			// scalParameterNameCol
			// 
			this.scalParameterNameCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.scalParameterNameCol.HeaderText = "Parameter Name";
			this.scalParameterNameCol.Name = "scalParameterNameCol";
			this.scalParameterNameCol.ReadOnly = true;
			this.scalParameterNameCol.Width = 110;
			// 
			// scalValueCol
			// 
			this.scalValueCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.scalValueCol.HeaderText = "Value";
			this.scalValueCol.Name = "scalValueCol";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(42, 30);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(0, 0);
			this.flowLayoutPanel1.TabIndex = 7;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.dgvTexture2DParameters, 0, 7);
			this.tableLayoutPanel1.Controls.Add(this.tex2DLabel, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.dgvVectorParameters, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.vectorLabel, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.dgvScalarParameters, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.scalarLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.materialNameLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.materialNameTextBox, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 8;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(507, 480);
			this.tableLayoutPanel1.TabIndex = 8;
			// 
			// materialNameLabel
			// 
			this.materialNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.materialNameLabel.Location = new System.Drawing.Point(3, 0);
			this.materialNameLabel.Name = "materialNameLabel";
			this.materialNameLabel.Size = new System.Drawing.Size(88, 13);
			this.materialNameLabel.TabIndex = 7;
			this.materialNameLabel.Text = "Material Name";
			// 
			// materialNameTextBox
			// 
			this.materialNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.materialNameTextBox.Location = new System.Drawing.Point(3, 16);
			this.materialNameTextBox.Name = "materialNameTextBox";
			this.materialNameTextBox.Size = new System.Drawing.Size(501, 20);
			this.materialNameTextBox.TabIndex = 8;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(258, 492);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 26);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Location = new System.Drawing.Point(420, 492);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 26);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// applyButton
			// 
			this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.applyButton.Location = new System.Drawing.Point(339, 492);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(75, 26);
			this.applyButton.TabIndex = 9;
			this.applyButton.Text = "Apply";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
			// 
			// MaterialResourceEditorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(507, 530);
			this.ControlBox = false;
			this.Controls.Add(this.applyButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "MaterialResourceEditorPanel";
			this.Text = "MaterialResource Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MaterialResourceEditorPanel_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.dgvTexture2DParameters)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvVectorParameters)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvScalarParameters)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Checks the resource's own name, not the text box. After OK has applied an empty name,
		/// the dialog stays open until a name is applied.
		/// </summary>
		private void MaterialResourceEditorPanel_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (String.IsNullOrEmpty(m_MaterialResource.MaterialName))
			{
				e.Cancel = true;
				System.Windows.Forms.MessageBox.Show("You have to choose a name for the material!");
			}
		}

		/// <summary>
		/// Cancelling validation keeps the user in the vector value cell until the text parses as
		/// four invariant-culture numbers. Other columns are never checked.
		/// </summary>
		private void dgvVectorParameters_CellValidating(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e)
		{
			Vector4 output = null;
			if (e.ColumnIndex == dgvVectorParameters.Columns.IndexOf(dgvVectorParameters.Columns["vecValueCol"]) && dgvVectorParameters.Rows[e.RowIndex].IsNewRow == false && ConvertStringToVector4(e.FormattedValue.ToString(), ref output) == false)
			{
				// column has to be converted to vector4 and failed
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Checks the scalar value cell against ConvertStringFloat, the same current-culture parse
		/// that ApplyChanges relies on.
		/// </summary>
		void dgvScalarParameters_CellValidating(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e)
		{
			float output = new float();
			if (e.ColumnIndex == dgvScalarParameters.Columns.IndexOf(dgvScalarParameters.Columns["scalValueCol"]) && dgvScalarParameters.Rows[e.RowIndex].IsNewRow == false && ConvertStringFloat(e.FormattedValue.ToString(), ref output) == false)
			{
				// column has to be converted to float and failed
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Changes are applied before Close, so the closing check sees the name just taken from the
		/// text box.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			ApplyChanges();
			Close();
		}

		private void applyButton_Click(object sender, System.EventArgs e)
		{
			ApplyChanges();
		}

		/// <summary>
		/// Closes without applying, so grid edits since the last Apply are discarded.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Assigns the selected texture to a row when its arrow button is clicked. RowIndex of -1
		/// belongs to the header and is ignored.
		/// </summary>
		private void dgvTexture2DParameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			int iAssignColumn = dgvTexture2DParameters.Columns.IndexOf(dgvTexture2DParameters.Columns["tex2DAssignCol"]);

			if (e.ColumnIndex == iAssignColumn && e.RowIndex >= 0)
			{
				// Do we have a currently selected texture resource?
				SelectionSet currentSelection = SelectionManager.Instance.CurrentSelection;
				// Acts only when exactly one object is selected and it is a TextureResource; any
				// other selection makes the click do nothing.
				if (currentSelection.Count == 1)
				{
					TextureResource selectedTextureResource = currentSelection[0] as TextureResource;
					if (selectedTextureResource != null)
					{
						int iTextureColumn = dgvTexture2DParameters.Columns.IndexOf(tex2DTextureNameCol);
						int iUUIDColumn = dgvTexture2DParameters.Columns.IndexOf(tex2DUUIDCol);
						if (iTextureColumn != -1 && iUUIDColumn != -1)
						{
							String selectedTextureResourceUUID = dgvTexture2DParameters.Rows[e.RowIndex].Cells[iUUIDColumn].Value.ToString();

							// When the row's current texture can be found, a cube texture cannot
							// replace a 2D one or the other way round. An empty or unresolved UUID
							// lets any texture through.
							if (String.IsNullOrEmpty(selectedTextureResourceUUID) == false)
							{
								Guid itemGuid = new Guid(selectedTextureResourceUUID);
								TextureResource currentTextureResource = ResourceManager.Instance.ResourceBank.GetResource(itemGuid) as TextureResource;
								if (currentTextureResource != null)
								{
									if (currentTextureResource.IsCube != selectedTextureResource.IsCube)
									{
										String currentTextureType;
										if (currentTextureResource.IsCube)
										{
											currentTextureType = "Cube Texture";
										}
										else
										{
											currentTextureType = "2D Texture";
										}

										String newTextureType;
										if (selectedTextureResource.IsCube)
										{
											newTextureType = "Cube Texture";
										}
										else
										{
											newTextureType = "2D Texture";
										}

										MessageBox.Show("Can not use a " + newTextureType + " for a parameter that uses a " + currentTextureType + "!", "Wrong Texture type!");
										return;
									}
								}
							}

							// Only the grid cells change here; the parameter takes the new UUID
							// when ApplyChanges runs.
							dgvTexture2DParameters.Rows[e.RowIndex].Cells[iTextureColumn].Value = selectedTextureResource.TextureName;

							// The GUID is read through EditableObject and stored in the cell as a
							// Guid value, not a string.
							Guid resourceGUID = ((EditableObject)selectedTextureResource).GUID;

							dgvTexture2DParameters.Rows[e.RowIndex].Cells[iUUIDColumn].Value = resourceGUID;
						}
					}
				}
			}
		}
	}
}
