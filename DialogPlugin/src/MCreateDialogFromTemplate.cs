/*
 * A Windows Forms dialog loads a template through a factory, lists the template's parameters in a
 * two-column grid for the user to fill in, and then builds a dialog from those values. The caller
 * constructs the form, calls InitFromTemplate, and shows the form only if that call returns true.
 * After the form closes with OK, the caller reads Dialog. The Finish button closes the form only
 * when every parameter row has a non-blank value. Each Value combo offers the available tags from
 * the plugin interface, sorted, after one blank entry.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Windows.Forms;

using AlnoTix;

namespace AlreRio
{
    public class MCreateDialogFromTemplate : Form
    {
        public MCreateDialogFromTemplate()
        {
            // If InitializeComponent throws, the partly built form is disposed before the
            // exception is rethrown, so the half-created controls are released.
            try
            {
                InitializeComponent();
                m_Template = null;
                m_NoParameters = true;
            }
            catch
            {
                base.Dispose( true );
                throw;
            }
        }

        public bool InitFromTemplate( IDialogPluginInterface interf, IDialogTemplateFactory fact, string fileName, bool import )
        {
            // The flag is reset on every call, so a form that is initialised again reports
            // parameters only for the latest template.
            m_NoParameters = true;

            // Import mode and create mode share the same parameter grid; they differ only in the
            // header labels and the caption they show.
            if( import )
            {
                m_TextHeader.Visible = false;
                m_TextContents.Visible = false;
                m_ImportHeader.Visible = true;
                m_ImportContents.Visible = true;
                this.Text = "Import Dialog Template";
            }
            else
            {
                m_TextHeader.Visible = true;
                m_TextContents.Visible = true;
                m_ImportHeader.Visible = false;
                m_ImportContents.Visible = false;
                this.Text = "Create Dialog From Template";
            }

            this.m_Interface = interf;
            var templ = fact.LoadTemplate( fileName );
            // A null template makes the method return false and leaves m_Template as it was, which
            // is null after construction.
            if( templ != null )
            {
                m_Template = templ;
                var prms = new List<MTemplateParamInfo>();
                templ.GetTemplateParameters( prms );

                if( prms.Count != 0 )
                {
                    m_NoParameters = false;
                    foreach( var param in prms )
                    {
                        var pi = param;
                        // The Param cell holds the MTemplateParamInfo object itself, and Dialog
                        // casts it back from the cell. The Value cell starts as an empty string.
                        m_TemplateParams.Rows.Add( new Object[] { param, "" } );

                        // A parameter with no flag category gets a plain text cell instead of the
                        // column's combo cell, so the user can type any text for it.
                        if( string.IsNullOrEmpty( pi.m_FlagCategory ) )
                            m_TemplateParams.Rows[m_TemplateParams.RowCount - 1].Cells["Value"] = new DataGridViewTextBoxCell( );
                    }

                    m_TemplateParams.PerformLayout();

                    m_NoParamsText.Visible = false;
                    m_TemplateParams.Visible = true;

                    List<string> tags = new List<string>( );
                    m_Interface.GetAvailableTagList( tags );
                    this.Value.Items.Clear();
                    // The blank first item matches the empty string that each combo cell starts
                    // with.
                    this.Value.Items.Add( "" );
                    tags.Sort();
                    foreach (var tag in tags)
                    {
                        this.Value.Items.Add(tag);
                    }
                }
                else
                {
                    m_TemplateParams.Visible = false;
                    m_NoParamsText.Visible = true;
                }

                return true;
            }
            else return false;
        }

        public IDialog Dialog
        {
            get
            {
                // Keys are the parameter objects taken from the rows. The indexer overwrites
                // rather than throws on a repeated key. m_Template must be set by a successful
                // InitFromTemplate, or this getter dereferences null.
                var unassignedParams = new System.Collections.Generic.Dictionary<MTemplateParamInfo, string>();

                foreach( System.Windows.Forms.DataGridViewRow param in m_TemplateParams.Rows )
                {
                    if( !param.IsNewRow )
                        unassignedParams[(MTemplateParamInfo)param.Cells["Param"].Value] = (string)param.Cells["Value"].Value;
                }

                return m_Template.Instantiate( unassignedParams );
            }
        }

        private IDialogPluginInterface m_Interface;
        private IDialogTemplate m_Template;
        private bool m_NoParameters;

        /// <summary>
        /// This is true only after InitFromTemplate has loaded a template that reports at least one
        /// parameter.
        /// </summary>
        public bool HasTemplateParameters { get { return !m_NoParameters; } }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button m_Cancel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox m_ParamContainer;
        private System.Windows.Forms.DataGridView m_TemplateParams;
        private System.Windows.Forms.Label m_TextHeader;
        private System.Windows.Forms.Label m_NoParamsText;
        private System.Windows.Forms.DataGridViewTextBoxColumn Param;
        private System.Windows.Forms.DataGridViewComboBoxColumn Value;
        private System.Windows.Forms.Label m_TextContents;
        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.Label m_ImportContents;
        private System.Windows.Forms.Label m_ImportHeader;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The designer container, which also owns the error provider, is disposed only on an
        /// explicit dispose.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent( )
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_ImportContents = new System.Windows.Forms.Label();
            this.m_ImportHeader = new System.Windows.Forms.Label();
            this.m_TextContents = new System.Windows.Forms.Label();
            this.m_TextHeader = new System.Windows.Forms.Label();
            this.m_ParamContainer = new System.Windows.Forms.GroupBox();
            this.m_NoParamsText = new System.Windows.Forms.Label();
            this.m_TemplateParams = new System.Windows.Forms.DataGridView();
            this.Param = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.m_ParamContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TemplateParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(480, 320);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_Cancel);
            this.panel1.Controls.Add(this.m_OK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 295);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(480, 25);
            this.panel1.TabIndex = 1;
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Cancel.CausesValidation = false;
            this.m_Cancel.Location = new System.Drawing.Point(402, 1);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 1;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            this.m_Cancel.Click += new System.EventHandler(this.m_Cancel_Click);
            // 
            // m_OK
            // 
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OK.Location = new System.Drawing.Point(321, 1);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 0;
            this.m_OK.Text = "Finish";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new System.EventHandler(this.m_OK_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.m_ImportContents);
            this.panel2.Controls.Add(this.m_ImportHeader);
            this.panel2.Controls.Add(this.m_TextContents);
            this.panel2.Controls.Add(this.m_TextHeader);
            this.panel2.Controls.Add(this.m_ParamContainer);
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(474, 276);
            this.panel2.TabIndex = 2;
            // 
            // m_ImportContents
            // 
            this.m_ImportContents.Location = new System.Drawing.Point(3, 26);
            this.m_ImportContents.Name = "m_ImportContents";
            this.m_ImportContents.Size = new System.Drawing.Size(442, 27);
            this.m_ImportContents.TabIndex = 5;
            this.m_ImportContents.Text = "Hit Finish to import this template. If there are any template parameters, assign values first";
            // 
            // m_ImportHeader
            // 
            this.m_ImportHeader.AutoSize = true;
            this.m_ImportHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ImportHeader.Location = new System.Drawing.Point(2, 6);
            this.m_ImportHeader.Name = "m_ImportHeader";
            this.m_ImportHeader.Size = new System.Drawing.Size(125, 20);
            this.m_ImportHeader.TabIndex = 4;
            this.m_ImportHeader.Text = "Import Template";
            // 
            // m_TextContents
            // 
            this.m_TextContents.Location = new System.Drawing.Point(3, 26);
            this.m_TextContents.Name = "m_TextContents";
            this.m_TextContents.Size = new System.Drawing.Size(471, 27);
            this.m_TextContents.TabIndex = 3;
            this.m_TextContents.Text = "Hit Finish to create a new dialog based on this template. If there are any template parameters, assign values first";
            // 
            // m_TextHeader
            // 
            this.m_TextHeader.AutoSize = true;
            this.m_TextHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TextHeader.Location = new System.Drawing.Point(2, 6);
            this.m_TextHeader.Name = "m_TextHeader";
            this.m_TextHeader.Size = new System.Drawing.Size(106, 20);
            this.m_TextHeader.TabIndex = 2;
            this.m_TextHeader.Text = "Create Dialog";
            // 
            // m_ParamContainer
            // 
            this.m_ParamContainer.Controls.Add(this.m_NoParamsText);
            this.m_ParamContainer.Controls.Add(this.m_TemplateParams);
            this.m_ParamContainer.Location = new System.Drawing.Point(0, 59);
            this.m_ParamContainer.Name = "m_ParamContainer";
            this.m_ParamContainer.Size = new System.Drawing.Size(474, 217);
            this.m_ParamContainer.TabIndex = 1;
            this.m_ParamContainer.TabStop = false;
            this.m_ParamContainer.Text = "Parameters";
            // 
            // m_NoParamsText
            // 
            this.m_NoParamsText.AutoSize = true;
            this.m_NoParamsText.Location = new System.Drawing.Point(129, 95);
            this.m_NoParamsText.Name = "m_NoParamsText";
            this.m_NoParamsText.Size = new System.Drawing.Size(182, 13);
            this.m_NoParamsText.TabIndex = 1;
            this.m_NoParamsText.Text = "Template has no defined parameters.";
            this.m_NoParamsText.Visible = false;
            // 
            // m_TemplateParams
            // 
            this.m_TemplateParams.AllowUserToAddRows = false;
            this.m_TemplateParams.AllowUserToDeleteRows = false;
            this.m_TemplateParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_TemplateParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Param,
            this.Value});
            this.m_TemplateParams.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.m_TemplateParams.Location = new System.Drawing.Point(40, 19);
            this.m_TemplateParams.Name = "m_TemplateParams";
            this.m_TemplateParams.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_TemplateParams.Size = new System.Drawing.Size(396, 164);
            this.m_TemplateParams.TabIndex = 0;
            this.m_TemplateParams.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.m_TemplateParams_EditingControlShowing);
            // 
            // Param
            // 
            this.Param.HeaderText = "Name";
            this.Param.Name = "Param";
            this.Param.ReadOnly = true;
            // 
            // Value
            // 
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // MCreateDialogFromTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 320);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MCreateDialogFromTemplate";
            this.Text = "Create Dialog From Template";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.m_ParamContainer.ResumeLayout(false);
            this.m_ParamContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TemplateParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        private void m_Cancel_Click( object sender, EventArgs e )
        {
            this.DialogResult = DialogResult.Cancel;
            Close( );
        }

        /// <summary>
        /// The form closes with OK only when validation passes. Otherwise it stays open with the
        /// error icon set on the grid.
        /// </summary>
        private void m_OK_Click( object sender, EventArgs e )
        {
            this.Focus( );

            if( CheckIfValid( ) )
            {
                this.DialogResult = DialogResult.OK;
                Close( );
            }
        }

        /// <summary>
        /// The check stops at the first row whose value is null, empty or whitespace, sets the
        /// error, and returns false. For example, with values "a" and " ", the second row fails. An
        /// empty grid, or one where every row is filled, clears the error and passes.
        /// </summary>
        private bool CheckIfValid( )
        {
            if( m_TemplateParams.RowCount != 0 )
            {
                foreach( DataGridViewRow param in m_TemplateParams.Rows )
                {
                    if( param.IsNewRow ) continue;

                    DataGridViewCell cell = param.Cells["Value"];
                    if( cell == null || cell.Value == null || string.IsNullOrWhiteSpace( (string)cell.Value ) )
                    {
                        m_ErrorProvider.SetError( m_TemplateParams, "Not all parameters have a value!" );
                        return false;
                    }
                }
            }

            m_ErrorProvider.SetError( m_TemplateParams, "" );
            return true;
        }

        /// <summary>
        /// When a Value cell opens its combo editor and the row's parameter has the flag category
        /// "Tag", the combo is switched to DropDownList. The user can then only pick from the
        /// listed tags instead of typing free text.
        /// </summary>
        private void m_TemplateParams_EditingControlShowing( object sender, DataGridViewEditingControlShowingEventArgs e )
        {
            var cb = e.Control as System.Windows.Forms.ComboBox;

            var pos = m_TemplateParams.CurrentCellAddress;
            if( pos.X == Value.DisplayIndex )
            {
                if( cb != null )
                {
                    pos = m_TemplateParams.CurrentCellAddress;
                    if( ((MTemplateParamInfo)m_TemplateParams.Rows[pos.Y].Cells["Param"].Value).m_FlagCategory == "Tag" )
                        cb.DropDownStyle = ComboBoxStyle.DropDownList;
                }
            }
        }
    }
}
