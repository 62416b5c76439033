/*
 * An abstract interaction mode for editing the selected object's size and transform by dragging
 * axes on two gizmos, a shape gizmo and an edit gizmo. Input it does not use is passed on to the
 * default select mode. Moving the mouse with no button held picks the axis under the pointer,
 * trying the edit gizmo before the shape gizmo, and keeps it in m_CurrentEditAxis. Pressing the
 * select button on that axis raises InteractionStarted, and the first drag move opens one undoable
 * command that blocks other commands until the button is released. Subclasses provide Init, the
 * per-frame HandleUpdate, gizmo activation and the drag handling itself.
 */
using System;
using System.Windows.Forms;

namespace AlnoTix
{
    public abstract class IShapeEditInteractionMode : LookInteractionMode
    {
        #region members

        /// <summary>
        /// Null means the mode uses BaseInteractionMode.Camera; the OverrideCamera getter applies
        /// that fallback.
        /// </summary>
        protected Camera m_OverrideCamera;
        protected string name;
        private System.EventHandler<VisualHint.SmartPropertyGrid.PropertyChangedEventArgs> m_EditGizmoChangedHandler;
        protected IGizmo m_ShapeGizmo;
        protected IGizmo m_EditGizmo;
        private ShapeEditOptions m_ShapeEditOptions = null;
        /// <summary>
        /// Holds the axis under the pointer on either gizmo, or NOAXIS when there is none.
        /// MouseDown and MouseUp both branch on this value.
        /// </summary>
        protected EGizmoAxis m_CurrentEditAxis;
        /// <summary>
        /// Holds the last pressed shape-gizmo axis that is outside the move-axis range. Hover code
        /// leaves its highlight on when the pointer moves away from it.
        /// </summary>
        protected EGizmoAxis m_SelectedEditAxis;
        protected BelraLor.Vector3 m_LastPosition;
        /// <summary>
        /// When this is set, Activate skips base.Activate, and extent refreshes after a mouse-up go
        /// to the parent rather than to this mode.
        /// </summary>
        protected ShapeEditInteractionMode m_ParentMode;
        /// <summary>
        /// When true, starting an interaction opens a locked selection for edit before
        /// InteractionStarted listeners run.
        /// </summary>
        protected bool m_AutoCheckout = true;
        /// <summary>
        /// True from the first drag move, which opens the command, until the select-button release,
        /// which unblocks and stops it. This keeps a drag to a single command.
        /// </summary>
        private bool m_Editing;
        private bool m_Cloning;
        /// <summary>
        /// Gates Update. It is cleared when the level unloads and the gizmos are destroyed, and set
        /// again when a level loads.
        /// </summary>
        private bool m_AllowUpdate;
        /// <summary>
        /// When true, presses, moves and keys that this mode does not use are forwarded to the
        /// default SelectInteractionMode.
        /// </summary>
        private bool m_AllowSelection;
        /// <summary>
        /// Drag moves are handled only while this is set. It is cleared on a select-button release
        /// and on Deactivate.
        /// </summary>
        private bool m_MouseDown;
        #endregion //members

        #region lifecycle

        public IShapeEditInteractionMode(IGizmo shapeGizmo, IGizmo editGizmo, object senderToListenTo)
            : base(senderToListenTo)
        {
            m_ShapeGizmo = shapeGizmo;
            m_EditGizmo = editGizmo;
            m_LastPosition = BelraLor.Vector3.Zero;

            m_CurrentEditAxis = EGizmoAxis.NOAXIS;
            m_SelectedEditAxis = EGizmoAxis.NOAXIS;
            m_OverrideCamera = null;

            m_ParentMode = null;

            m_Editing = false;
            m_Cloning = false;
            m_AllowUpdate = true;
            m_AllowSelection = true;

            name = "IShapeEdit";
            
            System.Resources.ResourceManager tempManager;
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            tempManager = new System.Resources.ResourceManager("AlnoTix.Icons", myAssembly);
            // The icon is the "ShapeEdit" object from the AlnoTix.Icons resources, cast to a
            // Bitmap.
            Icon = (System.Drawing.Bitmap)tempManager.GetObject("ShapeEdit");

            // Unloading a level destroys both gizmos and stops updates; loading a level re-enables
            // updates.
            ToolFramework.Instance.Game.LevelLoaded += new System.EventHandler(this.OnLevelLoaded);
            ToolFramework.Instance.Game.LevelUnloaded += new System.EventHandler(this.OnLevelUnloaded);
            // Init is called last, after every field has been set. As a virtual call made from a
            // constructor, the subclass override runs before the subclass's own constructor body.
            Init();
        }

