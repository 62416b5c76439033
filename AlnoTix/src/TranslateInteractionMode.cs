/*
 * An editor interaction mode that moves the selected objects by dragging an axis or plane of a
 * gizmo, records each drag as an undoable command and hands most other input to the default select
 * mode. Hovering with no button picks and highlights an axis into m_CurrentTranslateAxis. A
 * select-button drag on that axis then calls DoTranslateOnAxis or DoTranslateOnPlane on every
 * move; these track the dragged point in m_LastPosition and apply snapped offsets to the
 * selection. The first move of a drag opens a TranslateCommand, unless a shift-click already
 * opened a CloneCommand, and MouseUp stops it. Each MouseDown clears m_LastPosition so the next
 * drag starts from a fresh reference point, and Update drops moved objects onto the surface below
 * when snap-to-floor is on.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelraLor;
#endregion

namespace AlnoTix
{
	public class TranslateInteractionMode : LookInteractionMode
	{
		//----------------------------------------------------------------------
		public TranslateInteractionMode(
			IGizmo gizmo,
			object senderToListenTo) : base(senderToListenTo)
		{
			m_Gizmo = gizmo;
			m_NeedsUpdate = false;
			// A zero m_LastPosition tells DoTranslateOnAxis and DoTranslateOnPlane that a drag has
			// no reference point yet.
			m_LastPosition = Vector3.Zero;
			// NOAXIS means no gizmo part is under the cursor, so select-button presses go to the
			// default select mode.
			m_CurrentTranslateAxis = GizmoAxis.NOAXIS;

			m_Options = new TranslateOptions();

			name = "Translate";

			m_TranslateModifierPressed = false;
			m_Translating = false;
			m_Cloning = false;

			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.Resources.ResourceManager manager = new System.Resources.ResourceManager("AlnoTix.Icons", assembly);
			// ResourceManager.GetObject returns null for a missing entry, so m_Icon is null rather
			// than an exception being thrown.
			m_Icon = (System.Drawing.Bitmap)manager.GetObject("Translate");

			// register for exit event so we can clean up
			ToolFramework.Instance.Game.GameExits += new EventHandler(Game_GameExits);
		}

		//----------------------------------------------------------------------
		public override string Name
		{
			get { return name; }
		}

		//----------------------------------------------------------------------
		public override Object Options
		{
			get { return m_Options; }
		}

		public override string ToolTip
		{
			get { return "Translate objects (right click for options)"; }
		}

		//----------------------------------------------------------------------
		public override bool Activate()
		{
			base.Activate();

			// The gizmo is handed to the controller even when nothing is selected; it is only
			// shown and placed below.
			GizmoController.Instance.CurrentGizmo = m_Gizmo;

			if (m_Gizmo != null && SelectionManager.Instance.HasSelectedObjects)
			{
				// A selection that is not pickable leaves the gizmo in its current visibility and
				// pose.
				if (SelectionManager.Instance.CurrentSelection.Pickable)
				{
					m_Gizmo.Show();
					m_Gizmo.Position = SelectionManager.Instance.CurrentSelection.Position;

					// With the World coordinate system the gizmo takes the selection's rotation;
					// any other setting resets it to identity.
					if (ToolFramework.Instance.CoordinateSystemProperty == CoordinateSystem.World)
					{
						m_Gizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;
					}
					else
					{
						m_Gizmo.Rotation = Matrix3.Identity;
					}
				}
			}

			return true;
		}

		//----------------------------------------------------------------------
		public override bool Deactivate()
		{
			base.Deactivate();

			// Clearing the controller's gizmo happens whether or not this mode had one.
			GizmoController.Instance.CurrentGizmo = null;

			if (m_Gizmo != null)
			{
				m_Gizmo.Hide();
			}

			return true;
		}

		//----------------------------------------------------------------------
		public override void MouseUp(Object sender, MouseEventArgs e)
		{
			if (e.Button == ControlScheme.SelectButton)
			{
				// Releasing after pressing on an axis ends the drag and closes the command opened
				// by MouseMove.
				if (m_CurrentTranslateAxis != GizmoAxis.NOAXIS)
				{
					// m_Translating is only set once a drag move happened, so a press and release
					// on an axis without moving stops nothing here.
					if (m_Translating)
					{
						CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
						commandService.StopCommand();
						m_Translating = false;

						// Clearing the flag here keeps the block below from calling StopCommand a
						// second time for the same clone.
						if (m_Cloning)
						{
							m_Cloning = false;
						}
					}
				}
				else
				{
					// With C held the press already placed the selection, so the release is not
					// passed on.
					if (!m_TranslateModifierPressed)
					{
						InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
						SelectInteractionMode defaultInteractionMode =
							interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
						defaultInteractionMode.MouseUp(sender, e);
					}
				}
				// Reached with m_Cloning still set when a shift-click cloned but the mouse never
				// moved, so the CloneCommand is closed here.
				if (m_Cloning)
				{
					m_Cloning = false;

					CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					commandService.StopCommand();
				}
			}
			else
			{
				// this will happen if a second mouse button is pressed when already translating
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode defaultInteractionMode =
					interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				defaultInteractionMode.MouseUp(sender, e);
			}
		}

		//----------------------------------------------------------------------
		public override void MouseDown(Object sender, MouseEventArgs e)
		{
			if (e.Button == ControlScheme.SelectButton)
			{
				// Holding C turns a select click into placing the whole selection at the first
				// surface the cursor ray hits, including terrain.
				if (m_TranslateModifierPressed)
				{
					if (SelectionManager.Instance.HasSelectedObjects)
					{
						SelectionSet set = SelectionManager.Instance.CurrentSelection;

						Ray ray = Camera.WindowPointToRay(e.X, e.Y);

						InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
						SelectInteractionMode selectInteractionMode =
							interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
						PickResult result = RayCaster.Pick(ray, true, selectInteractionMode.SelectionOptions.GetSelections() | selectInteractionMode.SelectionOptions.GetTerrainType());
						if (result.Hit)
						{
							set.SetPosition(result.Position);
						}
					}
				}
				else if(m_CurrentTranslateAxis != GizmoAxis.NOAXIS &&
					SelectionManager.Instance.HasSelectedObjects && 
					Keys.Shift == Control.ModifierKeys)
				{
					// Set before the command starts so that MouseMove adds its select and
					// transform operations to this CloneCommand instead of starting a
					// TranslateCommand.
					m_Cloning = true;

					CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					commandService.StartCommand(new CloneCommand());

					// To undo a clone, we need to delete the new ones, and select the old ones, and set up the original prev/new transforms
					SelectionSet oldObjects = new SelectionSet(SelectionManager.Instance.CurrentSelection);
					SelectOperation selectOldObjectsOperation = new SelectOperation(oldObjects, oldObjects);
					commandService.AddOperationToCurrentCommand(selectOldObjectsOperation);

					List<EntityNewOperation> entityNewOperations = new List<EntityNewOperation>();
					// One empty EntityNewOperation per original is added now and filled by index
					// once the clones exist.
					for (int i = 0; i < oldObjects.Count; i++)
					{
						EntityNewOperation op = new EntityNewOperation();
						commandService.AddOperationToCurrentCommand(op);
						entityNewOperations.Add(op);
					}

					// Then we need to clone the objects and select them
					SelectionSet newObjects = (SelectionSet)oldObjects.Clone(true);
					if (newObjects.Count > 0)
					{
						SelectionManager.Instance.Select(newObjects, true);

						// Now set up the undo operations
						int i = 0;
						// i pairs each clone with the placeholder at the same position, which
						// relies on newObjects enumerating no more items than oldObjects has.
						foreach (ISelectable selectable in newObjects)
						{
							System.Diagnostics.Debug.Assert(selectable is Entity);

							// A non-Entity item leaves its placeholder unset but still advances i,
							// keeping later clones aligned with their placeholders.
							if (selectable is Entity)
							{
								entityNewOperations[i].SetEntity(selectable as Entity);
							}
							i++;
						}

						SelectOperation selectNewObjectsOperation = new SelectOperation(oldObjects, newObjects);
						commandService.AddOperationToCurrentCommand(selectNewObjectsOperation);
					}
					else
					{
						// When cloning produced nothing, the command just started is removed and
						// the flag cleared so MouseUp does not stop it.
						m_Cloning = false;
						commandService.DeleteLastAddedCommand();
					}
				}
				else if (m_CurrentTranslateAxis == GizmoAxis.NOAXIS)
				{
					InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
					SelectInteractionMode defaultInteractionMode =
						interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
					defaultInteractionMode.MouseDown(sender, e);
				}

				// Cleared on every select-button press so the first drag move only sets a new
				// reference point instead of jumping by the distance from the last drag.
				m_LastPosition = new Vector3();
			}
			else if (e.Button == MouseButtons.Right)
			{
				// Ctrl+right click drops one selected object at the surface under the cursor; a
				// multi-object selection is left alone.
				if (Keys.Control == Control.ModifierKeys && SelectionManager.Instance.HasSelectedObjects)
				{
					// Drop to position, if only one item selected
					SelectionSet set = SelectionManager.Instance.CurrentSelection;
					if (set.Count == 1)
					{
						Ray ray = Camera.WindowPointToRay(e.X, e.Y);

						InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
						SelectInteractionMode selectInteractionMode =
							interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
						PickResult result = RayCaster.Pick(ray, true, selectInteractionMode.SelectionOptions.GetSelections() | selectInteractionMode.SelectionOptions.GetTerrainType());
						if (result.Hit)
						{
							set.Position = result.Position;
						}
					}
				}
			}
			else
			{
				// If a different mouse button is used, get the select interaction mode and let it handle that
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode defaultInteractionMode =
					interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				defaultInteractionMode.MouseDown(sender, e);
			}
		}

		//----------------------------------------------------------------------
		public override void MouseMove(Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None)
			{
				if (m_Gizmo != null && !m_Gizmo.Hidden)
				{
					// mouse is moving without a button
					Ray probeRay = Camera.WindowPointToRay(e.X, e.Y);
					// The gizmo reports which axis or plane, if any, the cursor ray crosses.
					GizmoAxis axis = (GizmoAxis)m_Gizmo.PickAxis(probeRay);
					if (axis != m_CurrentTranslateAxis)
					{
						// Leaving every axis removes the highlight from the one that was lit.
						if (axis == GizmoAxis.NOAXIS)
						{
							m_Gizmo.HighlightAxis((EGizmoAxis)m_CurrentTranslateAxis, false);
							m_CurrentTranslateAxis = GizmoAxis.NOAXIS;
						}
						else
						{
							// Moving from empty space onto an axis only needs the new highlight.
							if (m_CurrentTranslateAxis == GizmoAxis.NOAXIS)
							{
								m_Gizmo.HighlightAxis((EGizmoAxis)axis, true);
							}
							else
							{
								// Moving straight from one axis to another removes the old
								// highlight before lighting the new one.
								m_Gizmo.HighlightAxis((EGizmoAxis)m_CurrentTranslateAxis, false);
								m_CurrentTranslateAxis = GizmoAxis.NOAXIS;
								m_Gizmo.HighlightAxis((EGizmoAxis)axis, true);
							}
						}

						m_CurrentTranslateAxis = axis;
					}
				}
				else
				{
					// A hidden or absent gizmo cannot be dragged, so a later press falls through
					// to the select mode.
					m_CurrentTranslateAxis = GizmoAxis.NOAXIS;
				}
			}
			else if (e.Button == ControlScheme.SelectButton && m_CurrentTranslateAxis != GizmoAxis.NOAXIS)
			{
				// mouse is down and we're on an axis
				Vector3 startPosition = Vector3.Zero;
				// With nothing selected the start position stays zero.
				if (SelectionManager.Instance.HasSelectedObjects)
				{
					startPosition = SelectionManager.Instance.CurrentSelection.Position;
				}

				Ray raySelect = Camera.WindowPointToRay(e.X, e.Y);

				// Single axes drag along GetAxis's vector, while planes pass that vector as the
				// plane normal; NOAXIS cannot reach here and other values move nothing.
				switch (m_CurrentTranslateAxis)
				{
					case GizmoAxis.XAXIS:
					case GizmoAxis.YAXIS:
					case GizmoAxis.ZAXIS:
						DoTranslateOnAxis(startPosition, GizmoController.Instance.GetAxis(m_CurrentTranslateAxis), raySelect.Position, raySelect.Direction);
						break;
					case GizmoAxis.YZPLANE:
					case GizmoAxis.XZPLANE:
					case GizmoAxis.XYPLANE:
						DoTranslateOnPlane(startPosition, GizmoController.Instance.GetAxis(m_CurrentTranslateAxis), raySelect.Position, raySelect.Direction);
						break;
				}

				// The first drag move after MouseDown only sets m_LastPosition, so the selection
				// is still unmoved when TransformOperation captures it below.
				if (!m_Translating)
				{
					CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					if(!m_Cloning)
					{
						commandService.StartCommand(new TranslateCommand());
					}

					// The operations get their own copy of the selection rather than the live set.
					SelectionSet set = new SelectionSet(SelectionManager.Instance.CurrentSelection);

					SelectOperation selectOp = new SelectOperation(set, set);
					commandService.AddOperationToCurrentCommand(selectOp);

					TransformOperation transformOp = new TransformOperation(set);
					commandService.AddOperationToCurrentCommand(transformOp);

					m_Translating = true;
				}
			}
			else
			{
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode defaultInteractionMode =
					interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				defaultInteractionMode.MouseMove(sender, e);
			}
		}

		//----------------------------------------------------------------------
		public override void KeyDown(Object sender, KeyEventArgs e)
		{
			// A plain C press arms placement mode; Ctrl+C goes to the select mode.
			if (e.KeyCode == Keys.C && e.Modifiers != Keys.Control)
			{
				m_TranslateModifierPressed = true;
			}
			else
			{
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode defaultInteractionMode =
					interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				defaultInteractionMode.KeyDown(sender, e);
			}
		}

		//----------------------------------------------------------------------
		public override void KeyUp(Object sender, KeyEventArgs e)
		{
			// C release clears the flag whatever modifiers are down, so it cannot stay set if Ctrl
			// was pressed while C was held.
			if (e.KeyCode == Keys.C)
			{
				m_TranslateModifierPressed = false;
			}
			else
			{
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode defaultInteractionMode =
					interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				defaultInteractionMode.KeyUp(sender, e);
			}
		}

		//----------------------------------------------------------------------
		public override void DoubleClick(Object sender, MouseEventArgs e)
		{
			InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
			SelectInteractionMode defaultInteractionMode =
				interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
			defaultInteractionMode.DoubleClick(sender, e);
		}

		//----------------------------------------------------------------------
		public override void Update(double currentTime, float deltaTime)
		{
			// Update terrain height, if snapping to floor
			if (m_NeedsUpdate && ControlScheme.SnapToFloor)
			{
				// m_NeedsUpdate is only set by the drag methods after they moved the selection, so
				// this runs once for each moved frame.
				SelectionSet set = SelectionManager.Instance.CurrentSelection;
				// Making the selection unpickable keeps the downward rays from hitting the moved
				// objects themselves; it is restored after the loop.
				set.Pickable = false;

				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode selectInteractionMode =
					interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;

				foreach (ISelectable selected in set)
				{
					Vector3 startPosition = new Vector3(selected.Position);
					// The ray starts 100 units above the object and points straight down; an
					// object at Y = 5 casts from Y = 105, so it can land on surfaces up to 100
					// units above its origin.
					startPosition.Y += 100;

					Ray ray = new Ray(-Vector3.YAxis, startPosition, 100000);
					PickResult result = RayCaster.Pick(ray, false, selectInteractionMode.SelectionOptions.GetSelections() | selectInteractionMode.SelectionOptions.GetTerrainType());
					if (result.Hit)
					{
						// Objects whose ray hits nothing keep their position.
						selected.SetPosition(result.Position);
					}
				}
				set.Pickable = true;

				m_NeedsUpdate = false;
			}
		}

		//----------------------------------------------------------------------
		protected void DoTranslateOnAxis(Vector3 startPosition, Vector3 axis, Vector3 inputOrigin, Vector3 inputDirection)
		{
			// First call of a drag: the reference point becomes the start position plus the
			// helper's offset, and nothing moves yet.
			if (m_LastPosition.IsZero)
			{
				m_LastPosition = Helpers.TranslateOnAxis(startPosition, axis, inputOrigin, inputDirection) + startPosition;
			}
			else
			{
				// Later calls take the helper's offset from the last reference point to where the
				// cursor ray now meets the axis.
				Vector3 positionDelta = Helpers.TranslateOnAxis(m_LastPosition, axis, inputOrigin, inputDirection);

				// Offsets shorter than about 0.00316 units, whose squared length is under 0.00001,
				// are ignored.
				if (positionDelta.LengthSquared > 0.00001f)
				{
					Vector3 entityPosition = SelectionManager.Instance.CurrentSelection.Position;
					Vector3 newPosition = entityPosition + positionDelta;

					if (ControlScheme.SnapToGrid)
					{
						if (!ControlScheme.UseHexGrid)
						{
							// Adding half a grid cell and then removing the remainder rounds each
							// component to a grid multiple; with GridSize 10, X 23 becomes 33
							// minus 3, giving 20, and X 26 becomes 36 minus 6, giving 30.
							newPosition.Add((float)(ControlScheme.GridSize / 2.0),
								(float)(ControlScheme.GridSize / 2.0),
								(float)(ControlScheme.GridSize / 2.0));

							newPosition = newPosition - (newPosition % ControlScheme.GridSize);
						}
						else
						{
							// cos 60 = col pitch / grid size
							// sin 60 = row pitch / grid size
							double colPitch = Math.Cos(Math.PI / 3) * ControlScheme.GridSize;
							double rowPitch = Math.Sin(Math.PI / 3) * ControlScheme.GridSize;

							newPosition.X = (float)(Math.Round(newPosition.X / colPitch) * colPitch);
							newPosition.Z = (float)(Math.Round(newPosition.Z / rowPitch) * rowPitch);
						}

						// The offset is recomputed from the snapped position, so the reference
						// point advances only by the snapped amount and the remaining cursor
						// motion builds up until it crosses the next grid step.
						positionDelta = newPosition - entityPosition;
					}

					m_LastPosition = m_LastPosition + positionDelta;
					m_NeedsUpdate = true;
					// SetPosition moves the whole selection, and m_NeedsUpdate hands it to Update
					// for the floor drop.
					SelectionManager.Instance.CurrentSelection.SetPosition(newPosition);
				}
			}
		}

		//----------------------------------------------------------------------
		protected void DoTranslateOnPlane(Vector3 startPosition, Vector3 normal, Vector3 inputOrigin, Vector3 inputDirection)
		{
			// Works like DoTranslateOnAxis, except the cursor ray is projected onto the plane
			// through the reference point with this normal.
			if (m_LastPosition.IsZero)
			{
				m_LastPosition = Helpers.TranslateOnPlane(startPosition, normal, inputOrigin, inputDirection) + startPosition;
			}
			else
			{
				Vector3 positionDelta = Helpers.TranslateOnPlane(m_LastPosition, normal, inputOrigin, inputDirection);

				if (positionDelta.LengthSquared > 0.00001f)
				{
					Vector3 entityPosition = SelectionManager.Instance.CurrentSelection.Position;
					Vector3 newPosition = entityPosition + positionDelta;

					if (ControlScheme.SnapToGrid)
					{
						if (!ControlScheme.UseHexGrid)
						{
							newPosition.Add((float)(ControlScheme.GridSize / 2.0),
								(float)(ControlScheme.GridSize / 2.0),
								(float)(ControlScheme.GridSize / 2.0));

							// Same half-cell rounding as the axis drag, so plane drags snap to the
							// same grid points.
							newPosition = newPosition - (newPosition % ControlScheme.GridSize);
						}
						else
						{
							// cos 60 = col pitch / grid size
							// sin 60 = row pitch / grid size
							double colPitch = Math.Cos(Math.PI / 3) * ControlScheme.GridSize;
							double rowPitch = Math.Sin(Math.PI / 3) * ControlScheme.GridSize;

							newPosition.X = (float)(Math.Round(newPosition.X / colPitch) * colPitch);
							newPosition.Z = (float)(Math.Round(newPosition.Z / rowPitch) * rowPitch);
						}

						// The snapped offset is used so the reference point stays in step with
						// where the selection actually moved.
						positionDelta = newPosition - entityPosition;
					}

					m_LastPosition = m_LastPosition + positionDelta;
					m_NeedsUpdate = true;
					SelectionManager.Instance.CurrentSelection.SetPosition(newPosition);
				}
			}
		}

		//----------------------------------------------------------------------
		private void Game_GameExits(object sender, EventArgs e)
		{
			// The gizmo is destroyed when the game exits, through the handler registered in the
			// constructor.
			if (m_Gizmo != null)
			{
				m_Gizmo.Destroy();
			}
		}

		//----------------------------------------------------------------------
		private string name;
		/// <summary>
		/// The point on the dragged axis or plane that the last applied move corresponds to; zero
		/// means unset.
		/// </summary>
		private Vector3 m_LastPosition;
		/// <summary>
		/// Set by the drag methods after a move and cleared by Update after the floor drop.
		/// </summary>
		private bool m_NeedsUpdate;
		/// <summary>
		/// Axis or plane under the cursor from the last hover check; it stays fixed while a button
		/// is held.
		/// </summary>
		private GizmoAxis m_CurrentTranslateAxis;
		private TranslateOptions m_Options;
		/// <summary>
		/// True while C is held, turning select clicks into placement on the picked surface.
		/// </summary>
		private bool m_TranslateModifierPressed;

		private IGizmo m_Gizmo;
		/// <summary>
		/// True once the drag's command has its select and transform operations, until MouseUp
		/// stops it.
		/// </summary>
		private bool m_Translating;

		/// <summary>
		/// True from a shift-click clone until the CloneCommand is stopped or discarded.
		/// </summary>
		private bool m_Cloning;
	}
}
