/*
 * Hosts three dockable views (alignment, entity and relation) in a panel that fills its parent
 * control. The constructor lays out the panel and calls CreatePanels, which builds the views and
 * shows them in this panel. The alignment view is shown as the document, and the other two are
 * shown with DockState.Unknown. Initialize must follow construction so that all three views get
 * the same AlignmentService, and Reset brings the alignment view to the front and resets each
 * view.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    public class AlignmentPanel : DockPanel
    {
        private AlignmentControl m_AlignmentControl;
        private EntityControl m_EntityControl;
        private RelationControl m_RelationControl;

        public AlignmentPanel(Control parent)
        {
            // Set to true only after every setup step has run. If any step throws, the finally
            // block disposes the half-built panel and the exception still propagates.
            bool isValid = false;

            try
            {
                this.InitializeComponent();
                this.Parent = parent;
                this.Dock = DockStyle.Fill;
                this.BringToFront();
                this.Name = "AlignmentPanel";
                this.CreatePanels();

                isValid = true;
            }
            finally
            {
                if (!isValid)
                {
                    // Calls the base Dispose directly, so this override and ReleaseResources are
                    // skipped during a failed construction.
                    base.Dispose(true);
                }
            }
        }

        public void CreatePanels()
        {
            AlignmentControl alignmentPanel = new AlignmentControl();
            this.m_AlignmentControl = alignmentPanel;
            // These DockAreas let the user float the view or dock it on any edge or in the
            // document area. The same set is used for all three views.
            alignmentPanel.DockAreas = DockAreas.Float | DockAreas.DockBottom | DockAreas.DockTop | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.Document;

            EntityControl entityPanel = new EntityControl();
            this.m_EntityControl = entityPanel;
            entityPanel.DockAreas = DockAreas.Float | DockAreas.DockBottom | DockAreas.DockTop | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.Document;

            RelationControl relationPanel = new RelationControl();
            this.m_RelationControl = relationPanel;
            relationPanel.DockAreas = DockAreas.Float | DockAreas.DockBottom | DockAreas.DockTop | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.Document;

            m_AlignmentControl.Show(this, DockState.Document);
            // Hiding the close button keeps the user from closing views that the fields still
            // reference and that Initialize and Reset call.
            m_AlignmentControl.CloseButtonVisible = false;
            m_AlignmentControl.BringToFront();

            m_EntityControl.Show(this, DockState.Unknown);
            m_EntityControl.CloseButtonVisible = false;
            m_EntityControl.BringToFront();

            m_RelationControl.Show(this, DockState.Unknown);
            m_RelationControl.CloseButtonVisible = false;
            m_RelationControl.BringToFront();
        }

        /// <summary>
        /// Needs CreatePanels to have filled the fields first, which the constructor does. Each
        /// view is given the same service instance.
        /// </summary>
        public void Initialize(AlignmentService service)
        {
            m_AlignmentControl.Initialize(service);
            m_EntityControl.Initialize(service);
            m_RelationControl.Initialize(service);
        }

        public void Reset()
        {
            m_AlignmentControl.BringToFront();
            m_AlignmentControl.Reset();
            m_EntityControl.Reset();
            m_RelationControl.Reset();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.Container components = null;

        private void ReleaseResources()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// When disposing, the components container is released first, and the finally block still
        /// runs the base disposal if that throws.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                try
                {
                    this.ReleaseResources();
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
            this.SuspendLayout();
            this.Theme = new VS2015LightTheme();
            // 
            // AlignmentPanel
            // 
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.Name = "AlignmentPanel";
            this.Size = new System.Drawing.Size(282, 255);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
