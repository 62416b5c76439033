/*
 * Gizmo for a spline. It owns one MSplinePoint per spline point, in a list whose positions match
 * the points' indices, plus a native line shape joining them. Removing a point renumbers the later
 * ones and rebuilds the line. Looping, selection and lock flags are cached here, and a change to
 * looping or selection triggers RefreshLine. RemovePointVisuals disposes all points and destroys
 * the line, and it also runs on dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    public sealed partial class MSplineGizmo : MEntityGizmo
    {
        /// <summary>
        /// A point's list position equals its index; RemovePoint keeps that true by renumbering.
        /// </summary>
        private readonly List<MSplinePoint> m_PointSplines;
        /// <summary>
        /// Native line shape owned by this gizmo; null when no line exists.
        /// </summary>
        private unsafe ls.Shape* m_Line;
        private bool m_Looping;
        private bool m_LineLocked;
        private bool m_Selected;
        /// <summary>
        /// Highlight slots use -1 for none, and SetColor ignores -1.
        /// </summary>
        private int m_Highlight1;
        private int m_Highlight2;

        #region Gizmo Data 
        public static string GizmoVisualID
        {
            get
            {
                return "d86b7273-03a2-4c59-a761-f59d721e73a9";
            }
        }
        #endregion

        public unsafe MSplineGizmo(Entity entity)
            : base(entity)
        {
            m_PointSplines = new List<MSplinePoint>();
            m_Line = null;
            m_Looping = false;
            m_LineLocked = false;
            m_Selected = false;
            m_Highlight1 = -1;
            m_Highlight2 = -1;
        }

        private void ReleaseResources()
        {
            RemovePointVisuals();
        }

        /// <summary>
        /// Removing index 1 from five points disposes that point, then renumbers the three that
        /// follow to 1, 2 and 3 before redrawing. Removing the last point renumbers nothing.
        /// </summary>
        public void RemovePoint(ulong index)
        {
            int listIndex, count, i;
            MSplinePoint splinePoint;
            ulong objIndex = 0;

            listIndex = (int)index;
            splinePoint = m_PointSplines[listIndex];
            // Remove point from gizmo data
            splinePoint.RemoveData();

            // Remove point shapes
            if (splinePoint != null)
            {
                splinePoint.Dispose();
            }
            m_PointSplines.RemoveAt(listIndex);
            // Update indexes for points after this one
            count = m_PointSplines.Count;
            i = listIndex;
            if (listIndex < count)
            {
                objIndex = (ulong)listIndex;
                do
                {
                    m_PointSplines[i].SetIndex(objIndex);
                    ++i;
                    ++objIndex;
                } while (i < count);
            }

            RefreshLine();
        }

        public bool IsSelected(ulong index)
        {
            // A point counts as selected when the point object itself is in the current selection.
            return SelectionManager.Instance.CurrentSelection.Contains(m_PointSplines[(int)index]);
        }

        public unsafe void RemovePointVisuals()
        {
            // Destroy spline point managed objects
            foreach (MSplinePoint point in m_PointSplines)
            {
                if (point != null)
                {
                    ((IDisposable)point).Dispose();
                }
            }
            m_PointSplines.Clear();

            // Destroy line spline shape
            ls.Shape* _line = m_Line;
            // The pointer is set to null after destruction so a second call destroys nothing.
            if (_line != null)
            {
                Core.DestroyShape(Core.GetShapeManager(), _line);
                m_Line = null;
            }
        }

        /// <summary>
        /// A null template is ignored, and the line is rebuilt only when the looping flag actually
        /// changes.
        /// </summary>
        public unsafe void UpdatePreviewProperties(ls.SplineTemplate* temp)
        {
            if (temp != null)
            {
                bool looping = Core.GetSplineLooping(temp);
                if (m_Looping != looping)
                {
                    m_Looping = looping;
                    RefreshLine();
                }
            }
        }

        public void Select()
        {
            m_Selected = true;
            RefreshLine();
        }

        public void Deselect()
        {
            m_Selected = false;
            RefreshLine();
        }

        public unsafe ls.SplineTemplate* GetSplineTemplate()
        {
            MSpline mSpline = m_Entity as MSpline;
            if (mSpline != null)
            {
                return mSpline.GetSplineTemplate();
            }
            return null;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers affect the gizmo directly.
        /// </summary>
        public List<MSplinePoint> GetPointSplines()
        {
            return m_PointSplines;
        }

        public void LockLine(bool value)
        {
            m_LineLocked = value;
        }

        /// <summary>
        /// The loop ends only when the list is empty, so each DoDestroy(true) call has to take its
        /// point out of this list.
        /// </summary>
        public void DeleteAllPoints()
        {
            if (m_PointSplines.Count > 0)
            {
                MSplinePoint point;
                do
                {
                    point = m_PointSplines[m_PointSplines.Count - 1];
                    point.DoDestroy(true);
                }
                while (m_PointSplines.Count > 0);
            }
        }

        #region IGizmo Members
        public override EGizmoType GizmoType
        {
            get
            {
                return EGizmoType.eGizmoType_Spline;
            }
        }

        public override string VisualID
        {
            get
            {
                return "d86b7273-03a2-4c59-a761-f59d721e73a9";
            }
        }

        public override string Name
        {
            get { return "Spline Gizmo"; }
        }
        #endregion

        unsafe private void SetColor(int index, Vector3f* color)
        {
            // Only valid indices are coloured. An index of -1, or one at or past Count (such as 3
            // with three points), is ignored.
            if (index != -1 && m_PointSplines.Count > index)
            {
                m_PointSplines[index].SetColor(color);
            }
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose(bool disposing)
        {
            // Point visuals are released before the base disposal, which runs in finally even if
            // releasing throws.
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
        #endregion
    }
}
