/*
 * Implements the default select mode, adding picking, group selection, delete, copy and paste on
 * top of the look mode's handling. MouseDown records the press point and a snapshot of the
 * selection. MouseMove turns the press into a drag once the pointer moves more than 4 pixels on
 * either axis. MouseUp sends a ray pick or a rectangle pick to one of the HandlePick overloads,
 * which change the selection through SelectionManager and record undo commands in CommandService
 * with the snapshot as the before-state. A double click selects a whole group and sets a flag that
 * makes the following release skip picking. The gizmo is shown on activation, hidden on
 * deactivation and destroyed when the game exits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Default Look and select mode with support for picking and creating a selectionset.
    /// </summary>
    public class SelectInteractionMode : LookInteractionMode
    {
        private IGizmo m_Gizmo;
        /// <summary>
        /// True once the pointer has moved past the threshold during the current press; it stays
        /// true until release and blocks both the click pick and DoubleClick.
        /// </summary>
        private bool m_Dragging = false;
        /// <summary>
        /// A drag that selects by rectangle on release; only set while multiple selection is
        /// enabled.
        /// </summary>
        private bool m_IsSelectionDragging = false;
        /// <summary>
        /// Set by HandleSelectGroup so that the release ending a double click does not run
        /// HandlePick and undo the group selection.
        /// </summary>
        private bool m_HasDoubleClicked = false;
        private bool m_RightButtonDown = false;
        private bool m_LeftButtonDown = false;
        private bool m_Panned = false;
        /// <summary>
        /// Static, so shared by every instance; measured in pixels, separately on each axis.
        /// </summary>
        static int m_DragThreshold = 4;
        private SelectOptions m_Options;
        /// <summary>
        /// Starts as the same object as m_Options, but the SelectionOptions setter can replace it,
        /// after which picking filters differ from what Options returns.
        /// </summary>
        private SelectOptions m_SelectionOptions;

        /// <summary>
        /// Points kept boxed as ValueType and cast back to Point wherever they are read; each new
        /// Point replaces the box.
        /// </summary>
        private ValueType m_DragStartPos;
        private ValueType m_DragEndPos;
        /// <summary>
        /// Reused by the list overload of HandlePick, which clears it at the start of every call.
        /// </summary>
        private List<ISelectable> m_SelectedObjects = new List<ISelectable>();
        /// <summary>
        /// Before-state for every undo step recorded by the HandlePick overloads; rebuilt from the
        /// live selection on each select-button press.
        /// </summary>
        private SelectionSet m_OldSelection = new SelectionSet();

        // Clipboard for copy area
        private SelectionSet m_Clipboard;
        private bool m_MultipleSelection = true;

        /// <summary>
        /// Raised before a delete key press removes the selected entities, and after it with the
        /// GUIDs of the entities that were deleted.
        /// </summary>
        public static event EventHandler EntitiesDeletionStartedEvent;
        /// <summary>
        /// The HashSet passed here holds only GUIDs whose controller reported a successful delete;
        /// it is raised even when that set is empty.
        /// </summary>
        public static event EventHandler<EntitiesDeletedEventArgs> EntitiesDeletedEvent;

        /// <summary>
        /// senderToListenTo goes to the look mode base, which handles events from that source.
        /// </summary>
        public SelectInteractionMode(IGizmo gizmo, object senderToListenTo)
            : base(senderToListenTo)
        {
            m_Gizmo = gizmo;
            m_Options = new SelectOptions();
            m_SelectionOptions = m_Options;
            m_Clipboard = new SelectionSet();

            // Loads the "Select" image from this assembly's embedded icon resources into m_Icon,
            // which is declared in the base class.
            System.Resources.ResourceManager manager = new System.Resources.ResourceManager("AlnoTix.Icons", System.Reflection.Assembly.GetExecutingAssembly());
            m_Icon = (System.Drawing.Bitmap)manager.GetObject("Select");

            // register for exit event so we can clean up
            ToolFramework.Instance.Game.GameExits += new EventHandler(Game_GameExits);
        }

        /// <summary>
        /// Off while a mode edits a single object: clicks then always replace the selection and
        /// rectangle drags select nothing.
        /// </summary>
        public void EnableMultipleSelection(bool enable)
        {
            m_MultipleSelection = enable;
        }

        #region Properties
        public override string Name
        {
            get { return "Select"; }
        }

        public override System.Drawing.Image Icon
        {
            get { return m_Icon; }
        }

        public override object Options
        {
            get { return m_Options; }
        }

        /// <summary>
        /// Filters used by every click, rectangle and double-click pick in this mode; paste instead
        /// reads them from the default interaction mode.
        /// </summary>
        public SelectOptions SelectionOptions
        {
            get { return m_SelectionOptions; }
            set { m_SelectionOptions = value; }
        }

        public override string ToolTip
        {
            get { return "Select objects (right click for options)"; }
        }

        protected IGizmo Gizmo
        {
            get { return m_Gizmo; }
        }
        #endregion

        #region Event handlers
        private void Game_GameExits(object sender, EventArgs e)
        {
            if (m_Gizmo != null)
                m_Gizmo.Destroy();
        }
        #endregion

        #region Activation and deactivation
        /// <summary>
        /// The base result is ignored and true is always returned. The gizmo becomes current even
        /// when it is null, but is shown and placed only when something pickable is selected.
        /// </summary>
        public override bool Activate()
        {
            base.Activate();
            GizmoController.Instance.CurrentGizmo = this.Gizmo;
            if (m_Gizmo != null && SelectionManager.Instance.HasSelectedObjects && SelectionManager.Instance.CurrentSelection.Pickable)
            {
                m_Gizmo.Show();
                m_Gizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
                // In World mode the gizmo takes the selection's own rotation; in any other mode it
                // is reset to identity.
                if(ToolFramework.Instance.CoordinateSystemProperty == CoordinateSystem.World)
                    m_Gizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;
                else
                    m_Gizmo.Rotation = Matrix3.Identity;
            }
            return true;
        }

        public override bool Deactivate()
        {
            base.Deactivate();
            // Clearing the current gizmo before hiding leaves no gizmo registered with the
            // controller while another mode is active.
            GizmoController.Instance.CurrentGizmo = null;
            if (m_Gizmo != null)
                m_Gizmo.Hide();
            return true;
        }
        #endregion

        #region Input events

        /// <summary>
        /// A press of the select button starts a click or a rectangle drag and remembers the
        /// selection it started from, which the undo steps of HandlePick record.
        /// </summary>
        public override void MouseDown(object sender, MouseEventArgs e)
        {
            // The select button comes from the control scheme, so m_LeftButtonDown tracks
            // whichever button that is.
            if (e.Button == ControlScheme.SelectButton)
            {
                m_LeftButtonDown = true;
                m_Dragging = false;
                m_IsSelectionDragging = false;
                m_DragStartPos = new Point(e.X, e.Y);
                m_DragEndPos = new Point(e.X, e.Y);
                // Snapshot taken before any change this press can cause, so the undo steps
                // recorded on release can restore it.
                m_OldSelection = new SelectionSet(SelectionManager.Instance.CurrentSelection);
            }
            else if (e.Button == MouseButtons.Right)
            {
                m_RightButtonDown = true;
                m_Panned = false;
            }
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            // During a move e.Button is a set of flags, hence the bitwise test rather than
            // equality.
            if (m_LeftButtonDown && (e.Button & ControlScheme.SelectButton) != 0)
            {
                Point start = (Point)m_DragStartPos;
                m_DragEndPos = new Point(e.X, e.Y);
                // Example: a press at (100,100) moved to (104,104) is still a click; moved to
                // (103,105), dy = 5 exceeds 4 and the press becomes a drag.
                if (Math.Abs(e.X - start.X) > m_DragThreshold || Math.Abs(e.Y - start.Y) > m_DragThreshold)
                {
                    m_Dragging = true;
                    // With multiple selection off, a drag still suppresses the click pick on
                    // release but selects nothing.
                    m_IsSelectionDragging = m_MultipleSelection;
                }
            }
            else if (m_RightButtonDown)
            {
                m_Panned = true;
            }
        }

        /// <summary>
        /// Releasing the select button picks what lies under the cursor, or everything inside the
        /// dragged rectangle, and hands it to HandlePick.
        /// </summary>
        public override void MouseUp(object sender, MouseEventArgs e)
        {
            // Requires the press to have started in this mode, so a release without a matching
            // MouseDown is ignored.
            if (e.Button == ControlScheme.SelectButton && m_LeftButtonDown)
            {
                m_LeftButtonDown = false;
                if (m_HasDoubleClicked)
                {
                    // The release after a double click belongs to the group selection.
                    m_HasDoubleClicked = false;
                }
                else if (m_IsSelectionDragging && BoxPicker != null)
                {
                    Point start = (Point)m_DragStartPos;
                    Point end = (Point)m_DragEndPos;
                    // Normalises the rectangle for any drag direction: start (200,50) and end
                    // (120,90) give x = 120, y = 50, width 80, height 40.
                    float x = Math.Min(start.X, end.X);
                    float y = Math.Min(start.Y, end.Y);
                    float width = Math.Abs(end.X - start.X);
                    float height = Math.Abs(end.Y - start.Y);
                    List<PickResult> picked = BoxPicker.BoxPick(x, y, width, height, m_SelectionOptions.GetSelections());
                    if (GizmoBoxPicker != null)
                        picked.AddRange(GizmoBoxPicker.BoxPick(x, y, width, height, m_SelectionOptions.GetSelections()));
                    HandlePick(picked);
                }
                else if (!m_Dragging && Camera != null && RayCaster != null)
                {
                    // One ray feeds both casters. The gizmo hit replaces the scene hit when the
                    // scene missed or the gizmo is nearer, e.g. scene at 12.0 and gizmo at 3.5
                    // gives the gizmo.
                    Ray pickRay = Camera.WindowPointToRay(e.X, e.Y);
                    PickResult pickedItem = RayCaster.Pick(pickRay, true, m_SelectionOptions.GetSelections());
                    if (GizmoRayCaster != null)
                    {
                        PickResult gizmoItem = GizmoRayCaster.Pick(pickRay, true, m_SelectionOptions.GetSelections());
                        if (gizmoItem.Hit && (!pickedItem.Hit || pickedItem.Distance > gizmoItem.Distance))
                            pickedItem = gizmoItem;
                    }
                    HandlePick(pickedItem);
                }
                // Reset here so that a release ending a drag, including one that picked nothing,
                // leaves the next press starting clean.
                m_Dragging = false;
                m_IsSelectionDragging = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                m_RightButtonDown = false;
            }
        }

        private static IBoxPicker GizmoBoxPicker
        {
            get { return ToolFramework.Instance.GizmoBoxPicker; }
        }

        public override void DoubleClick(object sender, MouseEventArgs e)
        {
            Ray pickRay;
            PickResult gizmoItem = null, pickedItem = null;

            // A double click never counts as a rectangle drag, even if the first click began one.
            m_IsSelectionDragging = false;

            if (m_Dragging == true)
                return;

            // Pick object
            pickRay = ToolFramework.Instance.CurrentCamera.WindowPointToRay(e.X, e.Y);
            gizmoItem = GizmoRayCaster.Pick(pickRay, true, m_SelectionOptions.GetSelections());
            pickedItem = RayCaster.Pick(pickRay, true, m_SelectionOptions.GetSelections());
            // Same choice as in MouseUp: the nearer hit wins, and a gizmo hit also wins when the
            // scene ray misses.
            if (gizmoItem.Hit)
            {
                if (pickedItem.Hit)
                {
                    if (pickedItem.Distance > gizmoItem.Distance)
                    {
                        pickedItem = gizmoItem;
                    }
                }
                else
                {
                    pickedItem = gizmoItem;
                }
            }

            HandleSelectGroup(pickedItem);
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            Entity selectedEntity;
            CommandService commandService = null;
            int i;
            EntityController controller;
            SelectionSet sel = null;

            // The whole delete runs inside one DeleteCommand, so a single undo step covers every
            // entity removed by this key press.
            if (e.KeyCode == LookInteractionMode.ControlScheme.Delete)
            {
                // Get the current selection
                sel = SelectionManager.Instance.CurrentSelection;
                // The count is read once, before any entity is deleted.
                int max = sel.Count;
                commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                commandService.StartCommand(new DeleteCommand());
                HashSet<Guid> deleted = new HashSet<Guid>();
                if (EntitiesDeletionStartedEvent != null)
                    EntitiesDeletionStartedEvent(this, EventArgs.Empty);
                for (i = 0; i < max; i++)
                {
                    selectedEntity = sel[i] as Entity;
                    if (selectedEntity != null)
                    {
                        if (selectedEntity.CanBeDeleted())
                        {
                            // Remove object from clipboard
                            if (m_Clipboard.Contains(selectedEntity)) m_Clipboard = new SelectionSet();

                            Guid guid;
                            controller = selectedEntity.Controller;
                            if (controller != null)
                            {
                                // The operation is recorded before the delete is attempted and
                                // removed again when the controller refuses, so the command only
                                // holds entities that were actually deleted.
                                EntityDeleteOperation deleteOperation = new EntityDeleteOperation(selectedEntity);
                                commandService.AddOperationToCurrentCommand(deleteOperation);
                                guid = selectedEntity.GUID;
                                if (!controller.Delete(guid)) { commandService.DeleteLastAddedOperation(); }
                                else { deleted.Add(guid); }
                            }
                        }
                    }
                }
                // The command is closed even when nothing was deleted; entities that cannot be
                // deleted or have no controller are passed over silently.
                commandService.StopCommand();
                if (EntitiesDeletedEvent != null)
                    EntitiesDeletedEvent(this, new EntitiesDeletedEventArgs(deleted));
            }
            else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control) { CopySelectionToClipBoard(); }
            else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control) { PasteClipboardToScene(); }
            else { base.KeyDown(sender, e); }
        }
        #endregion

        protected virtual void HandlePick(PickResult pickedItem)
        {
            SelectionManager selMan = SelectionManager.Instance;
            CommandService commandService, commandService2 = null;

            SelectOperation selOp;

            // Deselect everything, we want only one selected item per click
            if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Alt)
            {
                SelectionManager.Instance.DeselectAll(this, true);
            }

            // If something was picked
            if (pickedItem.Hit)
            {
                // With Alt, or with Ctrl while multiple selection is off, the hit goes through
                // Select instead of UpdateSelection.
                if (Control.ModifierKeys == Keys.Control && m_MultipleSelection)
                {
                    selMan.UpdateSelection(this, pickedItem.TargetObject);
                }
                else
                {
                    selMan.Select(this, pickedItem.TargetObject, true);
                }
                commandService2 = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                commandService2.StartCommand(new SelectCommand());
                // Built after the selection has changed, so the after-state is the live selection
                // and the before-state is the snapshot taken at MouseDown.
                selOp = new SelectOperation(this.m_OldSelection, selMan.CurrentSelection);
                commandService2.AddOperationToCurrentCommand(selOp);
                commandService2.StopCommand();
            }
            else
            {
                // A miss clears the selection even while Ctrl or Alt is held.
                SelectionManager.Instance.DeselectAll(this, true);
                // A deselect step is recorded only if something was selected at press time, so
                // clicking empty space with nothing selected leaves no undo entry.
                if (this.m_OldSelection.Count > 0)
                {
                    commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                    commandService.StartCommand(new DeselectCommand());
                    selOp = new SelectOperation(this.m_OldSelection, selMan.CurrentSelection);
                    commandService.AddOperationToCurrentCommand(selOp);
                    commandService.StopCommand();
                }
            }
        }

        protected virtual void HandlePick(List<PickResult> pickedItems)
        {
            ISelectable item;
            int i;
            CommandService commandService, commandService2 = null;
            SelectOperation selOp, clearOp;
            SelectionSet oldSelection = null, selection = null;
            PickResult result = null;
            item = null;
            oldSelection = null;
            selection = null;
            commandService = null;
            selOp = null;
            commandService2 = null;
            clearOp = null;

            // Deselect everything, we want only one selected item per click
            if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Alt)
            {
                SelectionManager.Instance.DeselectAll(this, true);
            }
            m_SelectedObjects.Clear();
            for (i = 0; i < pickedItems.Count; i++)
            {
                result = pickedItems[i];
                item = result.TargetObject;
                if (item != null)
                {
                    // Ctrl collects only items not yet selected, Alt only items already selected,
                    // and no modifier collects every hit.
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        // Read from the live selection, which this loop does not change; the
                        // manager is updated only after the loop.
                        oldSelection = SelectionManager.Instance.CurrentSelection;
                        if (oldSelection.Contains(item))
                            continue;
                        else
                            m_SelectedObjects.Add(item);
                    }
                    else if (Control.ModifierKeys == Keys.Alt)
                    {
                        selection = SelectionManager.Instance.CurrentSelection;
                        if (selection.Contains(item))
                            m_SelectedObjects.Add(item);
                        else
                            continue;
                    }
                    else
                    {
                        m_SelectedObjects.Add(item);
                    }
                }
            }
            if (m_SelectedObjects.Count > 0)
            {
                commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                commandService.StartCommand(new SelectCommand());
                // The undo step is recorded before the selection manager is updated, and its
                // after-state is built from the collected items alone.
                selOp = new SelectOperation(this.m_OldSelection, new SelectionSet(m_SelectedObjects));
                commandService.AddOperationToCurrentCommand(selOp);
                commandService.StopCommand();
                SelectionManager.Instance.UpdateSelection(this, m_SelectedObjects);
            }
            else if (this.m_OldSelection.Count > 0)
            {
                commandService2 = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                commandService2.StartCommand(new DeselectCommand());
                clearOp = new SelectOperation(this.m_OldSelection, new SelectionSet(new List<ISelectable>()));
                commandService2.AddOperationToCurrentCommand(clearOp);
                commandService2.StopCommand();
            }

        }

        protected virtual void HandleSelectGroup(PickResult pickedItem)
        {
            SelectionSet deselectionSet=null;
            List<ISelectable> groupObjects=null;

            if (pickedItem.Hit){
                // GroupID 0 marks an ungrouped object; such a hit changes nothing and leaves
                // m_HasDoubleClicked unset.
                if(pickedItem.TargetObject != null && pickedItem.TargetObject.GroupID!=0u){
                    deselectionSet = new SelectionSet();
                    deselectionSet.Add(pickedItem.TargetObject);
                    // The clicked object is deselected first, then the whole group from
                    // GroupGetter is added through UpdateSelection; no undo step is recorded.
                    SelectionManager.Instance.DoDeselect(this, deselectionSet, true);

                    groupObjects = GroupGetter.GetGroup(pickedItem.TargetObject.GroupID);
                    SelectionManager.Instance.UpdateSelection(this, groupObjects);
                    m_HasDoubleClicked = true;
                }
            }else{
                SelectionManager.Instance.DeselectAll(this, true);
            }
        }

        protected virtual void CopySelectionToClipBoard()
        {
            // The clipboard stores a snapshot of the selection, not clones; clones are made at
            // paste time, so each paste produces fresh objects.
            m_Clipboard = new SelectionSet(SelectionManager.Instance.CurrentSelection);
        }

        protected virtual void PasteClipboardToScene()
        {
            SelectionSet clone;
            CommandService commandService;
            Vector3 clipBoardCentroid;
            InteractionModeService interactionModeService = null;
            SelectInteractionMode selectInteractionMode;
            PickResult pick;
            Ray mouseRay = null;

            // Only when something is copied
            if (m_Clipboard.Count > 0)
            {
                // Pick where the mouse is
                Point mousePosition = System.Windows.Forms.Cursor.Position;
                Point formPosition = ToolFramework.Instance.RenderForm.PointToClient(mousePosition);
                mouseRay = LookInteractionMode.Camera.WindowPointToRay(formPosition.X, formPosition.Y);
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
                }
                else
                {
                    interactionModeService = null;
                }
                // The filters come from the default interaction mode; if that mode is not a
                // SelectInteractionMode, paste does nothing.
                selectInteractionMode = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
                if (selectInteractionMode != null)
                {
                    // Adding the terrain type lets the paste point land on the ground as well as
                    // on selectable objects; a miss ends the paste without a message.
                    pick = RayCaster.Pick(mouseRay, true, selectInteractionMode.SelectionOptions.GetSelections() | selectInteractionMode.SelectionOptions.GetTerrainType());

                    if (pick.Hit)
                    {
                        if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                        {
                            commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                        }
                        else
                        {
                            commandService = null;
                        }
                        commandService.StartCommand(new CloneCommand());
                        SelectionSet ss = new SelectionSet(SelectionManager.Instance.CurrentSelection);
                        // The command starts with a select step whose before- and after-states are
                        // the current selection, followed by one empty EntityNewOperation per
                        // clipboard item that is filled in once the clones exist.
                        SelectOperation selOp = new SelectOperation(ss, ss);
                        commandService.AddOperationToCurrentCommand(selOp);
                        List<EntityNewOperation> newOps = new List<EntityNewOperation>();
                        int max = m_Clipboard.Count;
                        for (int i = 0; i < max; i++)
                        {
                            EntityNewOperation newOp = new EntityNewOperation();
                            commandService.AddOperationToCurrentCommand(newOp);
                            newOps.Add(newOp);
                        }
                        // Paste new stuff
                        clone = (SelectionSet)m_Clipboard.Clone(true);
                        if (clone.Count > 0)
                        {
                            // Calculate centroid of selection
                            clipBoardCentroid = new Vector3();
                            foreach (ISelectable sel in m_Clipboard)
                            {
                                clipBoardCentroid.Add(sel.Position);
                            }
                            // The sum of the originals' positions is divided by the clone count.
                            clipBoardCentroid /= clone.Count;
                            // Calculate vector from old centroid position to new position
                            Vector3 delta = new Vector3(pick.Position - clipBoardCentroid);
                            SelectionManager.Instance.Select(clone, true);
                            // Update new objects with new position
                            int idx = 0;
                            foreach (ISelectable item in clone)
                            {
                                Entity entity = item as Entity;
                                if (entity != null)
                                {
                                    newOps[idx].SetEntity(entity);
                                    entity.Position += delta;
                                }
                                idx++;
                            }
                            // Snap to floor for correct height
                            if (LookInteractionMode.ControlScheme.SnapToFloor)
                            {
                                // The clones are made unpickable during the downward casts so the
                                // rays do not stop on the clones themselves; pickability is
                                // restored afterwards.
                                clone.Pickable = false;
                                foreach (ISelectable item in clone)
                                {
                                    Vector3 pos = new Vector3(item.Position);
                                    // The ray starts 100 units above the item and reaches 100000
                                    // down; a hit replaces the whole position, moving the item
                                    // onto the first surface below that start.
                                    pos.Y += 100;
                                    Ray DownRay = new Ray(-Vector3.YAxis, pos, 100000);
                                    PickResult result = RayCaster.Pick(DownRay, false, selectInteractionMode.SelectionOptions.GetSelections() | selectInteractionMode.SelectionOptions.GetTerrainType());
                                    if (result.Hit)
                                    {
                                        item.Position = result.Position;
                                    }
                                }
                                clone.Pickable = true;
                            }

                            // The last step records the selection before the paste as the
                            // before-state and the clones as the after-state.
                            SelectOperation newSelOp = new SelectOperation(ss, clone);
                            commandService.AddOperationToCurrentCommand(newSelOp);
                            commandService.StopCommand();
                        }
                        else
                        {
                            commandService.StopCommand();
                            // With nothing cloned, the command is closed and then removed, so no
                            // empty undo step remains.
                            commandService.DeleteLastAddedCommand();
                        }
                        // A partial clone is kept and reported only after its command is complete.
                        if (clone.Count < m_Clipboard.Count)
                        {
                            ErrorService errorService;
                            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                            {
                                errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                            }
                            else
                            {
                                errorService = null;
                            }
                            errorService.Msg("Some objects could not be cloned!");
                        }
                    }
                }
            }
            else
            {
                ErrorService errorService;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                }
                else
                {
                    errorService = null;
                }
                errorService.Msg("Nothing to paste!");
            }

        }

    }
}
