/*
 * Runs as a single shared controller that keeps an assignable gizmo in step with the current
 * selection. It listens to selection and deselection from SelectionManager and to
 * coordinate-system changes. In response it shows or hides the gizmo and copies the selection's
 * half size, position and rotation onto it. The selection's PropertyChanged is subscribed on
 * select and unsubscribed on deselect through one stored delegate. Until CurrentGizmo is set, the
 * handlers only manage that subscription. GetAxis maps a gizmo handle to a unit axis in the
 * gizmo's orientation.
 */
using System;
using EditorFramework;
using BelraLor;
using System.ComponentModel;

namespace AlnoTix
{
	public class ShapeGizmoController
	{
		/// <summary>
		/// Created when the type is initialized. Its private constructor registers the event
		/// handlers, so they exist as soon as Instance is first used.
		/// </summary>
		private static readonly ShapeGizmoController instance = new ShapeGizmoController();

		public static ShapeGizmoController Instance
		{
			get
			{
				return instance;
			}
		}

		private EventHandler<PropertyChangedEventArgs> m_TransformChangedHandler;
		IGizmo m_Gizmo;
		public IGizmo CurrentGizmo { get { return m_Gizmo; } set { m_Gizmo = value; } }
		private ShapeGizmoController()
		{
			SelectionManager.Instance.ObjectsSelected += new EventHandler<SelectionEventArgs>(SelectManager_ObjectsSelected);
			SelectionManager.Instance.ObjectsDeselected += new EventHandler<SelectionEventArgs>(SelectManager_ObjectsDeselected);
			ToolFramework.Instance.CoordinateSystemChanged += new EventHandler(CoordinateSystemChanged);
			// Kept in a field so that the same delegate added in SelectManager_ObjectsSelected is
			// removed in SelectManager_ObjectsDeselected.
			m_TransformChangedHandler = new EventHandler<PropertyChangedEventArgs>(CurrentSelection_PropertyChanged);
			m_Gizmo = null;
		}

		private static SelectionSet CurrentSelection { get { return SelectionManager.Instance.CurrentSelection; } }

		void CoordinateSystemChanged(object sender, EventArgs e)
		{
			UpdateGizmoTransform(SelectionManager.Instance.CurrentSelection);
		}

		private void UpdateGizmoTransform(SelectionSet selected)
		{
			if (m_Gizmo != null)
			{
				// Extents are half the size. For example, a size of (4, 2, 6) gives extents of (2,
				// 1, 3).
				m_Gizmo.Extents = selected.Size / 2.0f;
				m_Gizmo.Position = selected.Position;
				m_Gizmo.Rotation = selected.TransformProp.Rotate;
			}
		}

		void CurrentSelection_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (m_Gizmo != null)																																						 
			{
				// Any property change re-applies the selection's ShowGizmo flag before the
				// transform is refreshed.
				if (SelectionManager.Instance.CurrentSelection.ShowGizmo == false)									 
				{																																													 
					m_Gizmo.Hide();																																					 
				}																																													 
				else																																											 
				{																																													 
					m_Gizmo.Show();																																					 
				}																																													 
			}		
			UpdateGizmoTransform(SelectionManager.Instance.CurrentSelection);
		}

		void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
		{
			e.Selection.PropertyChanged -= m_TransformChangedHandler;
			if (m_Gizmo != null)
			{
				m_Gizmo.Hide();
			}
		}

		void SelectManager_ObjectsSelected(object sender, SelectionEventArgs e)
		{
			e.Selection.PropertyChanged += m_TransformChangedHandler;
			// The handler is attached for every selection, but the gizmo is shown only for a
			// selection attached to the scene with ShowGizmo set. Otherwise its visibility is left
			// unchanged.
			if (m_Gizmo != null && e.Selection.IsAttachedToScene && e.Selection.ShowGizmo)
			{
				m_Gizmo.Show();
				UpdateGizmoTransform(e.Selection);
			}
		}
		public void Update()
		{
		}

		public Vector3 GetAxis(EGizmoAxis axis)
		{
			Vector3 currentAxis = Vector3.Zero;
			// Handles map to a local axis: X-side handles to (1, 0, 0), Y-side handles, all
			// vertices and the cylinder top and bottom to (0, 1, 0), and Z-side handles to (0, 0,
			// 1). Sphere, cone, base, cylinder side and any other value leave the zero vector.
			switch (axis)
			{
				case EGizmoAxis.XAXIS:
				case EGizmoAxis.YZPLANE:
				case EGizmoAxis.XposFACE:
				case EGizmoAxis.XminFACE:
				case EGizmoAxis.ZposTEDGE:
				case EGizmoAxis.ZposBEDGE:
				case EGizmoAxis.ZminTEDGE:
				case EGizmoAxis.ZminBEDGE:
				{
						currentAxis = new Vector3(1, 0, 0);
				} break;
				case EGizmoAxis.YAXIS:
				case EGizmoAxis.XZPLANE:
				case EGizmoAxis.YposFACE:
				case EGizmoAxis.YminFACE:
				case EGizmoAxis.ZposLEDGE:
				case EGizmoAxis.ZposREDGE:
				case EGizmoAxis.ZminLEDGE:
				case EGizmoAxis.ZminREDGE:
				case EGizmoAxis.CYLINDERTOPAXIS:
				case EGizmoAxis.CYLINDERBOTTOMAXIS:
				{
						currentAxis = new Vector3(0, 1, 0);
				} break;
				case EGizmoAxis.ZAXIS:
				case EGizmoAxis.XYPLANE:
				case EGizmoAxis.ZposFACE:
				case EGizmoAxis.ZminFACE:
				case EGizmoAxis.XposTEDGE:
				case EGizmoAxis.XposBEDGE:
				case EGizmoAxis.XminTEDGE:
				case EGizmoAxis.XminBEDGE:
				{
						currentAxis = new Vector3(0, 0, 1);
				} break;
				case EGizmoAxis.ZposLTVERTEX:
				case EGizmoAxis.ZposRTVERTEX:
				case EGizmoAxis.ZposLBVERTEX:
				case EGizmoAxis.ZposRBVERTEX:
				case EGizmoAxis.ZminLTVERTEX:
				case EGizmoAxis.ZminRTVERTEX:
				case EGizmoAxis.ZminLBVERTEX:
				case EGizmoAxis.ZminRBVERTEX:
				{
						currentAxis = new Vector3(0, 1, 0);
				} break;
				case EGizmoAxis.SPHEREAXIS:
				{
				} break;
				case EGizmoAxis.CONEAXIS:
				{
				} break;
				case EGizmoAxis.BASEAXIS:
				{
				} break;
				case EGizmoAxis.CYLINDERSIDEAXIS:
				{
				} break;
				default: break;
			}
			// Rotates the local axis into the gizmo's orientation and rescales it to unit length.
			// Without a gizmo, the local axis is returned unrotated.
			if(m_Gizmo != null)
			{
				currentAxis = m_Gizmo.Rotation.Mul(currentAxis);
				currentAxis.Normalize();
			}
			return currentAxis;
		}
	}
}