        /// <summary>
        /// InteractionStarted is raised when the select button goes down on a real axis.
        /// InteractionFinished is raised from MouseUp when that button is released on a real axis.
        /// </summary>
        public event Action InteractionStarted = null;
        public event Action InteractionFinished = null;

        #endregion //lifecycle

        #region TypeName
        public override System.String Name
        {
            get { return name; }
        }

        public override System.String ToolTip
        {
            get { return "Edit Box bounds (right click for options)"; }
        }
        #endregion //TypeName
		#region PublicFunctions
        public abstract void Init();
        public abstract void HandleMouseMoveOnAxis(MouseEventArgs e);
        public abstract void HandleUpdate();
        public abstract void HandleActivateGizmos();
        public abstract void RefreshShape();

        public virtual Camera OverrideCamera
        {
            set { m_OverrideCamera = value; }
            get { return m_OverrideCamera != null ? m_OverrideCamera : BaseInteractionMode.Camera; }
        }

        public virtual ShapeEditOptions ShapeOptions
        {
            set { m_ShapeEditOptions = value; }
            get { return m_ShapeEditOptions; }
        }

        /// <summary>
        /// Activation requires a selected object and both gizmos. If any of these is missing, it
        /// returns false and changes nothing. A mode with a parent leaves base activation to that
        /// parent. The subclass sets up its gizmos only when the selection is attached to the
        /// scene.
        /// </summary>
        public override bool Activate()
        {
            if (      SelectionManager.Instance.HasSelectedObject 
                   && m_ShapeGizmo != null && m_EditGizmo != null)
            {
                if (m_ParentMode == null)
                {
                    base.Activate();
                }
                ShapeGizmoController.Instance.CurrentGizmo = m_ShapeGizmo;

                if (SelectionManager.Instance.CurrentSelection.IsAttachedToScene)
                {
                    this.HandleActivateGizmos();
                }
                ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();

                return true; ;
            }
            return false;
        }

        /// <summary>
        /// The base value is 0; subclasses may override it.
        /// </summary>
        public virtual int ShapeInteractionModeType
        {
            get { return 0; }
        }

        public virtual bool AllowSelection
        {
            set { m_AllowSelection = value; }
            get { return m_AllowSelection; }
        }

        /// <summary>
        /// Deactivation turns multiple selection back on for the default mode when that mode is a
        /// SelectInteractionMode. It clears the pointer and selected axes, hides both gizmos and
        /// always returns true.
        /// </summary>
        public override bool Deactivate()
        {
            if (AllowSelection)
            {
                InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
                SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
                if (select != null)
                {
                    select.EnableMultipleSelection(true);
                }
            }

            m_MouseDown = false;

            base.Deactivate();

            ShapeGizmoController.Instance.CurrentGizmo = null;
            m_CurrentEditAxis = EGizmoAxis.NOAXIS;
            m_SelectedEditAxis = EGizmoAxis.NOAXIS;
            
            m_ShapeGizmo.Hide();            
            m_EditGizmo.Hide();

            ToolFramework.Instance.CurrentControlScheme.FireSnapChanged();

            return true;
        }

