using System;
using System.Runtime.InteropServices;
using AlnoTix;
using ls;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    /// <summary>
    /// The control points of the edited area trigger: one shape per corner of the trigger's
    /// polygon, drawn at the top of the trigger. Edits of the points are written back to the
    /// polygon (corners relative to the trigger's position).
    /// </summary>
    public partial class PolyTriggerInteractionMode
    {
        #region Engine glue
        protected static unsafe PolyPhysicsData* ls_TriggerTemplateGetPolyPhysicsData(TriggerTemplate* template)
        {
            return template == null ? null : &template->mPolyPhysics;
        }

        protected static unsafe PolyTriggerPhysics* ls_AreaTriggerGetPolyPhysics(AreaTrigger* trigger)
        {
            return &trigger->mTrigger.mPolyPhysics;
        }

        protected static unsafe void ls_PolyTriggerSetHeight(PolyTriggerPhysics* physics, float height)
        {
            physics->mHeight = height;
        }

        protected static unsafe void ls_ShapeFree(ShapeList* list, Shape* shape)
        {
            if (shape != null)
                Marshal.FreeHGlobal((IntPtr)shape);
        }
        #endregion

        protected unsafe PolyPhysicsData* GetPolyPhysics()
        {
            return m_Trigger == null ? null : ls_TriggerTemplateGetPolyPhysicsData((TriggerTemplate*)m_Trigger.GetTemplate());
        }

        /// <summary>
        /// The point on the ground under the mouse, or null when the mouse points at nothing.
        /// </summary>
        protected Vector3 GetMouseWorldPosition(int x, int y)
        {
            if (Camera == null || RayCaster == null)
                return null;
            PickResult pick = RayCaster.Pick(Camera.WindowPointToRay(x, y), true, -1);
            return pick != null && pick.Hit ? pick.Position : null;
        }

        protected static unsafe Vector3 GetPosition(PolyTriggerControlPoint point)
        {
            MoveableObject* moveable = (MoveableObject*)point.Shape.Shape;
            return new Vector3(moveable->position.x, moveable->position.y, moveable->position.z);
        }

        protected static unsafe void SetPosition(PolyTriggerControlPoint point, Vector3 position)
        {
            MoveableObject* moveable = (MoveableObject*)point.Shape.Shape;
            moveable->position = new ls.Vector3 { x = position.X, y = position.Y, z = position.Z };
        }

        private unsafe PolyTriggerControlPoint NewControlPoint(Vector3 position)
        {
            Shape* shape = ls.Globals.Shape_Create(Module1.GetGameRenderView());
            PolyTriggerControlPoint point = new PolyTriggerControlPoint(new MShape(shape));
            SetPosition(point, position);
            return point;
        }

        private unsafe float TopHeight
        {
            get
            {
                PolyPhysicsData* polyPhysics = GetPolyPhysics();
                return m_Trigger.Position.Y + (polyPhysics != null ? polyPhysics->height : 0.0f);
            }
        }

        /// <summary>
        /// Makes a control point for every corner of the trigger's polygon.
        /// </summary>
        protected unsafe void UpdateControlPointsFromTrigger()
        {
            PolyPhysicsData* polyPhysics = GetPolyPhysics();
            if (polyPhysics == null)
                return;
            Vector3 origin = m_Trigger.Position;
            for (int i = 0; i < polyPhysics->mPointCount; ++i)
            {
                ls.Vector3 corner = polyPhysics->mPoints[i];
                m_ControlPoints.Add(NewControlPoint(new Vector3(origin.X + corner.x, TopHeight, origin.Z + corner.z)));
            }
        }

        /// <summary>
        /// Writes the control points back as the corners of the trigger's polygon.
        /// </summary>
        protected unsafe void UpdateTriggerFromControlPoints()
        {
            PolyPhysicsData* polyPhysics = GetPolyPhysics();
            if (polyPhysics == null)
                return;
            if (polyPhysics->mPoints != null)
                Marshal.FreeHGlobal((IntPtr)polyPhysics->mPoints);
            int count = m_ControlPoints.Count;
            polyPhysics->mPoints = count == 0 ? null : (ls.Vector3*)Marshal.AllocHGlobal(sizeof(ls.Vector3) * count);
            polyPhysics->mPointCount = count;
            Vector3 origin = m_Trigger.Position;
            for (int i = 0; i < count; ++i)
            {
                Vector3 position = GetPosition(m_ControlPoints[i]);
                polyPhysics->mPoints[i] = new ls.Vector3 { x = position.X - origin.X, y = 0.0f, z = position.Z - origin.Z };
            }
            m_Trigger.NotifyPropertyChanged("ControlPoints", null);
        }

        /// <summary>
        /// The control points are drawn at the new top of the trigger.
        /// </summary>
        protected void UpdateControlPointHeights(float height)
        {
            float top = m_Trigger.Position.Y + height;
            foreach (PolyTriggerControlPoint point in m_ControlPoints)
            {
                Vector3 position = GetPosition(point);
                SetPosition(point, new Vector3(position.X, top, position.Z));
            }
        }

        /// <summary>
        /// The index of the control point the mouse points at, or -1.
        /// </summary>
        protected int GetControlPointAt(int x, int y)
        {
            if (Camera == null)
                return -1;
            Ray ray = Camera.WindowPointToRay(x, y);
            int best = -1;
            float bestDistance = PolyTriggerControlPoint.PICK_TRESHOLD;
            for (int i = 0; i < m_ControlPoints.Count; ++i)
            {
                Vector3 toPoint = GetPosition(m_ControlPoints[i]) - ray.Position;
                float along = toPoint.Dot(ray.Direction);
                if (along < 0)
                    continue;
                float distanceSquared = (toPoint - ray.Direction * along).LengthSquared;
                if (distanceSquared <= bestDistance)
                {
                    bestDistance = distanceSquared;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Adds a control point where the mouse points on the ground, after the last one.
        /// </summary>
        protected void AddControlPoint(int x, int y)
        {
            Vector3 position = GetMouseWorldPosition(x, y);
            if (position != null)
                InsertControlPoint(m_ControlPoints.Count, position, true);
        }

        /// <summary>
        /// Puts a control point at the index; with updateTrigger the polygon takes it at once.
        /// </summary>
        protected void InsertControlPoint(int index, Vector3 position, bool updateTrigger)
        {
            if (position == null || m_Trigger == null)
                return;
            index = Math.Max(0, Math.Min(index, m_ControlPoints.Count));
            m_ControlPoints.Insert(index, NewControlPoint(new Vector3(position.X, TopHeight, position.Z)));
            if (updateTrigger)
                UpdateTriggerFromControlPoints();
        }

        /// <summary>
        /// Removes the control point at the index from the list and the polygon; an index out of
        /// the list does nothing.
        /// </summary>
        protected unsafe void RemoveControlPoint(int index)
        {
            if (index < 0 || index >= m_ControlPoints.Count)
                return;
            PolyTriggerControlPoint point = m_ControlPoints[index];
            ls_ShapeFree(TemplateListManager.Instance.ShapeList, point.Shape.Shape);
            point.Dispose();
            m_ControlPoints.RemoveAt(index);
            UpdateTriggerFromControlPoints();
        }
    }

    public partial class PolyTriggerSelectInteractionMode
    {
        /// <summary>
        /// The selected control points follow the mouse on the ground.
        /// </summary>
        private void MoveSelectedControlPoints()
        {
            if (m_CurrentMouseLocation == null || m_PreviousMouseLocation == null)
                return;
            Vector3 delta = m_CurrentMouseLocation - m_PreviousMouseLocation;
            foreach (PolyTriggerControlPoint point in m_ControlPoints)
            {
                if (point.Selected)
                {
                    Vector3 position = GetPosition(point);
                    SetPosition(point, new Vector3(position.X + delta.X, position.Y, position.Z + delta.Z));
                }
            }
            UpdateTriggerFromControlPoints();
        }
    }
}
