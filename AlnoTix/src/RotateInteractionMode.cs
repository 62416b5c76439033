/*
 * Implements a rotate tool for an editor. Hovering picks and highlights a gizmo axis, and dragging
 * with the select button rotates the current selection about that axis. A shift-press on an axis
 * first clones the selection, and the drag then rotates the copies. Other buttons, presses off the
 * gizmo, key events and double-clicks go to the default select mode. MouseDown zeroes
 * m_LastRotation, so the next drag move captures the axis frame. That move also opens the undo
 * command, and MouseUp stops it. Update then drops the rotated objects onto the floor when floor
 * snapping is on.
 */
using System.Resources;
using System.Reflection;
using System;
using System.Drawing;
using System.Collections.Generic;
using BelraLor;
using Action = System.Action;
using Math = System.Math;

namespace AlnoTix
{
	public class RotateInteractionMode : LookInteractionMode
	{
		private string name;

		/// <summary>
		/// Set once a drag has opened its undo command; MouseUp uses it to know whether StopCommand
		/// is due.
		/// </summary>
		private bool m_Rotating;
		/// <summary>
		/// Rotation axis plus two perpendicular vectors spanning the rotation plane, captured on
		/// the first move of each drag and reused until the next press.
		/// </summary>
		private Vector3 m_Axis;
		private Vector3 m_Tangent;
		private Vector3 m_BiTangent;
		/// <summary>
		/// Angle measured on the previous drag move; zero is the signal that the frame still has to
		/// be captured.
		/// </summary>
		private float m_LastRotation;
		/// <summary>
		/// Radians dragged but not yet applied; with angle snapping, the part below one step
		/// carries over to later moves.
		/// </summary>
		private float m_RotateAccum;
		/// <summary>
		/// Axis under the cursor, kept in sync with the gizmo highlight and used to decide whether
		/// a press starts a rotation.
		/// </summary>
		private GizmoAxis m_CurrentRotateAxis;
		private RotatePivot m_RotatePivot;
		private RotateOptions m_Options;
		/// <summary>
		/// Set on every applied drag move so that Update runs floor snapping only once per change.
		/// </summary>
		private bool m_NeedsUpdate;
		private IGizmo m_Gizmo;
		/// <summary>
		/// True from a shift-press clone until its command is stopped, so that MouseMove adds to
		/// the clone command instead of starting a new one.
		/// </summary>
		private bool m_Cloning;
		
		public RotateInteractionMode(IGizmo gizmo, object senderToListenTo) : base(senderToListenTo)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			ResourceManager resourceManager = new ResourceManager("AlnoTix.Icons", assembly);

