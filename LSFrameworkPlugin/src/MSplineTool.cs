/*
 * Controller for spline entities that tracks one selected spline and routes point edits to it.
 * Selecting a spline deselects the previous one first. Clearing and deleting tear down gizmos
 * before the base controller runs, and deleting a spline during an active command rearranges the
 * command's operations. Saving and locals initialization are left to subclasses through
 * DoSaveInternal and InitLocals.
 */
using System;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;
using System.Runtime.ExceptionServices;

namespace DortaLor
{
    public abstract class MSplineTool : MGameObjectController
    {
        #region Module Types
        public static MSplineTool Instance = null;
        #endregion

        #region Managed Types
        MSpline m_SelectedSpline = null;
        #endregion

        #region Constructors

        public MSplineTool()
        {
            // The flag is set only after every step succeeds. If any step throws, the finally
            // block disposes the base before the exception leaves the constructor.
            bool throw_flag = false;
            try
            {
                base.Name = "Splines";
                base.ObjectFolderName = "Splines";
                m_SelectedSpline = null;
                throw_flag = true;
            }
            finally
            {
                if (!throw_flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private void ReleaseResources()
        {
        }
        #endregion

        #region Properties
        public override bool HasGlobals
        {
            get { return false; }
        }

        public override bool HasLocals
        {
            get { return true; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the new point's index from the spline, or -1 when no spline is selected.
        /// </summary>
        public unsafe int AddToSpline(Matrix4x4f* transform)
        {
            MSpline spline = m_SelectedSpline;
            if (spline != null)
            {
                return spline.AddSplinePoint(transform);
            }
            return -1;
        }

        /// <summary>
        /// Insert and remove do nothing when no spline is selected.
        /// </summary>
        public unsafe void InsertToSpline(int index, ls.SplineNodeProperties* pos)
        {
            MSpline spline = m_SelectedSpline;
            if (spline != null)
            {
                spline.InsertSplinePoint(index, pos);
            }
        }

        public void RemoveSpline(int index)
        {
            MSpline spline = m_SelectedSpline;
            if (spline != null)
            {
                spline.RemoveSplinePoint(index);
            }
        }

        /// <summary>
        /// Always deselects the current spline first; a null or non-spline entity then leaves
        /// nothing selected.
        /// </summary>
        public void SetSelectedSpline(Entity entity)
        {
            MSpline spl;

            MSpline currentSpline = m_SelectedSpline;
            if (currentSpline != null)
                currentSpline.Deselect();

            m_SelectedSpline = spl = ((entity) as MSpline);
            if (spl != null)
            {
                spl.Select();
            }
        }

        public MSpline GetSelectedSpline()
        {
            return m_SelectedSpline;
        }

        /// <summary>
        /// The selection is dropped and each spline's gizmo destroyed before the base clears the
        /// collections. Level template objects are included only when asked.
        /// </summary>
        public override void Clear(bool andLevelTemplateObjects)
        {
            m_SelectedSpline = null;
            foreach (Entity entity in Objects.Values)
            {
                ClearEntity(entity);
            }

            if (andLevelTemplateObjects)
            {
                foreach (Entity entity in LevelTemplateObjects.Values)
                {
                    ClearEntity(entity);
                }
            }

            base.Clear(andLevelTemplateObjects);
        }

        public override bool Delete(Guid id)
        {
            Entity entity;
            MSpline spline;
            // Only splines among Objects are handled; any other id returns false without calling
            // the base.
            if (Objects.TryGetValue(id, out entity))
            {
                spline = entity as MSpline;
            }
            else
            {
                spline = null;
            }
            if (spline != null)
            {
                if (m_SelectedSpline == spline)
                    m_SelectedSpline = null;

                CommandService cs = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
                Command cmd = cs.GetCurrentActiveCommand();
                // With an active command, the last added operation is dropped before the points
                // are deleted, and an EntityDeleteOperation for the spline is appended afterwards.
                // With no active command, neither step happens.
                if (cmd != null)
                {
                    // Remove spline created operation
                    cs.DeleteLastAddedOperation();
                }
                // All points are deleted through the gizmo before base.Delete removes the entity
                // itself.
                MSplineGizmo vSplineGizmo = spline.GetGizmo() as MSplineGizmo;
                if (vSplineGizmo != null)
                {
                    vSplineGizmo.DeleteAllPoints();
                }
                if (cmd != null)
                {
                    EntityDeleteOperation op = new EntityDeleteOperation(entity);
                    cs.AddOperationToCurrentCommand(op);
                }
                return base.Delete(id);
            }
            return false;
        }

        public override Entity RetrieveObject(Guid id)
        {
            Entity entity = null;
            // Returns null for an unknown id, since TryGetValue leaves the out value at its
            // default.
            Objects.TryGetValue(id, out entity);
            return entity;
        }

        public override bool DoSave(Path fileName)
        {
            // A bank of the engine's templates (the level's) is written by the engine.
            if (ls.Globals.TemplateBank_Holds(fileName))
                return base.DoSave(fileName);
            // Any other file is saved by the subclass.
            return DoSaveInternal(fileName);
        }

        public override void DoInit()
        {
            // Guid.Empty marks locals with no level template; DoMerge passes a real id instead.
            InitLocals(Guid.Empty);
        }

        protected virtual void DoMerge(ValueType levelTemplateId)
        {
            InitLocals(levelTemplateId);
        }

        private void ClearEntity(Entity entity)
        {
            MSpline spline = entity as MSpline;
            if (spline != null)
            {
                spline.DestroyGizmo();
            }
        }
        #endregion

        #region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // ReleaseResources runs before the base disposal, which still runs in finally if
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
            }
            else
            {
                base.Dispose(false);
            }
        }

        public abstract bool DoSaveInternal(Path fileName);

        protected abstract void InitLocals(ValueType levelTemplateId);
        #endregion

    }
}
