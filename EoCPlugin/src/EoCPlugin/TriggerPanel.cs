/*
 * A dockable panel for editing triggers that adds two toolbar buttons, one toggling trigger gizmos
 * and one toggling trigger visuals, and builds four polygon trigger interaction modes bound to the
 * render form. Selection events drive it in two ways: selecting or deselecting a trigger hides or
 * shows that trigger's visual, and a single selected manual polyhedron trigger gets the
 * interaction modes registered, while any other selection unregisters them. The gizmo and list
 * handlers keep the visibility button disabled whenever trigger gizmos are hidden, and the list
 * handlers also disable it when nothing is selected. Destroy unregisters the modes and then
 * destroys each one.
 */
using AlnoTix;
using mon;
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class TriggerPanel : AlnoTix.EntityPanel
    {


        /// <summary>
        /// Holds the same four mode objects as the fields below, in the order select, add, insert,
        /// height; this list is what gets handed to the interaction mode service when
        /// unregistering.
        /// </summary>
        private List<AlnoTix.IInteractionMode> m_IModes = null;

        private DortaLor.PolyTriggerSelectInteractionMode m_SelectInteractionMode = null;
        private DortaLor.PolyTriggerAddInteractionMode m_AddInteractionMode = null;
        private DortaLor.PolyTriggerInsertInteractionMode m_InsertInteractionMode = null;
        private DortaLor.PolyTriggerHeightInteractionMode m_HeightInteractionMode = null;

        /// <summary>
        /// Kept as a field, unlike the gizmo button, because the gizmo and list-selection handlers
        /// enable and disable it.
        /// </summary>
        private ToolStripButton m_ToggleVisibleTriggersButton = null;

        private System.ComponentModel.Container components = null;

        public TriggerPanel(AlnoTix.EntityController controller, Image buttonImage) : base(controller, buttonImage)
        {
            // The panel starts hidden; the plugin also hides it again before adding it to the
            // panel service.
            Hide();
            InitializeComponent();
            // This name is the key that TriggersPlugin passes to GetPanel to find the panel later,
            // so changing it breaks those lookups.
            Name = "TriggerPanel";
            HideOnClose = true;
            DisplayPalettes = false;

            System.Reflection.Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // Both button images come from the embedded resource set EoCPlugin.Icons; GetObject
            // returns null for a missing name, which leaves the button without an image.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EoCPlugin.Icons", thisExe);

            ToolStripButton btn_gizmos = new ToolStripButton();
            btn_gizmos.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btn_gizmos.Image = (Image)resources.GetObject("ToggleTriggers");
            btn_gizmos.ImageTransparentColor = Color.Magenta;
            btn_gizmos.Size = new Size(23, 22);
            btn_gizmos.ToolTipText = "Toggle Trigger Gizmos";
            btn_gizmos.Click += btn_TriggerGizmos_Click;
            // Left clicks go through Click, while MouseDown also fires for the right button, which
            // the handler uses to open the filter dialog.
            btn_gizmos.MouseDown += btn_TriggerGizmos_MouseClick;
            toolStripActions.Items.Add(btn_gizmos);


            m_ToggleVisibleTriggersButton = new ToolStripButton();
            m_ToggleVisibleTriggersButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_ToggleVisibleTriggersButton.Image = (Image)resources.GetObject("ToggleVisibilityTriggers");
            m_ToggleVisibleTriggersButton.ImageTransparentColor = Color.Magenta;
            m_ToggleVisibleTriggersButton.Size = new Size(23, 22);
            m_ToggleVisibleTriggersButton.ToolTipText = "Toggle Triggers Visibility";
            m_ToggleVisibleTriggersButton.Click += btn_toggleVisibleTriggersButton_Click;
            m_ToggleVisibleTriggersButton.MouseDown += OnToggleVisibleTriggersButtonMouseClick;
            toolStripActions.Items.Add(m_ToggleVisibleTriggersButton);


            m_IModes = new List<AlnoTix.IInteractionMode>();
            // Every mode receives the render form as the object whose input it listens to.
            object windowIDInstance = AlnoTix.ToolFramework.Instance.RenderForm;

            m_SelectInteractionMode = new DortaLor.PolyTriggerSelectInteractionMode(windowIDInstance);
            m_AddInteractionMode = new DortaLor.PolyTriggerAddInteractionMode(windowIDInstance);
            m_InsertInteractionMode = new DortaLor.PolyTriggerInsertInteractionMode(windowIDInstance);
            m_HeightInteractionMode = new DortaLor.PolyTriggerHeightInteractionMode(windowIDInstance);

            m_IModes.Add(m_SelectInteractionMode);
            m_IModes.Add(m_AddInteractionMode);
            m_IModes.Add(m_InsertInteractionMode);
            m_IModes.Add(m_HeightInteractionMode);


            // Both list events feed the visibility button's enabled state: one for range
            // selections in virtual mode, one for ordinary index changes.
            m_lstPalettes.VirtualItemsSelectionRangeChanged += triggerSelectedRangeChanged;
            m_lstPalettes.SelectedIndexChanged += triggerSelectedIndexChanged;

            // The button starts enabled regardless of gizmo state; the handlers below correct it
            // on the first gizmo toggle or list selection change.
            m_ToggleVisibleTriggersButton.Enabled = true;

            // These subscriptions drive the per-trigger visual hiding below and are separate from
            // the SelectManager_ObjectSelected override further down.
            AlnoTix.SelectionManager selectionManager = AlnoTix.SelectionManager.Instance;
            selectionManager.ObjectsSelected += OnSelectManagerObjectsSelected;
            selectionManager.ObjectsDeselected += OnSelectManagerObjectsDeselected;

        }
        


        /// <summary>
        /// Unregisters the four modes from the interaction mode service before destroying them,
        /// then nulls each field, so a repeated call skips the Destroy calls.
        /// </summary>
        public void Destroy()
        {
            UnregisterInteractionModes();

            if (m_SelectInteractionMode != null)
            {
                m_SelectInteractionMode.Destroy();
                m_SelectInteractionMode = null;
            }

            if (m_AddInteractionMode != null)
            {
                m_AddInteractionMode.Destroy();
                m_AddInteractionMode = null;
            }

            if (m_InsertInteractionMode != null)
            {
                m_InsertInteractionMode.Destroy();
                m_InsertInteractionMode = null;
            }

            if (m_HeightInteractionMode != null)
            {
                m_HeightInteractionMode.Destroy();
                m_HeightInteractionMode = null;
            }
        }



        public void UnregisterInteractionModes()
        {
            // Unregisters all four modes at once through the list built in the constructor; it is
            // called from Destroy and whenever the selection does not qualify for polyhedron
            // editing.
            AlnoTix.InteractionModeService interactionModeService = (AlnoTix.InteractionModeService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.InteractionModeService));
            interactionModeService.Unregister(m_IModes);
        }



        /// <summary>
        /// Flips the trigger gizmo state and then reads it back. When gizmos end up visible, the
        /// visibility button is enabled. When they end up hidden, the button is disabled and all
        /// trigger visuals are set with false, the same argument the visibility button uses when
        /// some triggers are hidden.
        /// </summary>
        public void btn_TriggerGizmos_Click(object sender, EventArgs e)
        {
            DortaLor.MGizmoManager mgizmoManager = DortaLor.MGizmoManager.Instance;

            mgizmoManager.ToggleGizmos(DortaLor.EGizmoType.TriggerGizmos);

            if (mgizmoManager.GizmosVisible(DortaLor.EGizmoType.TriggerGizmos))
            {
                m_ToggleVisibleTriggersButton.Enabled = true;
            }
            else
            {
                m_ToggleVisibleTriggersButton.Enabled = false;
                unsafe
                {
                    EoCTriggerVisualizer* vis = UtilFunctions.GetEoCTriggerVisualizer();
                    UtilFunctions.HideAllTriggerVisuals(vis, false);
                }
                    
            }   
        }

        public void btn_TriggerGizmos_MouseClick(object sender, MouseEventArgs args)
        {
            // Only the right button opens the filter dialog; it is modal, so this handler does not
            // return until the dialog closes.
            if (args.Button == MouseButtons.Right)
            {
                TriggerFilterForm triggerFilterForm = new TriggerFilterForm();
                triggerFilterForm.ShowDialog();
            }

        }


        /// <summary>
        /// Acts as a toggle: with no hidden triggers it calls HideAllTriggerVisuals with true,
        /// otherwise with false, so a single hidden trigger is enough to make the next click pass
        /// false.
        /// </summary>
        public unsafe void btn_toggleVisibleTriggersButton_Click(object sender, EventArgs e)
        {
            mon.EoCTriggerVisualizer* vis = mon.UtilFunctions.GetEoCTriggerVisualizer();


            if (!mon.UtilFunctions.HasHiddenTriggers(vis))
            {
                mon.UtilFunctions.HideAllTriggerVisuals(vis, true);
            }
            else
            {
                mon.UtilFunctions.HideAllTriggerVisuals(vis, false);
            }
        }



        /// <summary>
        /// For each selected object whose exact runtime type is MEoCTrigger (a subclass would not
        /// match), this hides that trigger's visual. The server game object is used when present,
        /// otherwise the client one, and a trigger with neither is skipped.
        /// </summary>
        public unsafe void OnSelectManagerObjectsSelected(object sender, AlnoTix.SelectionEventArgs e)
        {
            foreach (ISelectable obj in e.Selection)
            {
                if (obj.GetType() == typeof(MEoCTrigger))
                {
                    EoCTriggerVisualizer* vis = UtilFunctions.GetEoCTriggerVisualizer();

                    MEoCTrigger trigger = obj as MEoCTrigger;

                    GameObjects.Trigger* clientTrigger = (GameObjects.Trigger*)trigger.GetClientGameObject();
                    GameObjects.Trigger* serverTrigger = (GameObjects.Trigger*)trigger.GetServerGameObject();

                    if (serverTrigger != null)
                    {
                        UtilFunctions.HideTriggerVisual(vis, serverTrigger);
                    }
                    else if (clientTrigger != null)
                    {
                        UtilFunctions.HideTriggerVisual(vis, clientTrigger);
                    }

                    
                }                
            }
        }


        /// <summary>
        /// Mirror of the selection handler: shows the visual again for each deselected MEoCTrigger,
        /// with the same server-before-client choice.
        /// </summary>
        public unsafe void OnSelectManagerObjectsDeselected(object sender, AlnoTix.SelectionEventArgs e)
        {
            foreach (ISelectable obj in e.Selection)
            {
                if (obj.GetType() == typeof(MEoCTrigger))
                {
                    EoCTriggerVisualizer* vis = UtilFunctions.GetEoCTriggerVisualizer();

                    MEoCTrigger trigger = obj as MEoCTrigger;

                    GameObjects.Trigger* clientTrigger = (GameObjects.Trigger*)trigger.GetClientGameObject();
                    GameObjects.Trigger* serverTrigger = (GameObjects.Trigger*)trigger.GetServerGameObject();


                    if (serverTrigger != null)
                    {
                        UtilFunctions.ShowTriggerVisual(vis, serverTrigger);
                    }
                    else if (clientTrigger != null)
                    {
                        UtilFunctions.ShowTriggerVisual(vis, clientTrigger);
                    }


                }
            }
        }




        /// <summary>
        /// Exposes the panel's own handlers for editor start and stop; activation re-enables the
        /// panel, deactivation does nothing.
        /// </summary>
        public override System.EventHandler EditorStartedHandler
        {
            get { return OnEditorModeActivated; }
        }

        public override System.EventHandler EditorStoppedHandler
        {
            get { return OnEditorModeDeactivated; }
        }


        public void OnEditorModeActivated(object sender, EventArgs e)
        {
            this.Enabled = true;
        }

        public void OnEditorModeDeactivated(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// Worked cases: gizmos visible with a range selected gives enabled, gizmos visible with a
        /// range deselected gives disabled, and gizmos hidden gives disabled whatever the event
        /// says.
        /// </summary>
        private void triggerSelectedRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            if (DortaLor.MGizmoManager.Instance.GizmosVisible(DortaLor.EGizmoType.TriggerGizmos))
            {
              
                if (e.IsSelected)
                {
                    
                    m_ToggleVisibleTriggersButton.Enabled = true;
                }
                else
                {
                    m_ToggleVisibleTriggersButton.Enabled = false;
                }
            }
            else
            {
                m_ToggleVisibleTriggersButton.Enabled = false;
            }
        }

        private void triggerSelectedIndexChanged(object sender, EventArgs e)
        {
            if (DortaLor.MGizmoManager.Instance.GizmosVisible(DortaLor.EGizmoType.TriggerGizmos))
            {
                
                    
  
                // Enabled when at least one list item is selected; for example, a count of 2
                // enables it and 0 disables it.
                if (m_lstPalettes.SelectedIndices.Count > 0)
                {                   
                    m_ToggleVisibleTriggersButton.Enabled = true;
                }
                else
                {
                    m_ToggleVisibleTriggersButton.Enabled = false;
                }
            }
            else
            {
                m_ToggleVisibleTriggersButton.Enabled = false;
            }
        }



        /// <summary>
        /// Runs the base selection handling first, then decides about the interaction modes. They
        /// are registered only when exactly one object is selected, its GUID string is a key in the
        /// palette list, it is an MEoCTrigger, and its template's physics type is ManualPolyhedron.
        /// Every other case, including multiple selections or an empty selection, falls through to
        /// UnregisterInteractionModes.
        /// </summary>
        protected override void SelectManager_ObjectSelected(object sender, AlnoTix.SelectionEventArgs e)
        {
            base.SelectManager_ObjectSelected(sender, e);

            bool registeredInteractionModes = false;
            if (e.Selection.Count == 1)
            {
                foreach (ISelectable obj in e.Selection)
                {
                    AlnoTix.EditableObject selectable = (AlnoTix.EditableObject)obj;
                    if (selectable != null)
                    {
                        if (m_lstPalettes.Items.IndexOfKey(selectable.GUID.ToString()) != -1)
                        {
                            unsafe
                            {
                                MEoCTrigger trigger = selectable as MEoCTrigger;
                                if (trigger != null && ((GameObjects.TriggerTemplate*)trigger.GetTemplate())->GetPhysicsType() == GameObjects.ETriggerPhysicsType.ManualPolyhedron)
                                {
                                    // The modes receive the trigger together with the game object
                                    // returned for editing, cast to a trigger pointer.
                                    RegisterInteractionModes(trigger, (GameObjects.Trigger*)trigger.GetGameObjectForEdit());
                                    registeredInteractionModes = true;
                                }

                            }
                        }
                    }
                }

                // Returning here skips the unregister call at the end, leaving the just-registered
                // modes in place.
                if (registeredInteractionModes)
                {
                    return;
                }         
            }

            UnregisterInteractionModes();
        }



        /// <summary>
        /// Designer-style setup: creates the container disposed in Dispose and sets the 300 by 300
        /// default size and the Triggers caption.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "Triggers";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Disposes the component container only on explicit disposal, not from a finalizer, then
        /// always lets the base class dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void edit_Click(object sender, EventArgs e)
        {
        }

    }
}
