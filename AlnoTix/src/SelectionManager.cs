using System;
using System.Collections.Generic;

namespace AlnoTix
{
    /// <summary>
    /// The editor's one current selection. Select replaces it, UpdateSelection toggles objects in
    /// and out, DoSelect and DoDeselect add and remove. Every change marks the objects through
    /// SetSelected and raises ObjectsDeselected with the objects that left, then ObjectsSelected
    /// with the whole new selection and SelectionChanged; the bool argument travels as
    /// SelectionEventArgs.UpdateFocus.
    /// </summary>
    public class SelectionManager
    {
        private static SelectionManager s_Instance;

        /// <summary>
        /// The current selection. Changes build a new set, so a set read earlier keeps the objects
        /// it had.
        /// </summary>
        public SelectionSet m_Selection;

        public event EventHandler<SelectionEventArgs> ObjectsSelected;
        public event EventHandler<SelectionEventArgs> ObjectsDeselected;
        public event EventHandler<SelectionEventArgs> SelectionChanged;

        private SelectionManager()
        {
            m_Selection = new SelectionSet();
        }

        public static SelectionManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new SelectionManager();
                return s_Instance;
            }
        }

        public SelectionSet CurrentSelection
        {
            get { return m_Selection; }
        }

        public bool HasSelectedObjects
        {
            get { return m_Selection.Count > 0; }
        }

        /// <summary>
        /// True when exactly one object is selected.
        /// </summary>
        public bool HasSelectedObject
        {
            get { return m_Selection.Count == 1; }
        }

        #region Select

        public void Select(object sender, ISelectable obj, bool updateFocus)
        {
            List<ISelectable> objects = new List<ISelectable>();
            if (obj != null)
                objects.Add(obj);
            Select(sender, objects, updateFocus);
        }

        public void Select(ISelectable obj, bool updateFocus)
        {
            Select(null, obj, updateFocus);
        }

        public void Select(IEnumerable<ISelectable> objects, bool updateFocus)
        {
            Select(null, objects, updateFocus);
        }

        public void Select(SelectionSet objects, bool updateFocus)
        {
            Select(null, (IEnumerable<ISelectable>)objects, updateFocus);
        }

        public void Select(object sender, SelectionSet objects, bool updateFocus)
        {
            Select(sender, (IEnumerable<ISelectable>)objects, updateFocus);
        }

        /// <summary>
        /// Makes the given objects the selection: the others are deselected, the new ones selected.
        /// </summary>
        public void Select(object sender, IEnumerable<ISelectable> objects, bool updateFocus)
        {
            List<ISelectable> wanted = Distinct(objects);
            List<ISelectable> leaving = new List<ISelectable>();
            foreach (ISelectable selected in m_Selection)
            {
                if (!wanted.Contains(selected))
                    leaving.Add(selected);
            }
            List<ISelectable> entering = new List<ISelectable>();
            foreach (ISelectable obj in wanted)
            {
                if (!m_Selection.Contains(obj))
                    entering.Add(obj);
            }
            Change(sender, entering, leaving, updateFocus);
        }

        /// <summary>
        /// Adds the objects of the set to the selection.
        /// </summary>
        public void DoSelect(object sender, SelectionSet objects, bool updateFocus)
        {
            List<ISelectable> entering = new List<ISelectable>();
            foreach (ISelectable obj in Distinct(objects))
            {
                if (!m_Selection.Contains(obj))
                    entering.Add(obj);
            }
            Change(sender, entering, new List<ISelectable>(), updateFocus);
        }

        /// <summary>
        /// Selects what is not selected and deselects what is, as a control-click does.
        /// </summary>
        public void UpdateSelection(object sender, ISelectable obj)
        {
            List<ISelectable> objects = new List<ISelectable>();
            if (obj != null)
                objects.Add(obj);
            UpdateSelection(sender, objects);
        }

        public void UpdateSelection(object sender, IEnumerable<ISelectable> objects)
        {
            List<ISelectable> entering = new List<ISelectable>();
            List<ISelectable> leaving = new List<ISelectable>();
            foreach (ISelectable obj in Distinct(objects))
            {
                if (m_Selection.Contains(obj))
                    leaving.Add(obj);
                else
                    entering.Add(obj);
            }
            Change(sender, entering, leaving, true);
        }

        #endregion

        #region Deselect

        public void DeselectAll(object sender, bool updateFocus)
        {
            Change(sender, new List<ISelectable>(), new List<ISelectable>(m_Selection), updateFocus);
        }

        public void Deselect(IEnumerable<ISelectable> objects, bool updateFocus)
        {
            Deselect(null, objects, updateFocus);
        }

        public void Deselect(object sender, IEnumerable<ISelectable> objects, bool updateFocus)
        {
            List<ISelectable> leaving = new List<ISelectable>();
            foreach (ISelectable obj in Distinct(objects))
            {
                if (m_Selection.Contains(obj))
                    leaving.Add(obj);
            }
            Change(sender, new List<ISelectable>(), leaving, updateFocus);
        }

        public void DoDeselect(object sender, SelectionSet objects, bool updateFocus)
        {
            Deselect(sender, objects, updateFocus);
        }

        #endregion

        /// <summary>
        /// Points the camera at the selection; distance is the radius kept around it.
        /// </summary>
        public void FocusSelected(float distance)
        {
            Camera camera = ToolFramework.Instance.CurrentCamera;
            if (camera != null && HasSelectedObjects)
                camera.ZoomExtents(m_Selection.Position, distance);
        }

        private static List<ISelectable> Distinct(IEnumerable<ISelectable> objects)
        {
            List<ISelectable> result = new List<ISelectable>();
            if (objects != null)
            {
                foreach (ISelectable obj in objects)
                {
                    if (obj != null && !result.Contains(obj))
                        result.Add(obj);
                }
            }
            return result;
        }

        private void Change(object sender, List<ISelectable> entering, List<ISelectable> leaving, bool updateFocus)
        {
            if (entering.Count == 0 && leaving.Count == 0)
                return;

            List<ISelectable> remaining = new List<ISelectable>();
            foreach (ISelectable selected in m_Selection)
            {
                if (!leaving.Contains(selected))
                    remaining.Add(selected);
            }
            remaining.AddRange(entering);

            // The old set lets go of its objects before the new set takes them, so each set
            // follows the transforms of its own objects only.
            SelectionSet old = m_Selection;
            old.SetSelected(false);
            SelectionSet selection = new SelectionSet(remaining);
            selection.SetSelected(true);
            m_Selection = selection;
            // When everything leaves, listeners get the old set itself, so they can let go of the
            // set they were given when it was selected.
            SelectionSet left = leaving.Count == old.Count ? old : new SelectionSet(leaving);

            if (leaving.Count > 0 && ObjectsDeselected != null)
            {
                SelectionEventArgs args = new SelectionEventArgs(left);
                args.UpdateFocus = updateFocus;
                ObjectsDeselected(sender, args);
            }
            if (entering.Count > 0 && ObjectsSelected != null)
            {
                SelectionEventArgs args = new SelectionEventArgs(selection);
                args.UpdateFocus = updateFocus;
                ObjectsSelected(sender, args);
            }
            if (SelectionChanged != null)
            {
                SelectionEventArgs args = new SelectionEventArgs(selection);
                args.UpdateFocus = updateFocus;
                SelectionChanged(sender, args);
            }
        }
    }
}