        /// <summary>
        /// For the select button, the action depends on the axis held at release. NOAXIS forwards
        /// the release and refreshes extents, IGNOREAXIS does nothing, and any other axis raises
        /// InteractionFinished. Other buttons clear both axes, forward the release and refresh
        /// extents.
        /// </summary>
        public override void  MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == ControlScheme.SelectButton)
			{
                m_MouseDown = false;

				EGizmoAxis editAxis = m_CurrentEditAxis;
				switch(editAxis)
				{
					case EGizmoAxis.NOAXIS:
					{
						m_CurrentEditAxis = EGizmoAxis.NOAXIS;
						m_SelectedEditAxis = EGizmoAxis.NOAXIS;
                        if (AllowSelection)
                        {
                            InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
                            SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
                            select.MouseUp(sender, e);
                        }

						ShapeEditInteractionMode parent = m_ParentMode;
						if (parent != null)
						{
							// Null arguments are enough, because OnPropertyChanged only re-reads
							// the selection size into the shape gizmo's extents.
							parent.OnPropertyChanged(null, null);
						}
						else
						{
							OnPropertyChanged(null, null);
						}
						break;
					}
					case EGizmoAxis.IGNOREAXIS:
					{
						break;
					}
					default:
					{
						Action handler = InteractionFinished;
						if (handler != null)
						{
							handler();
						}
						break;
					}
				}
				// This closes the command that the first drag move opened. It unblocks before
				// stopping, matching the StartCommand then BlockCommands order in MouseMove.
				if (editAxis != EGizmoAxis.NOAXIS && m_Editing)
				{
					CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) as CommandService;
					commands.UnBlockCommands();
					commands.StopCommand();
					m_Editing = false;
					if (m_Cloning)
					{
						m_Cloning = false;
					}
				}
 				// This is reached only when cloning was set but the block above did not clear it,
 				// for example on a NOAXIS release or when no drag move happened. BlockCommands is
 				// called only once m_Editing is set, so here the command is stopped without
 				// unblocking.
 				if (m_Cloning)
 				{
 					m_Cloning = false;
					CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) as CommandService;
					commands.StopCommand();
				}
			}
			else 
			{
				m_CurrentEditAxis = EGizmoAxis.NOAXIS;
				m_SelectedEditAxis = EGizmoAxis.NOAXIS;
				if (AllowSelection)
				{
					InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
					SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
					select.MouseUp(sender, e);
                }

				ShapeEditInteractionMode parent = m_ParentMode;
				if (parent != null)
				{
					parent.OnPropertyChanged(null, null);
				}
				else
				{
					OnPropertyChanged(null, null);
				}
			}
		}

		/// <summary>
		/// The select button on empty space goes to selection. On a real axis with objects
		/// selected, it starts an interaction. Other buttons are forwarded when selection is
		/// allowed.
		/// </summary>
		public override void MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == ControlScheme.SelectButton)
			{
                m_MouseDown = true;

				if (m_CurrentEditAxis == EGizmoAxis.NOAXIS )
				{
					// We are not on any axis, let do the object selection
                    if (AllowSelection)
                    {
                        InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
                        SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
                        select.MouseDown(sender, e);
                    }
                }

				if (SelectionManager.Instance.HasSelectedObjects)
				{
					switch(m_CurrentEditAxis)
					{
						case EGizmoAxis.NOAXIS:
						case EGizmoAxis.IGNOREAXIS:
						{
							break;
						}
						default:
						{
							this.OnInteractionStarted();

							// This relies on the enum order. Axes inside
							// FIRSTMOVEAXIS..LASTMOVEAXIS leave the selected axis alone. Any other
							// axis takes over the selection highlight, and the previously selected
							// axis is unhighlighted first.
							if (	m_CurrentEditAxis < EGizmoAxis.FIRSTMOVEAXIS
								||	m_CurrentEditAxis > EGizmoAxis.LASTMOVEAXIS)
							{
								m_ShapeGizmo.HighlightAxis(m_SelectedEditAxis, false);
								m_SelectedEditAxis = m_CurrentEditAxis;
								m_ShapeGizmo.HighlightAxis(m_CurrentEditAxis, true);
							}

							break;
						}
					}
				}

				// m_LastPosition is reset on every select-button press, whether or not an axis was
				// hit.
				m_LastPosition = new BelraLor.Vector3();
			}
			else if (AllowSelection)
			{
				InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
				SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
				select.MouseDown(sender, e);
			}
		}

		/// <summary>
		/// With no button held, this only updates hover state and highlights. A drag with the
		/// select button on an axis after a press in this mode edits the shape. Everything else
		/// goes to the select mode when allowed.
		/// </summary>
		public override void MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None)
			{
				if (OverrideCamera != null && m_EditGizmo.Hidden == false)
				{
					var ray = OverrideCamera.WindowPointToRayInWindow(e.X, e.Y, m_senderToListenTo);

					EGizmoAxis newEditAxis = m_EditGizmo.PickAxis(ray);
					EGizmoAxis currentEditAxis = m_CurrentEditAxis;
					// m_CurrentEditAxis may hold a shape-gizmo axis, so a move that stays on shape
					// axis A first clears A here, because the edit gizmo returned NOAXIS. The
					// block below then picks A again, re-highlights it and stores it.
					if (  newEditAxis != currentEditAxis)
					{
						if  (newEditAxis == EGizmoAxis.NOAXIS)
						{
							m_EditGizmo.HighlightAxis(currentEditAxis, false);
							currentEditAxis = m_CurrentEditAxis;
							if (  currentEditAxis != m_SelectedEditAxis)
							{
								m_ShapeGizmo.HighlightAxis(currentEditAxis, false);
							}
							m_CurrentEditAxis = EGizmoAxis.NOAXIS;
						}
						else if (currentEditAxis == EGizmoAxis.NOAXIS)
						{
							m_EditGizmo.HighlightAxis(newEditAxis, true);
						}
						else
						{
							m_EditGizmo.HighlightAxis(currentEditAxis, false);
							currentEditAxis = m_CurrentEditAxis;
							if (  currentEditAxis != m_SelectedEditAxis)
							{
								m_ShapeGizmo.HighlightAxis(currentEditAxis, false);
							}
							m_CurrentEditAxis = EGizmoAxis.NOAXIS;
							m_EditGizmo.HighlightAxis(newEditAxis, true);
						}
						m_CurrentEditAxis = newEditAxis;
					}
					// The shape gizmo is tested only when the edit gizmo missed, so edit-gizmo
					// axes take priority where the two overlap.
					if (newEditAxis == EGizmoAxis.NOAXIS )
					{
						EGizmoAxis newShapeAxis = m_ShapeGizmo.PickAxis(ray);
						EGizmoAxis currentShapeAxis = m_CurrentEditAxis;
						if (  newShapeAxis != currentShapeAxis)
						{ 
							if  (newShapeAxis == EGizmoAxis.NOAXIS)
							{
								if ( currentShapeAxis != m_SelectedEditAxis )
								{
									m_ShapeGizmo.HighlightAxis(currentShapeAxis, false);
								}
								m_EditGizmo.HighlightAxis(m_CurrentEditAxis, false);
								m_CurrentEditAxis = EGizmoAxis.NOAXIS;
							}
							else if (currentShapeAxis == EGizmoAxis.NOAXIS)
							{
								m_ShapeGizmo.HighlightAxis(newShapeAxis, true);
							}
							else
							{
								if ( currentShapeAxis != m_SelectedEditAxis )
								{
									m_ShapeGizmo.HighlightAxis(currentShapeAxis, false);
								}
								m_EditGizmo.HighlightAxis(m_CurrentEditAxis, false);
								m_CurrentEditAxis = EGizmoAxis.NOAXIS;
								m_ShapeGizmo.HighlightAxis(newShapeAxis, true);
							}
							m_CurrentEditAxis = newShapeAxis;
						}
					}
				}
				else if (OverrideCamera != null && m_ShapeGizmo.Hidden == false)
				{
					var ray = OverrideCamera.WindowPointToRayInWindow(e.X, e.Y, m_senderToListenTo);

					EGizmoAxis newShapeAxis = m_ShapeGizmo.PickAxis(ray);
					EGizmoAxis currentShapeAxis = m_CurrentEditAxis;
					if (  newShapeAxis != currentShapeAxis)
					{ 
						if  (newShapeAxis == EGizmoAxis.NOAXIS)
						{
							if ( currentShapeAxis != m_SelectedEditAxis )
							{
								m_ShapeGizmo.HighlightAxis(currentShapeAxis, false);
							}
							m_EditGizmo.HighlightAxis(m_CurrentEditAxis, false);
							m_CurrentEditAxis = EGizmoAxis.NOAXIS;
						}
						else if (currentShapeAxis == EGizmoAxis.NOAXIS)
						{
							m_ShapeGizmo.HighlightAxis(newShapeAxis, true);
						}
						else
						{
							if ( currentShapeAxis != m_SelectedEditAxis )
							{
								m_ShapeGizmo.HighlightAxis(currentShapeAxis, false);
							}
							m_EditGizmo.HighlightAxis(m_CurrentEditAxis, false);
							m_CurrentEditAxis = EGizmoAxis.NOAXIS;
							m_ShapeGizmo.HighlightAxis(newShapeAxis, true);
						}
						m_CurrentEditAxis = newShapeAxis;
					}
				}
				else
				{
					// With no camera or both gizmos hidden, the axis is cleared without changing
					// any highlight.
					m_CurrentEditAxis = EGizmoAxis.NOAXIS;
				}
			}
			else if (OverrideCamera != null && e.Button == ControlScheme.SelectButton
					&& m_CurrentEditAxis != EGizmoAxis.NOAXIS && m_MouseDown )
			{
				// The first step of a drag only records its starting point, so the operations
				// opened below still take the shape's starting state.
				this.HandleMouseMoveOnAxis(e);
				// The command is opened once per drag. Unless cloning, it starts a
				// TranslateCommand and then adds select, transform and size operations built from
				// the same selection set. While the command is open, BlockCommands holds off other
				// commands.
				if (m_Editing == false)
				{
					CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) as CommandService;
					if (m_Cloning == false)
					{
						commands.StartCommand(new TranslateCommand());
					}
					SelectionSet snap = new SelectionSet(SelectionManager.Instance.CurrentSelection);

					SelectOperation selOp = new SelectOperation(snap,snap);
					commands.AddOperationToCurrentCommand(selOp);

					TransformOperation transformOperation = new TransformOperation(snap);
					commands.AddOperationToCurrentCommand(transformOperation);

					// SizeOperation stores each entity's GUID and current size when constructed,
					// so it captures the sizes at this point of the drag.
					SizeOperation sizeOperation = new SizeOperation(snap);
					commands.AddOperationToCurrentCommand(sizeOperation);
				
					commands.BlockCommands();

					m_Editing = true;
				}
			}
			else if (AllowSelection)
			{
				InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
				SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
				select.MouseMove(sender, e);
			}
		}

		/// <summary>
		/// Key and double-click events are not used by this mode; they are only forwarded to the
		/// select mode when selection is allowed.
		/// </summary>
		public override void KeyDown(object sender, KeyEventArgs e)
		{
			if (AllowSelection)
			{
				InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
				SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
				select.KeyDown(sender, e);
			}
		}

		public override void KeyUp(object sender, KeyEventArgs e)
		{
			if (AllowSelection)
			{
				InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
				SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
				select.KeyUp(sender, e);
			}
		}

		public override void DoubleClick(object sender, MouseEventArgs e)
		{
			if (AllowSelection)
			{
				InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) as InteractionModeService;
				SelectInteractionMode select = service.GetDefaultInteractionMode() as SelectInteractionMode;
				select.DoubleClick(sender, e);
			}
		}

        /// <summary>
        /// HandleUpdate runs every frame while updates are allowed and both gizmos exist, so it
        /// does not run after a level unload.
        /// </summary>
        public override void Update(double currentTime, float deltaTime)
        {
            if (m_AllowUpdate && m_ShapeGizmo != null && m_EditGizmo != null)
            {
                this.HandleUpdate();
            }
        }

        /// <summary>
        /// The event arguments are ignored. The shape gizmo's extents become half of the selection
        /// size, for example a size of (4, 2, 6) gives extents of (2, 1, 3).
        /// </summary>
        public override void OnPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
            if (m_ShapeGizmo != null && SelectionManager.Instance.HasSelectedObject && SelectionManager.Instance.CurrentSelection.IsAttachedToScene)
            {
                m_ShapeGizmo.Extents = SelectionManager.Instance.CurrentSelection.Size / 2f;
            }
        }

        public void SetParentMode(ShapeEditInteractionMode parentMode)
        {
            m_ParentMode = parentMode;
        }

        #endregion
 		#region EventHandlers

		private void OnLevelLoaded(object sender, EventArgs e)
		{
            m_AllowUpdate = true;
		}

		private void OnLevelUnloaded(object sender, EventArgs e)
		{
            this.Destroy();
        }

        #endregion //EventHandlers
        #region HelperFunctions

        /// <summary>
        /// Updates are stopped first so that HandleUpdate does not run on destroyed gizmos. The
        /// gizmo fields stay set, and the level events stay subscribed.
        /// </summary>
        private void Destroy()
        {
            m_AllowUpdate = false;

            if (m_EditGizmo != null)
            {
                m_EditGizmo.Destroy();
            }
            if (m_ShapeGizmo != null)
            {
                m_ShapeGizmo.Destroy();
            }
        }

        /// <summary>
        /// A locked selection is opened for edit before listeners are notified. This happens only
        /// while m_AutoCheckout is true and a selection exists.
        /// </summary>
        private void OnInteractionStarted()
        {
            if (m_AutoCheckout == true)
            {
                SelectionSet selection = SelectionManager.Instance.CurrentSelection;

                if (selection != null)
                {
                    if (selection.Locked == true)
                    {
                        selection.OpenForEdit();
                    }
                }
            }

            Action handler = InteractionStarted;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnInteractionFinished()
        {
            Action handler = InteractionFinished;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
