/*
 * Shows a dockable panel whose whole client area is one borderless property grid, exposed through
 * PropertyGrid so callers can fill it; closing hides the panel rather than destroying it.
 */
using AlnoTix;

namespace LSMaterialPlugin
{
    public class NodePropertiesPanel : DockContent
    {
        private VisualHint.SmartPropertyGrid.PropertyGrid SelectedNodePropertyGrid;
        private System.ComponentModel.Container components;

        public NodePropertiesPanel()
        {
            try
            {
                InitializeComponent();
                HideOnClose = true;
            }
            catch
            {
                // If building the controls fails, the partly created form is disposed before the
                // exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }

        public VisualHint.SmartPropertyGrid.PropertyGrid PropertyGrid
        {
            get { return SelectedNodePropertyGrid; }
        }

        private void InternalDispose()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            VisualHint.SmartPropertyGrid.PropertyGrid propertyGrid;

            SelectedNodePropertyGrid = propertyGrid = new VisualHint.SmartPropertyGrid.PropertyGrid();
            ((System.ComponentModel.ISupportInitialize)(this.SelectedNodePropertyGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // SelectedNodePropertyGrid
            // 
            this.SelectedNodePropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SelectedNodePropertyGrid.CommentsHeight = 80;
            this.SelectedNodePropertyGrid.CommentsVisibility = true;
            this.SelectedNodePropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SelectedNodePropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.SelectedNodePropertyGrid.Name = "SelectedNodePropertyGrid";
            this.SelectedNodePropertyGrid.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
            this.SelectedNodePropertyGrid.PropertyValueBackColor = System.Drawing.SystemColors.Window;
            this.SelectedNodePropertyGrid.Size = new System.Drawing.Size(556, 320);
            this.SelectedNodePropertyGrid.TabIndex = 2;
            this.SelectedNodePropertyGrid.Text = "SelectedNodePropertyGrid";
            // 
            // NodePropertiesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(556, 320);
            this.Controls.Add(this.SelectedNodePropertyGrid);
            this.Name = "NodePropertiesPanel";
            this.Text = "Node Properties";
            ((System.ComponentModel.ISupportInitialize)(this.SelectedNodePropertyGrid)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // On explicit disposal the owned components go first, and the finally block still runs
            // the base disposal if that throws.
            if (disposing)
            {
                try
                {
                    InternalDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
