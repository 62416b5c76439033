/*
 * Scales the current selection along one gizmo axis while the select button is dragged, and can
 * clone the selection first when the press is made with Shift held. Hover picking in MouseMove
 * sets m_CurrentScaleAxis. MouseDown resets the drag anchor and may open a clone command. Each
 * drag move calls DoScaleOnAxis, which turns movement along the axis into a delta for DoScale, and
 * the first drag move also opens a command that MouseUp or Deactivate closes. Update then drops
 * the moved selection onto the ground when floor snapping is on. Moves, double clicks and keys are
 * also passed on to the default select mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;

using BelraLor;
using BelraLor.Helpers;
using EditorFramework;

namespace AlnoTix
{
    public class ScaleInteractionMode : LookInteractionMode
    {
        /// <summary>
        /// Point on the drag axis where the current scale step started. Vector3.Zero means there is
        /// no anchor, so the next drag move only records one. MouseDown resets it, and so does
        /// DoScale once a step passes its threshold on an unlocked selection.
        /// </summary>
        private Vector3 m_LastPosition;
        /// <summary>
        /// Axis under the cursor, picked while no button is held. NOAXIS sends presses and releases
        /// to the default mode.
        /// </summary>
        private EGizmoAxis m_CurrentScaleAxis;
        private ScaleOptions m_Options;
        private string name;
        /// <summary>
        /// Set by each drag move and cleared by Update only when floor snapping has run.
        /// </summary>
        private bool m_NeedsUpdate;
        private IGizmo m_Gizmo;
        /// <summary>
        /// True from the first drag move until release or deactivation. While it is true, a command
        /// is open and other commands are blocked.
        /// </summary>
        private bool m_Scaling;
        /// <summary>
        /// True while a Shift clone command is open. A drag then adds its operations to that
        /// command instead of starting a new one.
        /// </summary>
        private bool m_Cloning;
        /// <summary>
        /// Set only by a select-button press in this mode, so a drag requires a press made here and
        /// not just a held button.
        /// </summary>
        private bool m_MouseDown = false;
        /// <summary>
        /// The gizmo may be null; every gizmo call checks for it first.
        /// </summary>
        public ScaleInteractionMode(IGizmo gizmo, object senderToListenTo)
            : base(senderToListenTo)
        {

            m_Gizmo = gizmo;
            m_NeedsUpdate = false;
            m_LastPosition = Vector3.Zero;
            m_CurrentScaleAxis = EGizmoAxis.NOAXIS;
            m_Options = new ScaleOptions();
            name = "Scale";
            m_Scaling = false;
            m_Cloning = false;
            m_MouseDown = false;

            System.Resources.ResourceManager res;
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The icon bitmap is loaded from this assembly's AlnoTix.Icons resources under the key
            // Scale.
            res = new System.Resources.ResourceManager("AlnoTix.Icons", myAssembly);
            Icon = (System.Drawing.Bitmap)res.GetObject("Scale");
            // The gizmo is destroyed when a level unloads; it is kept and shown again by the next
            // Activate.
            ToolFramework.Instance.Game.LevelUnloaded += OnLevelUnloaded;
        }
        #region BaseInteractionModeOverride

        public override string Name
        {
            get { return name; }
        }

        public override object Options
        {
            get { return m_Options; }
        }

        public override string ToolTip
        {
            get { return "Scale objects (right click for options)"; }
        }

        public override bool Activate()
        {
            base.Activate();
            // The gizmo is registered even when it is null. It is shown only when there is a
            // selection that is attached to the scene.
            GizmoController.Instance.CurrentGizmo = m_Gizmo;
            if (m_Gizmo != null && SelectionManager.Instance.HasSelectedObjects && SelectionManager.Instance.CurrentSelection.IsAttachedToScene)
            {
                m_Gizmo.Show();
                m_Gizmo.Position = SelectionManager.Instance.CurrentSelection.Position;

                // In local coordinates the gizmo takes the selection's rotation; otherwise it uses
                // the identity rotation.
                if (ToolFramework.Instance.CoordinateSystemProperty == CoordinateSystem.Local)
                {
                    m_Gizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;
                }
                else
                {
                    m_Gizmo.Rotation = Matrix3.Identity;
                }
            }
            return true;
        }
        public override bool Deactivate()
        {
            // Leaving the mode in the middle of a drag closes the open command the same way
            // MouseUp does, so blocked commands are released.
            if (m_CurrentScaleAxis != EGizmoAxis.NOAXIS)
            {
                if (m_Scaling)
                {
                    m_Scaling = false;
                    CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                    commandService.UnBlockCommands();
                    commandService.StopCommand();
                    if (m_Cloning)
                    {
                        // Clearing m_Cloning here keeps the block below from stopping the same
                        // command a second time.
                        m_Cloning = false;
                    }
                }
                m_CurrentScaleAxis = EGizmoAxis.NOAXIS;
            }

            // A clone whose press never became a drag still has its command open, so it is stopped
            // here.
            if (m_Cloning)
            {
                m_Cloning = false;
                CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                commandService.StopCommand();
            }
            m_MouseDown = false;
            base.Deactivate();
            GizmoController.Instance.CurrentGizmo = null;

            if (m_Gizmo != null)
            {
                m_Gizmo.Hide();
            }
            return true;
        }
        public override void MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == ControlScheme.SelectButton)
            {
                m_MouseDown = false;
                // With an axis hovered and a drag in progress, the release ends the scale command.
                // Without an axis, the release goes to the default mode.
                if (m_CurrentScaleAxis != EGizmoAxis.NOAXIS)
                {
                    if (m_Scaling)
                    {
                        m_Scaling = false;
                        CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                        commandService.UnBlockCommands();
                        commandService.StopCommand();
                        SelectionSet set = SelectionManager.Instance.CurrentSelection;
                        // A Scale property-changed notice goes to each EditableObject in the
                        // selection, and only when the selection is unlocked.
                        if (!set.Locked)
                        {
                            foreach (ISelectable item in set)
                            {
                                EditableObject editableObject = item as EditableObject;
                                if (editableObject != null)
                                    editableObject.InvokeCMPropertyChanged("Scale");
                            }
                        }
                        if (m_Cloning)
                        {
                            m_Cloning = false;
                        }
                    }
                }
                else
                {
                    ToolFramework.Instance.GetDefaultInteractionMode().MouseUp(sender, e);
                }
                // m_Cloning is still set here only after a Shift clone with no drag, because the
                // drag path clears it. In that case the clone command is closed on its own.
                if (m_Cloning)
                {
                    m_Cloning = false;
                    CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                    commandService.StopCommand();
                }

            }
            else
            {
                ToolFramework.Instance.GetDefaultInteractionMode().MouseUp(sender, e);
            }
        }

        public override void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == ControlScheme.SelectButton)
            {
                m_MouseDown = true;
                // A press off the gizmo is a normal selection click.
                if (m_CurrentScaleAxis == EGizmoAxis.NOAXIS)
                {
                    ToolFramework.Instance.GetDefaultInteractionMode().MouseDown(sender, e);
                }
                else if (SelectionManager.Instance.HasSelectedObjects && System.Windows.Forms.Keys.Shift == System.Windows.Forms.Control.ModifierKeys)
                {
                    // The clone path runs only when Shift is the sole modifier. Names starting
                    // with S_ trigger a confirmation dialog, and answering No returns before
                    // m_LastPosition is reset.
                    bool bareTRC = false;
                    SelectionSet set = new SelectionSet((IEnumerable<ISelectable>)SelectionManager.Instance.CurrentSelection);
                    foreach (ISelectable item in set)
                    {
                        if (item.Name.StartsWith("S_"))
                        {
                            bareTRC = true;
                            break;
                        }

                    }
                    if (bareTRC)
                    {
                        if (System.Windows.Forms.DialogResult.No == System.Windows.Forms.MessageBox.Show("Are you sure you want to clone the selection? One or more items start with \"S_\". This prefix is used to identify objects that can be referenced in scripts.", "Cloning file referenced in script", System.Windows.Forms.MessageBoxButtons.YesNo))
                        {
                            return;
                        }
                    }

                    // The clone command records the current selection, one EntityNewOperation for
                    // each original item, and, once copies exist, a selection change to them.
                    m_Cloning = true;
                    CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                    commandService.StartCommand(new CloneCommand());
                    SelectOperation operation = new SelectOperation(set, set);
                    commandService.AddOperationToCurrentCommand(operation);
                    List<EntityNewOperation> entityNewOperations = new List<EntityNewOperation>();
                    for (int i = 0; i < set.Count; i++)
                    {
                        EntityNewOperation op = new EntityNewOperation();
                        commandService.AddOperationToCurrentCommand(op);
                        entityNewOperations.Add(op);
                    }
                    // Clone(true) creates the copies. The new set then becomes the selection, so
                    // the drag that follows scales the copies.
                    SelectionSet newset = (SelectionSet)set.Clone(true);

                    if (newset.Count > 0)
                    {
                        SelectOperation operation2 = new SelectOperation(set, newset);
                        commandService.AddOperationToCurrentCommand(operation2);
                        SelectionManager.Instance.Select(newset, true);

                        // Copies are matched to operations by position. n also advances for items
                        // that are not entities, so the k-th copy fills the k-th operation.
                        int n = 0;
                        foreach (ISelectable item in newset)
                        {
                            var ent = item as Entity;
                            if (ent != null)
                                entityNewOperations[n].SetEntity(ent);
                            ++n;
                        }
                    }
                    else
                    {
                        // Nothing was cloned, so the command just started is dropped and the press
                        // continues as a plain scale press.
                        m_Cloning = false;
                        commandService.DeleteLastAddedCommand();
                    }

                }
                // Zero marks the anchor as unset, so the first drag move only records a start
                // point.
                m_LastPosition = new Vector3();
            }
            else
            {
                ToolFramework.Instance.GetDefaultInteractionMode().MouseDown(sender, e);
            }
        }
        public override void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                // Hovering picks the axis again on each move and changes the highlight only when
                // the axis changes; for example, moving from X to Y unhighlights X and highlights
                // Y.
                if (m_Gizmo != null && !m_Gizmo.Hidden && Camera != null)
                {
                    Ray ray = Camera.WindowPointToRay(e.X, e.Y);
                    EGizmoAxis currentAxis = m_Gizmo.PickAxis(ray);
                    EGizmoAxis lastAxis = m_CurrentScaleAxis;
                    if (currentAxis != lastAxis)
                    {
                        if (currentAxis == EGizmoAxis.NOAXIS)
                        {
                            m_Gizmo.HighlightAxis(lastAxis, false);
                        }
                        else if (lastAxis == EGizmoAxis.NOAXIS)
                        {
                            m_Gizmo.HighlightAxis(currentAxis, true);
                        }
                        else
                        {
                            m_Gizmo.HighlightAxis(lastAxis, false);
                            m_Gizmo.HighlightAxis(currentAxis, true);
                        }
                        m_CurrentScaleAxis = currentAxis;
                    }
                }
                else
                {
                    // A hidden gizmo or a missing camera leaves nothing to pick.
                    m_CurrentScaleAxis = EGizmoAxis.NOAXIS;
                }
            }
            else if (Camera != null && e.Button == ControlScheme.SelectButton && m_CurrentScaleAxis != EGizmoAxis.NOAXIS && m_MouseDown)
            {
                // The selection's position is the base for the first anchor; with nothing
                // selected, Vector3.Zero is used.
                Vector3 startPosition = Vector3.Zero;
                if (SelectionManager.Instance.HasSelectedObjects)
                {
                    startPosition = SelectionManager.Instance.CurrentSelection.Position;
                }


                Ray ray = Camera.WindowPointToRay(e.X, e.Y);
                switch (m_CurrentScaleAxis)
                {
                    case EGizmoAxis.XAXIS:
                    case EGizmoAxis.YAXIS:
                    case EGizmoAxis.ZAXIS:
                        {
                            // On the first move after a press this only sets m_LastPosition, so
                            // scaling starts on the next move.
                            DoScaleOnAxis(startPosition, m_CurrentScaleAxis, ray.Position, ray.Direction);
                            break;
                        }
                    default:
                        break;
                }

                // The first drag move opens the command. When cloning, the clone command from
                // MouseDown stays current and receives these operations, so the clone and the
                // scale form one command.
                if (!m_Scaling)
                {
                    CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                    if (!m_Cloning)
                    {
                        commandService.StartCommand(new TranslateCommand());
                    }
                    SelectionSet set = new SelectionSet((IEnumerable<ISelectable>)SelectionManager.Instance.CurrentSelection);
                    SelectOperation operation = new SelectOperation(set, set);
                    commandService.AddOperationToCurrentCommand(operation);
                    TransformOperation operation2 = new TransformOperation(set);
                    commandService.AddOperationToCurrentCommand(operation2);
                    
                    // Other commands stay blocked until MouseUp or Deactivate unblocks them.
                    commandService.BlockCommands();
                    // A locked selection is opened for edit before it is scaled.
                    if (set.Locked)
                    {
                        set.OpenForEdit();
                    }
                    m_Scaling = true;
                }
                m_NeedsUpdate = true;
            }
            (ToolFramework.Instance.GetDefaultInteractionMode() as SelectInteractionMode).MouseMove(sender, e);
        }

        public override void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            (ToolFramework.Instance.GetDefaultInteractionMode() as SelectInteractionMode).DoubleClick(sender, e);
        }

        public override void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            (ToolFramework.Instance.GetDefaultInteractionMode() as SelectInteractionMode).KeyDown(sender, e);
        }

        public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            (ToolFramework.Instance.GetDefaultInteractionMode() as SelectInteractionMode).KeyUp(sender, e);
        }


        public override void Update(double deltaTime, float totalTime)
        {
            // Runs only after a drag move and only while floor snapping is on. The selection is
            // detached from the scene while it is repositioned and is attached again at the end.
            if (m_NeedsUpdate && ControlScheme.SnapToFloor)
            {
                SelectionSet selection = SelectionManager.Instance.CurrentSelection;
                selection.IsAttachedToScene = false;
                SelectInteractionMode select = ToolFramework.Instance.GetDefaultInteractionMode() as SelectInteractionMode;
                // An empty selection is skipped. A single object is moved so that
                // its position sits at the hit point.
                if (selection.Count == 1)
                {
                    // The ray starts 100 units above the object, points down along -Y with a
                    // length of 100000, and picks selectable objects and terrain.
                    Vector3 origin = new Vector3(selection[0].Position);
                    origin.Y += 100.0f;
                    Ray ray = new Ray(-Vector3.YAxis, origin, 100000);
                    PickResult pickResult = RayCaster.Pick(ray, false, select.SelectionOptions.GetSelections() | select.SelectionOptions.GetTerrainType(), true);
                    if (pickResult.m_Hit)
                    {
                        selection[0].SetPosition(pickResult.Position);
                    }
                }
                else if (selection.Count > 1)
                {
                    // For several objects, the ray starts 100 units above the minimum corner of
                    // the combined bound, and the whole group moves by the same amount so its
                    // lowest point meets the hit. For example, bound.Min.Y 5 and hit Y 2 give diff
                    // 3, so each item's Y drops by 3.
                    EditableObject.Bound selectionBounds = new EditableObject.Bound();
                    selection.get_Bound(ref selectionBounds);
                    Vector3 origin = new Vector3(selectionBounds.Min);
                    origin.Y += 100.0f;
                    Ray ray = new Ray(-Vector3.YAxis, origin, 100000);
                    PickResult pickResult = RayCaster.Pick(ray, false, select.SelectionOptions.GetSelections() | select.SelectionOptions.GetTerrainType(), true);
                    EditableObject.Bound bound = new EditableObject.Bound();
                    selection.get_Bound(ref bound);
                    float diff = (float)(bound.Min.Y - pickResult.Position.Y);
                    if (pickResult.m_Hit)
                    {
                        foreach (ISelectable item in selection)
                        {
                            Vector3 newPosition = item.Position;
                            newPosition.Y -= diff;
                            item.SetPosition(newPosition);
                        }
                    }
                }
                selection.IsAttachedToScene = true;
                m_NeedsUpdate = false;
            }
        }
        #endregion
        private void OnLevelUnloaded(object sender, EventArgs e)
        {
            if(m_Gizmo != null)
            {
                m_Gizmo.Destroy();
            }
        }
        #region ScaleFunctions
        /// <summary>
        /// Gets the direction for the chosen axis from GizmoController and measures the pointer
        /// ray's movement along it.
        /// </summary>
        private void DoScaleOnAxis(Vector3 startPosition, EGizmoAxis selectedAxis, Vector3 inputOrigin, Vector3 inputDirection)
        {
            Vector3 axis = GizmoController.Instance.GetAxis(selectedAxis);

            // With no anchor, the offset from TranslateOnAxis is added to startPosition and stored
            // as the anchor; nothing is scaled.
            if (m_LastPosition.IsZero)
            {
                m_LastPosition = MathHelper.TranslateOnAxis(startPosition, axis, inputOrigin, inputDirection) + startPosition;
            }
            else
            {
                // Later moves measure the offset from the anchor and pass its X, Y or Z component,
                // matching the active axis, to DoScale as the delta.
                Vector3 newPosition = MathHelper.TranslateOnAxis(m_LastPosition, axis, inputOrigin, inputDirection);
                switch (m_CurrentScaleAxis)
                {
                    case EGizmoAxis.XAXIS:
                        {
                            DoScale(newPosition.X);
                            break;
                        }
                    case EGizmoAxis.YAXIS:
                        {
                            DoScale(newPosition.Y);
                            break;
                        }
                    case EGizmoAxis.ZAXIS:
                        {
                            DoScale(newPosition.Z);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        private void DoScale(float scaleDiff)
        {
            float absoluteValue = Math.Abs(scaleDiff);
            // Deltas under 0.05 are ignored and the anchor is kept, so small moves add up until
            // they cross the threshold.
            if (absoluteValue >= 0.05f)
            {
                SelectionSet selection = SelectionManager.Instance.CurrentSelection;
                if (ControlScheme.SnapToScale)
                {
                    // With scale snapping, the delta is cut toward zero to a multiple of
                    // ScaleSize, and a delta smaller than one step does nothing. For example,
                    // ScaleSize 0.25 and delta 0.6 give 0.6 - 0.1 = 0.5, and -0.6 gives -0.5,
                    // because % keeps the sign of the dividend.
                    if (absoluteValue >= ToolFramework.Instance.CurrentControlScheme.ScaleSize)
                    {
                        scaleDiff -= (float)(scaleDiff % ToolFramework.Instance.CurrentControlScheme.ScaleSize);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Without snapping, the delta is cut toward zero to a multiple of 0.05; for
                    // example, 0.13 becomes about 0.10.
                    scaleDiff -= (float)(scaleDiff % 0.05f);
                }
                if (!selection.Locked)
                {
                    // Clearing the anchor makes the next drag move set it again, so each step is
                    // measured from a fresh start point.
                    m_LastPosition = new Vector3();

                    // A step that would take the selection's scale below 0.01 is dropped, although
                    // the anchor has already been cleared.
                    if (selection.Scale + scaleDiff >= 0.01f)
                    {
                        // Around the selection center, the four transforms combine into a scale by
                        // (Scale + scaleDiff) / Scale about the selection position. For example,
                        // Scale 2 and delta 0.5 give 2.5 × 0.5 = 1.25.
                        if (ToolFramework.Instance.ScaleCenterProperty == EScaleCenter.SelectionCenter)
                        {
                            Vector3 pivot = SelectionManager.Instance.CurrentSelection.Position;
                            Transform unpivot = new Transform(pivot);
                            Transform pivotScaled = new Transform((float)(selection.Scale + scaleDiff));
                            Transform countScaleChange = new Transform((float)(1.0 / selection.Scale));
                            Transform pivotOld = new Transform(-pivot);
                            Transform matrix = unpivot * pivotScaled * countScaleChange * pivotOld;


                            selection.ApplyTransform(matrix);
                        }
                        else
                        {
                            // Otherwise the delta itself is passed to SetScale.
                            selection.SetScale(scaleDiff);
                        }
                    }
                }
            }

        }

        #endregion
    }
}
