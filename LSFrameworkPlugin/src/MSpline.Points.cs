using System;
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    public abstract partial class MSpline
    {
        /// <summary>
        /// The spline's gizmo, which draws its points and line.
        /// </summary>
        public new MSplineGizmo GetGizmo()
        {
            return m_Gizmo as MSplineGizmo;
        }

        /// <summary>
        /// Appends a node at the transform's position (the translation row) and returns its index.
        /// </summary>
        public unsafe int AddSplinePoint(Matrix4x4f* transform)
        {
            ls.SplineNodeProperties node = new ls.SplineNodeProperties();
            node.Position.x = transform->m[12];
            node.Position.y = transform->m[13];
            node.Position.z = transform->m[14];
            int index = (int)GetSplineTemplate()->Nodes.Size;
            InsertSplinePoint(index, &node);
            return index;
        }

        /// <summary>
        /// Puts a copy of the node properties into the spline at that index; the nodes after it
        /// move up by one.
        /// </summary>
        public unsafe void InsertSplinePoint(int index, ls.SplineNodeProperties* properties)
        {
            ls.SplineTemplate* template = GetSplineTemplate();
            int count = (int)template->Nodes.Size;
            if (index < 0 || index > count)
                index = count;

            ls.SplineNodeProperties* node = (ls.SplineNodeProperties*)Marshal.AllocHGlobal(sizeof(ls.SplineNodeProperties));
            *node = *properties;

            ls.SplineNodeProperties** items = (ls.SplineNodeProperties**)Marshal.AllocHGlobal(IntPtr.Size * (count + 1));
            for (int i = 0, j = 0; i <= count; ++i)
                items[i] = (i == index) ? node : template->Nodes.Items[j++];
            if (template->Nodes.Items != null)
                Marshal.FreeHGlobal((IntPtr)template->Nodes.Items);
            template->Nodes.Items = items;
            template->Nodes.Size = (uint)(count + 1);

            MSplineGizmo gizmo = GetGizmo();
            if (gizmo != null)
                gizmo.AddPoint((ulong)index, GUID);
            UpdateBoundLines();
            // Marks the spline changed; the point's own operations undo it (the spline has no
            // Nodes property for an undo of its value).
            NotifyPropertyChanged("Nodes", null);
        }

        /// <summary>
        /// Takes the node at that index out of the spline, with its point.
        /// </summary>
        public unsafe void RemoveSplinePoint(int index)
        {
            ls.SplineTemplate* template = GetSplineTemplate();
            int count = (int)template->Nodes.Size;
            if (index < 0 || index >= count)
                return;

            ls.SplineNodeProperties* node = template->Nodes.Items[index];
            for (int i = index; i < count - 1; ++i)
                template->Nodes.Items[i] = template->Nodes.Items[i + 1];
            template->Nodes.Size = (uint)(count - 1);
            ls.SplineNodeProperties.Delete(node);

            MSplineGizmo gizmo = GetGizmo();
            if (gizmo != null && index < gizmo.GetPointSplines().Count)
                gizmo.RemovePoint((ulong)index);
            UpdateBoundLines();
            NotifyPropertyChanged("Nodes", null);
        }

        /// <summary>
        /// The selection bounds follow the nodes: they are drawn anew while the spline is
        /// selected.
        /// </summary>
        protected void UpdateBoundLines()
        {
            if (IsSelected)
            {
                HideSelectionBounds();
                ShowSelectionBounds();
            }
        }
    }
}
