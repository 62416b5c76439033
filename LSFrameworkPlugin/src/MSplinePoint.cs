/*
 * Represents one point of a spline as an editor entity whose name, resources and global flag
 * cannot be changed from the property grid, and whose height always reads as zero. The point keeps
 * its index in the spline, a pointer to the native spline template, and its own and its parent
 * spline's gizmos. The index drives both the displayed name and whether a preview can start from
 * this point. Teardown runs through Dispose, which calls RemoveData to unregister the point from
 * MSplinePointController and then remove, hide, destroy and dispose its gizmo in that order.
 */
using rf;
using ls;
using System;
using System.Collections.Generic;
using BelraLor;
using AlnoTix;
using LSFrameworkPluginCSharp;

namespace DortaLor
{
    public unsafe sealed partial class MSplinePoint : Entity
    {
        /// <summary>
        /// Position of this point in the spline's node list, written by SetIndex and compared
        /// against the template's node count in CanPreview.
        /// </summary>
        ulong m_Index;
        /// <summary>
        /// Native spline template the point belongs to; when null, Name falls back to the bare
        /// label and Focus does nothing.
        /// </summary>
        SplineTemplate* m_SplineTemplate;
        MSplinePointGizmo m_Gizmo;
        MSplineGizmo m_ParentGizmo;
        Guid m_ParentGuid;
        /// <summary>
        /// Native line handle released by RemoveBoundLine, which gives it back to the line manager,
        /// drops one reference and clears the field so a second call does nothing.
        /// </summary>
        Line* m_BoundLines;

        [System.ComponentModel.ReadOnly(true)]
        public override string Name
        {
            get
            {
                if (m_SplineTemplate != null)
                {
                    // Example: index 3 in a template named Track gives "SplinePoint 3 in Track";
                    // the name is rebuilt from the template's native character buffer on every
                    // read.
                    return "SplinePoint " + Index + " in " + new string(m_SplineTemplate->GameObjectTemplate.Name);
                }

                return "SplinePoint";
            }
            // The setter is empty, so edits from the property grid are dropped and the name stays
            // derived from the index and the template.
            set
            {

            }
        }

        public override string TypeId => "SplinePoint";

        [System.ComponentModel.Category("Spline")]
        [System.ComponentModel.Description("The point's index.\nNeeds to be in the order in which the camera goes over them.")]
        [System.ComponentModel.DefaultValue("")]
        public int Index
        {
            get
            {
                // The stored index is unsigned, and this cast narrows it to int for display.
                return (int)m_Index;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override float Scale
        {
            get
            {
                return base.Scale;
            }
            set
            {
                base.Scale = value;
            }
        }

        [System.ComponentModel.Description("The point's height.")]
        public override float Height//overridden from entity
        {
            get
            {
                return 0.0f;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return (int)EEntityTypeIcons.Spline;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override string PhysicsResourceID
        {
            get
            {
                return "";
            }
            set
            {

            }
        }

        [System.ComponentModel.Browsable(false)]
        public override string VisualResourceID
        {
            get
            {
                return "";
            }
            set
            {

            }
        }

        [System.ComponentModel.Browsable(false)]
        public override bool Global
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        protected sealed override bool DoDestroy()
        {
            return DoDestroy(false);
        }

        public void SetIndex(ulong index)
        {
            m_Index = index;
        }

        public sealed override void Focus()
        {
            if (ToolFramework.Instance.MainCamera != null)
            {
                // Zooms the main camera onto the point's location with a factor of 1; nothing
                // happens when there is no camera or the point has no template.
                if (m_SplineTemplate != null)
                    ToolFramework.Instance.MainCamera.ZoomExtents(Location, 1.0f);
            }
        }

        public void SetColor(Vector3f* color)
        {
            if (m_Gizmo != null)
                m_Gizmo.SetColor(color);
        }

        public MSplineGizmo GetParentGizmo()
        {
            return m_ParentGizmo;
        }

        public override sealed void ListDependencies(List<string> outDependencies)
        {

        }

        public override sealed void FindResourceReferences(IResource resource, ref List<IReference> outReferences)
        {

        }

        public override sealed void FindTemplateReferences(Entity entity, ref List<TemplateReference> outReferences)
        {
        }

        public bool CanPreview()
        {
            // A preview needs a segment after this point: at least two nodes, and either a looping
            // spline or a point before the last. Example: with 5 nodes and no looping, indices 0
            // to 3 pass and index 4 fails; with looping, index 4 passes too.
            return m_SplineTemplate->Nodes.Size >= 2 && (m_SplineTemplate->Looping || (m_Index < (m_SplineTemplate->Nodes.Size - 1)));
        }

        public void RemoveData()
        {
            // Unregisters from the controller first, so the point leaves the controller's object
            // table even when it has no gizmo.
            MSplinePointController.Instance.Remove(this);

            MSplinePointGizmo sg = m_Gizmo;
            if (sg != null)
            {
                // The gizmo leaves the gizmo manager before it is hidden, destroyed and disposed,
                // and the field is cleared afterwards so a later call skips this block.
                MGizmoManager.Instance.RemoveGizmo(sg);
                sg.Hide();
                sg.Destroy();
                if (sg != null)
                {
                    ((IDisposable)sg).Dispose();
                }
                m_Gizmo = null;
            }
        }

        public void ShowGizmo()
        {
            // Precondition: the gizmo must still exist, so call this before RemoveData has cleared
            // it.
            m_Gizmo.Show();
        }

        public void HideGizmo()
        {
            m_Gizmo.Hide();
        }

        public Guid GetParentGUID()
        {
            return m_ParentGuid;
        }

        protected override sealed bool DoRename(string newName)
        {
            return false;
        }

        protected void RemoveBoundLine()
        {
            if (m_BoundLines != null)
            {
                LSFrameworkInstances.GetLineManager()->Dispose(m_BoundLines);
                if (m_BoundLines != null)
                {
                    m_BoundLines->DecRef(1);
                }
                m_BoundLines = null;
            }
        }

        void ReleaseData()
        {
            RemoveData();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override sealed void Dispose(bool disposing)
        {
            try
            {
                // Native data is released only on explicit disposal; base.Dispose sits in finally
                // so the entity's own teardown runs even if ReleaseData throws.
                if (disposing)
                {
                    this.ReleaseData();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