			m_Gizmo = gizmo;
			m_NeedsUpdate = false;
			m_CurrentRotateAxis = GizmoAxis.NOAXIS;
			m_Options = new RotateOptions(this);
			m_RotatePivot = RotatePivot.SelectionCenter;
			name = "Rotate";
			m_Icon = (Bitmap)(resourceManager.GetObject("Rotate"));
			m_LastRotation = 0.0f;
			m_RotateAccum = 0.0f;
			m_Rotating = false;
			m_Cloning = false;
			m_Axis = Vector3.Zero;
			m_Tangent = Vector3.Zero;
			m_BiTangent = Vector3.Zero;
			// Subscribed here so that the gizmo is destroyed when the game exits; see
			// Game_GameExits.
			ToolFramework.Instance.Game.GameExits += new EventHandler(Game_GameExits);
		}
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
			get { return "Rotate objects (right click for options)"; }
		}
		public RotatePivot RotatePivotProperty
		{
			get { return m_RotatePivot;}
			set { m_RotatePivot = value;}
		}
		public override void MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == ControlScheme.SelectButton)
			{
				// Only a press that began on an axis ends a drag here; presses off the gizmo
				// belong to the select mode.
				if (m_CurrentRotateAxis != GizmoAxis.NOAXIS)
				{
					if(m_Rotating)
					{
						m_Rotating = false;
						CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
						// Closes the command opened by the first drag move, or the clone command
						// it extended.
						commandService.StopCommand();
						if(m_Cloning)
							m_Cloning = false;
					}
				}
				else
				{
					InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
					SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
					select.MouseUp(sender, e);
				}
				// A shift-click that cloned but never dragged still has its clone command open, so
				// it is stopped here.
				if (m_Cloning)
				{
					m_Cloning = false;
					CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					commandService.StopCommand();	
				}
			}
			else
			{
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				select.MouseUp(sender, e);
			}
		}

		public override void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == ControlScheme.SelectButton)
			{
				if (m_CurrentRotateAxis == GizmoAxis.NOAXIS)
				{
					InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
					SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
					select.MouseDown(sender, e);
				}
				else if (SelectionManager.Instance.HasSelectedObjects && (System.Windows.Forms.Keys.Shift == System.Windows.Forms.Control.ModifierKeys))
				{
					m_Cloning = true;
					CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					commandService.StartCommand(new CloneCommand());
					// Snapshot of the selection before cloning; the SelectOperation with equal
					// before and after records it for undo.
					SelectionSet originalSelection = new SelectionSet(SelectionManager.Instance.CurrentSelection);

					SelectOperation selectOp = new SelectOperation(originalSelection, originalSelection);
					commandService.AddOperationToCurrentCommand(selectOp);

					List<EntityNewOperation> newOps = new List<EntityNewOperation>();

					// One EntityNewOperation is added per original item before the clones exist,
					// then filled in once they are created.
					for (int i = 0; i < originalSelection.Count; i++)
					{
						EntityNewOperation createOp = new EntityNewOperation();
						commandService.AddOperationToCurrentCommand(createOp);
						newOps.Add(createOp);
					}
					
					// New SelectOperation below records the switch from originals to clones, and
					// then the clones become the live selection.
					SelectionSet newSelection = (SelectionSet)originalSelection.Clone(true);

					if (newSelection.Count > 0)
					{ 
						SelectOperation newSelectOp = new SelectOperation(originalSelection, newSelection);
						commandService.AddOperationToCurrentCommand(newSelectOp);

						SelectionManager.Instance.Select(newSelection, true);
						// cntr advances for non-Entity items too, so the nth clone is paired with
						// the nth placeholder; this relies on clones being listed in the order of
						// the originals.
						int cntr = 0;
						foreach (ISelectable sel in newSelection)
						{
							Entity ent = sel as Entity;
							if (ent != null)
								newOps[cntr].SetEntity(ent);
							++cntr;
						}
					}
					else
					{
						// Nothing was cloned, so the empty clone command is discarded instead of
						// left open.
						m_Cloning = false;
						commandService.DeleteLastAddedCommand();
					}
				}
				// Zeroing the sentinel makes the next drag move capture a fresh axis frame rather
				// than rotate against a stale angle.
				m_LastRotation = 0.0f;
			}
			else
			{
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				select.MouseDown(sender, e);
			}
		}

		public override void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// With no buttons held, the cursor only hovers, and the code just updates which axis
			// is highlighted.
			if (e.Button == System.Windows.Forms.MouseButtons.None)
			{
				if(m_Gizmo != null && !m_Gizmo.Hidden)
				{
					Ray r = Camera.WindowPointToRay(e.X, e.Y);
					GizmoAxis hitAxis = (GizmoAxis)m_Gizmo.PickAxis(r);
					// Highlighting changes only when the hovered axis differs, turning the old one
					// off and the new one on.
					if (hitAxis != m_CurrentRotateAxis )
					{
						if (hitAxis == GizmoAxis.NOAXIS)
						{
							m_Gizmo.HighlightAxis((EGizmoAxis)m_CurrentRotateAxis, false);
						}
						else if (m_CurrentRotateAxis == GizmoAxis.NOAXIS)
						{
							m_Gizmo.HighlightAxis((EGizmoAxis)hitAxis, true);
						}
						else
						{
							m_Gizmo.HighlightAxis((EGizmoAxis)m_CurrentRotateAxis, false);
							m_Gizmo.HighlightAxis((EGizmoAxis)hitAxis, true);
						}
						m_CurrentRotateAxis = hitAxis;
					}
				}
				else
					m_CurrentRotateAxis = GizmoAxis.NOAXIS;
			}
			else if (e.Button == RotateInteractionMode.ControlScheme.SelectButton && (m_CurrentRotateAxis != GizmoAxis.NOAXIS))
			{
				Ray rayToTest = Camera.WindowPointToRay(e.X, e.Y);
				Vector3 selectionCenter = SelectionManager.Instance.CurrentSelection.Position;

				float deltaRotation;

				// First move of the drag: it captures the frame and the baseline angle, but no
				// rotation is applied yet.
				if(m_LastRotation == 0)
				{
					// The tangent is the next gizmo axis in X→Y→Z→X order, and the unit cross
					// product gives the third vector of the frame.
					switch(m_CurrentRotateAxis)
					{
						case GizmoAxis.XAXIS:
							m_Axis = GizmoController.Instance.GetAxis(GizmoAxis.XAXIS);
							m_Tangent = GizmoController.Instance.GetAxis(GizmoAxis.YAXIS);
							break;
						case GizmoAxis.YAXIS:
							m_Axis = GizmoController.Instance.GetAxis(GizmoAxis.YAXIS);
							m_Tangent = GizmoController.Instance.GetAxis(GizmoAxis.ZAXIS);
							break;
						case GizmoAxis.ZAXIS:
							m_Axis = GizmoController.Instance.GetAxis(GizmoAxis.ZAXIS);
							m_Tangent = GizmoController.Instance.GetAxis(GizmoAxis.XAXIS);
							break;
					}
					m_BiTangent = m_Axis.UnitCross(m_Tangent);
					// Angle of the mouse ray about the selection center, measured in the plane
					// spanned by the tangent and the bitangent.
					m_LastRotation = Helpers.RotateAboutAxis(selectionCenter, m_Axis, m_Tangent, m_BiTangent, rayToTest.Position, rayToTest.Direction);
					m_RotateAccum = 0.0f;
				}
				else
				{	
					float angle = Helpers.RotateAboutAxis(selectionCenter, m_Axis, m_Tangent, m_BiTangent, rayToTest.Position, rayToTest.Direction);
					// Change since the previous move, added to whatever earlier snapping left
					// unapplied.
					deltaRotation = angle - m_LastRotation;
					m_RotateAccum += deltaRotation;
					// Only whole multiples of AngleSize degrees are applied. For example, with a
					// size of 15 and an accumulated 40°, the loop counts 2 steps, 30° is applied
					// and 10° stays in m_RotateAccum. At -40° the sign is kept, so -30° is applied
					// and -10° is kept.
					if (ControlScheme.SnapToAngle)
					{
						deltaRotation = 0.0f;
						float size = ControlScheme.AngleSize;
						float rotateAccDegrees = (float)Math.Abs(Helpers.Rad2Deg(m_RotateAccum));
						int cnt = 0;
						while(rotateAccDegrees >= size)
						{
							cnt++;
							rotateAccDegrees -= size;
						}
						float sign = m_RotateAccum < 0 ? -1.0f : 1.0f;
						m_RotateAccum = sign * (float)Helpers.Deg2Rad(rotateAccDegrees);
						deltaRotation = sign * (float)Helpers.Deg2Rad((float)cnt * size);
					}
					else
					{
						// Without snapping, everything accumulated is applied at once.
						deltaRotation = m_RotateAccum;
						m_RotateAccum = 0;
					}
					
					if (Math.Abs(deltaRotation) > 0)
					{
						m_LastRotation = angle;

						Matrix3 rotation = Matrix3.Rotation(m_Axis, deltaRotation);
						Transform rotateTransform = new Transform(rotation);

						// Translating the center to the origin, rotating and translating back
						// makes the selection center the pivot.
						if(RotatePivotProperty == RotatePivot.SelectionCenter)
						{
							Transform toOrigin = new Transform(-selectionCenter);
							Transform fromOrigin = new Transform(selectionCenter);				
							Transform transform = fromOrigin * rotateTransform * toOrigin;
							SelectionManager.Instance.CurrentSelection.ApplyTransform(transform);
						}
						else
							SelectionManager.Instance.CurrentSelection.Rotate(rotation);
					}
					m_NeedsUpdate = true;
					m_LastRotation = angle;
				}
				// The first drag move always takes the capture branch, so this undo snapshot is
				// taken before any rotation is applied.
				if (!m_Rotating)
				{
					CommandService commandService = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
					// While cloning, the clone command is already open, so the rotation operations
					// join it and clone plus rotate undo as one step.
					if(!m_Cloning)
						commandService.StartCommand(new RotateCommand());
					//Save selection for undo
					SelectionSet originalSelection = new SelectionSet(SelectionManager.Instance.CurrentSelection);
					SelectOperation selectOp = new SelectOperation(originalSelection, originalSelection);
					commandService.AddOperationToCurrentCommand(selectOp);
					//Transform ops
					TransformOperation transOp = new TransformOperation(originalSelection);
					commandService.AddOperationToCurrentCommand(transOp);
	
					m_Rotating = true;
				}
			}
			else
			{
				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
				select.MouseMove(sender, e);
			}
		}

		public override void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
			SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
			select.DoubleClick(sender, e);
		}

		public override void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
			SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
			select.KeyDown(sender, e);

			
		}

		public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));			
			SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;
			select.KeyUp(sender, e);		
		}

		public override void Update(double currentTime, float deltaTime)
		{
		
			// Runs at most once per change, since it clears m_NeedsUpdate after snapping.
			if (m_NeedsUpdate && ControlScheme.SnapToFloor)
			{
				SelectionSet set = SelectionManager.Instance.CurrentSelection;
				// Selected objects are made unpickable during the casts so that the downward rays
				// don't hit them.
				set.Pickable = false;

				InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));			
				SelectInteractionMode select = interactionModeService.GetDefaultInteractionMode() as SelectInteractionMode;

				foreach (ISelectable sel in set)
				{
					Vector3 rayOrigin = new Vector3(sel.Position);
					// Each ray starts 100 units above the object and points straight down,
					// reaching up to 100000 units.
					rayOrigin.Y += 100;
					Ray rayForFloor = new Ray(-Vector3.YAxis,rayOrigin, 100000);
					// Hits are limited to the select mode's selectable types plus terrain; when
					// nothing is hit, the object keeps its position.
					PickResult pickResult = RayCaster.Pick(rayForFloor, false, select.SelectionOptions.GetSelections() | select.SelectionOptions.GetTerrainType());
					if (pickResult.Hit)
					{
						sel.SetPosition(pickResult.Position);
					}
				}

				set.Pickable = true;
				m_NeedsUpdate = false;
			}	
		}

		public override bool Activate()
		{
			base.Activate();

			GizmoController.Instance.CurrentGizmo = m_Gizmo;
			// The gizmo is shown only for a non-empty, pickable selection and is placed at its
			// center.
			if (m_Gizmo != null && SelectionManager.Instance.HasSelectedObjects && SelectionManager.Instance.CurrentSelection.Pickable)
			{
				m_Gizmo.Show();
				m_Gizmo.Position = SelectionManager.Instance.CurrentSelection.Position;
				if(ToolFramework.Instance.CoordinateSystemProperty == CoordinateSystem.World)
				{	
					//Same as set object coord system to global
					m_Gizmo.Rotation = SelectionManager.Instance.CurrentSelection.TransformProp.Rotate;
				}
				else
				{
					//Simulate relative to each object coordinate system
					m_Gizmo.Rotation = Matrix3.Identity;
				}
			}

			return true;
		}

		public override bool Deactivate()
		{
			base.Deactivate();

			// Clearing the controller's gizmo and hiding it leaves no rotate handles behind when
			// another mode takes over.
			GizmoController.Instance.CurrentGizmo = null;
			if (m_Gizmo != null)
				m_Gizmo.Hide();

			return true;
		}
		void Game_GameExits(object sender, EventArgs e)
		{
			if(m_Gizmo != null)
				m_Gizmo.Destroy();
		}
	}
}
