/*
 * Provides a dockable panel that links editor selection to the spline tool and offers two toolbar
 * actions on splines. The constructor subscribes OnSelect and OnDeselect to the global selection
 * manager, so the tool's selected spline follows a single-spline selection. The overridden base
 * selection handlers also pass on the parent spline of any selected point. The toggle button hides
 * or shows spline gizmos globally on click, and only for the selected splines on a right mouse-up.
 * The second button appends a point at the main camera's position with an undo step, and level
 * events forwarded from SplinePlugin re-run the base class filters.
 */
using System.Linq;
using System.Windows.Forms;


using AlnoTix;

using BelraLor.Controls;

using UiLibrary;
using UiLibrary.Styles;


using System.Drawing;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace DortaLor
{
    public partial class SplinePanel : EntityPanel
    {
        /// <summary>
        /// The base class reads these properties to hook editor start and stop, which enable and
        /// disable the whole panel.
        /// </summary>
        public override System.EventHandler EditorStartedHandler { get { return OnEditorModeActivated; } }
        public override System.EventHandler EditorStoppedHandler { get { return OnEditorModeDeactivated; } }

        public SplinePanel(EntityController controller, Image buttonImage) :
            base(controller, buttonImage)
        {
            // The panel starts hidden; SplinePlugin docks it hidden and shows it only when its
            // toolbar button is used.
            Hide();
            InitializeComponent();
            StyleManager.SetToolstripRendererRecursive(this, DarkThemeRenderer.Instance);
            HideOnClose = true;
            DisplayPalettes = false;

            // add selection functionality
            AlnoTix.SelectionManager.Instance.ObjectsSelected += OnSelect;
            AlnoTix.SelectionManager.Instance.ObjectsDeselected += OnDeselect;

            // add "toggle spline button"
            {
                // Both button images come from the executing assembly's LSFrameworkPlugin.Icons
                // resources, with magenta pixels drawn transparent.
                System.Resources.ResourceManager resources =
                    new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", System.Reflection.Assembly.GetExecutingAssembly());
                ToolStripButton btn_ToggleGizmos = new ToolStripButton
                {
                    DisplayStyle = ToolStripItemDisplayStyle.Image,
                    Image = (Image)resources.GetObject("ToggleSpline"),
                    ImageTransparentColor = System.Drawing.Color.Magenta,
                    Size = new System.Drawing.Size(23, 22)
                };
                // Click toggles all spline gizmos, while MouseUp acts only for the right button
                // and toggles just the splines tied to the current selection.
                btn_ToggleGizmos.Click += btn_ToggleGizmos_Click;
                btn_ToggleGizmos.MouseUp += OnToggleVisibleButtonMouseClick;
                toolStripActions.Items.Add(btn_ToggleGizmos);

                ToolStripButton btn_AddSplineOnCam = new ToolStripButton
                {
                    DisplayStyle = ToolStripItemDisplayStyle.Image,
                    Image = (Image)resources.GetObject("AddSplineOnCam"),
                    ImageTransparentColor = System.Drawing.Color.Magenta,
                    Size = new System.Drawing.Size(23, 22)
                };
                btn_AddSplineOnCam.Click += btn_AddCurrent;
                btn_AddSplineOnCam.ToolTipText = "Add a spline on the current camera position!";
                toolStripActions.Items.Add(btn_AddSplineOnCam);
            }
        }

        public void OnEditorModeActivated(object sender, System.EventArgs e)
        {
            Enabled = true;
        }

        public void OnEditorModeDeactivated(object sender, System.EventArgs e)
        {
            Enabled = false;
        }

        /// <summary>
        /// Only a selection of exactly one object can set the tool's spline; if that object is not
        /// an MSpline the as-cast yields null, so selecting anything else, or several things,
        /// clears it.
        /// </summary>
        public void OnSelect(object sender, SelectionEventArgs e)
        {
            if (e.Selection.Count == 1)
                MSplineTool.Instance.SetSelectedSpline(e.Selection[0] as MSpline);
            else
                MSplineTool.Instance.SetSelectedSpline(null);
        }

        public void OnDeselect(object sender, SelectionEventArgs e)
        {
            // Clears the tool's spline only when the deselection is a single MSpline; deselecting
            // other objects leaves it as it is.
            if (e.Selection.Count == 1 && e.Selection[0] is MSpline)
            {
                MSplineTool.Instance.SetSelectedSpline(null);
            }
        }

        /// <summary>
        /// Runs the base handling for the objects themselves, then a second time for the distinct
        /// parent splines of any selected points, so picking points also counts their spline as
        /// selected; nothing extra is sent when no points are involved.
        /// </summary>
        protected override void SelectManager_ObjectSelected(object sender, SelectionEventArgs e)
        {
            base.SelectManager_ObjectSelected(sender, e);
            AlnoTix.SelectionSet ss = GetExtraSelectedObjects(e.Selection);
            if (ss.Count > 0)
                base.SelectManager_ObjectSelected(this, new SelectionEventArgs(ss));
        }

        /// <summary>
        /// Mirrors the selection handler, so deselecting points also deselects their parent splines
        /// in the base handling.
        /// </summary>
        protected override void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
        {
            base.SelectManager_ObjectsDeselected(sender, e);
            AlnoTix.SelectionSet ss = GetExtraSelectedObjects(e.Selection);
            if (ss.Count > 0)
                base.SelectManager_ObjectsDeselected(this, new SelectionEventArgs(ss));
        }

        #region EventHandling
        protected void btn_ToggleGizmos_Click(object sender, System.EventArgs e)
        {
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.eGizmoType_Spline);
        }

        protected void OnToggleVisibleButtonMouseClick(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            if (args.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // Each spline is toggled at most once because the HashSet rejects repeats, so a
                // spline selected together with one of its points is not toggled back; for
                // example, selection {spline A, point of A} with tool spline A gives a single
                // toggle of A.
                MSpline spline = null;
                HashSet<MSpline> splines = new HashSet<MSpline>();
                foreach (var S in AlnoTix.SelectionManager.Instance.CurrentSelection)
                {
                    spline = null;
                    // Exact type checks, so subclasses of MSpline or MSplinePoint are skipped; a
                    // point maps to the spline owning its parent gizmo.
                    if (S.GetType() == typeof(MSpline))
                        spline = (MSpline)S;
                    else if (S.GetType() == typeof(MSplinePoint))
                        spline = ((MSplinePoint)S).GetParentGizmo().Parent;
                    
                    if ((null != spline) && (splines.Add(spline)))
                        spline.ToggleGizmo();
                }

                // The tool's selected spline is toggled too, even when it is not in the current
                // selection.
                MSpline selectedSpline = MSplineTool.Instance.GetSelectedSpline();
                if ((null != selectedSpline) && (splines.Add(selectedSpline)))
                    selectedSpline.ToggleGizmo();
            }
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Collects the owning splines of selected MSplinePoint objects without duplicates, so
        /// three points of one spline yield a set holding that one spline; other objects are
        /// skipped, and an empty set means there is nothing to forward.
        /// </summary>
        private AlnoTix.SelectionSet GetExtraSelectedObjects(AlnoTix.SelectionSet ss)
        {
            AlnoTix.SelectionSet extraSelectedObjects = new AlnoTix.SelectionSet();
            foreach (var S in ss)
            {
                if (S.GetType() == typeof(MSplinePoint))
                {
                    MSplinePoint point = S as MSplinePoint;
                    if (null != point)
                    {
                        AlnoTix.Entity parent = point.GetParentGizmo().Parent;
                        if (!extraSelectedObjects.Contains(parent))
                        {
                            extraSelectedObjects.Add(parent);
                        }
                    }
                }
            }
            return extraSelectedObjects;
        }
        #endregion

        /// <summary>
        /// The list shows the objects of the level once it has started, and of each level
        /// template loaded into it; it empties when the level unloads.
        /// </summary>
        public void Engine_OnStarted(object sender, System.EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// SplinePlugin calls this before it clears the spline tool on unload.
        /// </summary>
        public void Engine_OnUnloaded(object sender, System.EventArgs e)
        {
            ApplyFilters();
        }

        public void OnLevelTemplateLoaded(object sender, System.EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// Adds a point to the selected spline where the main camera stands, with an undo step.
        /// </summary>
        protected unsafe void btn_AddCurrent(object sender, System.EventArgs e)
        {
            AlnoTix.Camera camera = AlnoTix.ToolFramework.Instance.MainCamera;
            // A missing tool singleton is treated like having no selected spline.
            MSpline spline = MSplineTool.Instance != null ? MSplineTool.Instance.GetSelectedSpline() : null;
            if (camera == null || spline == null)
            {
                AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage("Select a spline to add a point on the camera position.");
                return;
            }

            // A 4x4 matrix stored as 16 floats: indices 0, 5, 10 and 15 form the diagonal, so this
            // is the identity with the camera position in elements 12 to 14 as translation and no
            // rotation.
            Matrix4x4f transform = new Matrix4x4f();
            transform.m[0] = transform.m[5] = transform.m[10] = transform.m[15] = 1.0f;
            transform.m[12] = camera.Position.X;
            transform.m[13] = camera.Position.Y;
            transform.m[14] = camera.Position.Z;
            // Passes the address of the local matrix; a negative result is taken to mean no point
            // was added, so no undo step is recorded.
            int index = MSplineTool.Instance.AddToSpline(&transform);
            if (index >= 0)
            {
                AlnoTix.CommandService commandService = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<AlnoTix.CommandService>();
                if (commandService != null)
                {
                    // The undo record reads the node at the returned index from the spline
                    // template, so it must come after AddToSpline has inserted that node.
                    commandService.StartCommand(new AlnoTix.SplineCommand("Add Point"));
                    commandService.AddOperationToCurrentCommand(new SplineCreated(spline, index, spline.GetSplineTemplate()->Nodes.Items[index]));
                    commandService.StopCommand();
                }
            }
        }
    }
}
