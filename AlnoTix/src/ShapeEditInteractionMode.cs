/*
 * Dispatches input, updates and property changes to one registered sub-mode, chosen by the shape
 * type of the current selection. When no sub-mode is registered for that type, mouse and key input
 * goes to the default select mode instead. Sub-modes are keyed by their ShapeInteractionModeType
 * and all receive the ShapeEditOptions loaded in the constructor. Activate chooses the sub-mode
 * and deactivates the others. Only if that sub-mode activates does it run base activation, turn
 * off multiple selection and start shape edit on the first selected entity. Deactivate undoes
 * these steps. m_ShapeType and m_SelectedObject are the state shared across calls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;
using BelraLor;
using EditorFramework;

namespace AlnoTix
{
	public class ShapeEditInteractionMode : LookInteractionMode
	{
		public ShapeEditInteractionMode(object senderToListenTo)
			: base(senderToListenTo)
		{
			m_ShapeInteractionModes = new Dictionary<int, IShapeEditInteractionMode>();

			m_Options = ShapeEditOptions.Load();
			// Zero until Activate or OnPropertyChanged reads the type of the selection. If no
			// sub-mode is registered under 0, input falls through to the select mode.
			m_ShapeType = 0;
			name = "ShapeEdit";
			var key = "AlnoTix.Icons";
			var resourceManager = new System.Resources.ResourceManager(key, System.Reflection.Assembly.GetExecutingAssembly());
			// ResourceManager.GetObject returns null for a missing name, which leaves Icon null.
			Icon = (System.Drawing.Bitmap)resourceManager.GetObject("ShapeEdit");
		}

		/// <summary>
		/// Add in RegisterShapeInteractionMode throws on a duplicate key, so each shape type has at
		/// most one sub-mode.
		/// </summary>
		private IDictionary<int, IShapeEditInteractionMode> m_ShapeInteractionModes;

		ShapeEditOptions m_Options;
		string name;
		int m_ShapeType;
		public override string Name { get { return name; } }
		public override object Options { get { return m_Options; } }
		public override string ToolTip { get { return "Edit shape bounds (right click for options)"; } }

		/// <summary>
		/// The entity currently in shape edit. At most one is held, because every start is preceded
		/// by stopping the previous entity.
		/// </summary>
		Entity m_SelectedObject;
		public override bool Activate()
		{
			// Ends any leftover edit first, so repeated activation never leaves two entities in
			// shape edit.
			if (m_SelectedObject != null)
			{
				m_SelectedObject.StopShapeEdit();
				m_SelectedObject = null;
			}
			bool bActivated = false;
			if (SelectionManager.Instance.HasSelectedObject && SelectionManager.Instance.CurrentSelection.IsAttachedToScene)
			{
				// Stored even when activation fails, so the input handlers dispatch by this type
				// afterwards.
				m_ShapeType = SelectionManager.Instance.CurrentSelection.ShapeType;

				IShapeEditInteractionMode currentMode = null;
				// Every sub-mode under another type is deactivated. If none is registered for this
				// type, currentMode stays null and Activate returns false without activating the
				// base.
				foreach (KeyValuePair<int, IShapeEditInteractionMode> pair in m_ShapeInteractionModes)
				{
					if (pair.Key != m_ShapeType)
					{
						pair.Value.Deactivate();
					}
					else
					{
						currentMode = pair.Value;
					}
				}

				if (currentMode != null)
				{
					bActivated = currentMode.Activate();
				}

				if (bActivated)
				{
					base.Activate();
					
					SelectInteractionMode selectMode = ((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode;
					if(selectMode != null)
					{
						// Multiple selection stays off while shape edit runs, and Deactivate turns
						// it back on.
						selectMode.EnableMultipleSelection(false);
					}

					// Only the first selected object is edited. If it is not an Entity,
					// m_SelectedObject becomes null.
					Entity entity = SelectionManager.Instance.CurrentSelection[0] as Entity;
					m_SelectedObject = entity;
					if (entity != null)
					{
						entity.StartShapeEdit();
					}
				}
			}
			return bActivated;
		}

		public override bool Deactivate()
		{
			bool bDeactivated = false;
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				bDeactivated = currentMode.Deactivate();
			}
			// base.Deactivate is evaluated first, so it runs even when no sub-mode exists. The
			// result is true only if both deactivations succeed.
			bDeactivated = base.Deactivate() && bDeactivated;
			
			// Multiple selection is restored and the entity's edit is stopped whatever the result.
			SelectInteractionMode selectMode = ((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode;
			if(selectMode != null)
			{
				selectMode.EnableMultipleSelection(true);
			}

			Entity entity = m_SelectedObject;
			if (entity != null)
			{
				entity.StopShapeEdit();
				m_SelectedObject = null;
			}

			return bDeactivated;
		}

		public override void MouseUp(object sender, MouseEventArgs e)
		{
			// The mouse and key handlers below share this pattern: the sub-mode for m_ShapeType
			// gets the event, otherwise the default interaction mode cast to SelectInteractionMode
			// gets it.
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.MouseUp(sender, e);
			}
			else
			{
				(((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode).MouseUp(sender, e);
			}
		}

		public override void MouseDown(object sender, MouseEventArgs e)
		{
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.MouseDown(sender, e);
			}
			else
			{
				(((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode).MouseDown(sender, e);
			}
		}

		public override void MouseMove(object sender, MouseEventArgs e)
		{
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.MouseMove(sender, e);
			}
			else
			{
				(((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode).MouseMove(sender, e);
			}
		}

		public override void KeyDown(object sender, KeyEventArgs e)
		{
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.KeyDown(sender, e);
			}
			else
			{
				(((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode).KeyDown(sender, e);
			}
		}

		public override void KeyUp(object sender, KeyEventArgs e)
		{
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.KeyUp(sender, e);
			}
			else
			{
				(((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode).KeyUp(sender, e);
			}
		}

		/// <summary>
		/// Double clicks always go to the select mode, even when a sub-mode is registered.
		/// </summary>
		public override void DoubleClick(object sender, MouseEventArgs e)
		{
			(((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).GetDefaultInteractionMode() as SelectInteractionMode).DoubleClick(sender, e);
		}

		public override void Update(double currentTime, float deltaTime)
		{
			IShapeEditInteractionMode currentMode = null;
			// Without a sub-mode for the type, Update does nothing.
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.Update(currentTime, deltaTime);
			}
		}

		/// <summary>
		/// A selection change to another shape type swaps sub-modes instead of forwarding the
		/// event. No selection counts as type 0. Either way, another selected entity takes over the
		/// shape edit.
		/// </summary>
		public override void OnPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
		{
			int newType = 0;
			if (SelectionManager.Instance.HasSelectedObject && SelectionManager.Instance.CurrentSelection.IsAttachedToScene)
			{
				newType = SelectionManager.Instance.CurrentSelection.ShapeType;
			}

			// Snapshot of the previous type, which the comparison and the same-type forwarding
			// below use.
			int currentType = m_ShapeType;

			if (newType != currentType)
			{
				bool bActivated = false;
				// Activate's result is ignored here. Finding the key is enough to count as
				// activated.
				foreach (KeyValuePair<int, IShapeEditInteractionMode> pair in m_ShapeInteractionModes)
				{
					if (pair.Key != newType)
					{
						pair.Value.Deactivate();
					}
					else
					{
						bActivated = true;
						pair.Value.Activate();
					}
				}

				if (bActivated)
				{
					SwitchShapeEditToSelection();
				}

				// No sub-mode exists for the new type, including type 0 when nothing is selected.
				// Control returns to the previous interaction mode and this mode's button is
				// disabled.
				if (bActivated == false)
				{
					((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).ActivatePreviousInteractionMode();
					Button.Enabled = false;
				}

				// Recorded on both paths, so the next event compares against the new type.
				m_ShapeType = newType;
				return;
			}

			IShapeEditInteractionMode currentMode = null;
			// With an unchanged type, the edited entity is synced to the selection before the
			// event is forwarded.
			if (m_ShapeInteractionModes.TryGetValue(currentType, out currentMode))
			{
				SwitchShapeEditToSelection();
				currentMode.OnPropertyChanged(sender, e);
			}
		}

		/// <summary>
		/// Another selected entity takes over the shape edit from the one edited before.
		/// </summary>
		private void SwitchShapeEditToSelection()
		{
			Entity entity = SelectionManager.Instance.HasSelectedObject ? SelectionManager.Instance.CurrentSelection[0] as Entity : null;
			// Reference comparison. When both are null, nothing is stopped or started.
			if (entity == m_SelectedObject)
			{
				return;
			}
			if (m_SelectedObject != null)
			{
				m_SelectedObject.StopShapeEdit();
			}
			m_SelectedObject = entity;
			if (m_SelectedObject != null)
			{
				m_SelectedObject.StartShapeEdit();
			}
		}

		public void UnregisterShapeInteractionMode(IShapeEditInteractionMode shapeInteractionMode)
		{
			// Removing an unregistered type does nothing.
			m_ShapeInteractionModes.Remove(shapeInteractionMode.ShapeInteractionModeType);
		}

		public void RegisterShapeInteractionMode(IShapeEditInteractionMode shapeInteractionMode)
		{
			m_ShapeInteractionModes.Add(shapeInteractionMode.ShapeInteractionModeType, shapeInteractionMode);
			// Every registered sub-mode is given the m_Options object loaded in the constructor.
			shapeInteractionMode.ShapeOptions = m_Options;
		}

		public void RefreshShape()
		{
			IShapeEditInteractionMode currentMode = null;
			if (m_ShapeInteractionModes.TryGetValue(m_ShapeType, out currentMode))
			{
				currentMode.RefreshShape();
			}
		}

	}
}
