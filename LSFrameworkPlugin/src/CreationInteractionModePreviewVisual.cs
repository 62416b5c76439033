using System;
using ls;

namespace DortaLor
{
    public partial class CreationInteractionModePreviewVisual : IDisposable
    {
        #region Private Members
        // Visuals attached to the preview visual
        private unsafe VisualArray* m_AttachedVisuals;

        // Effects for the attached visuals
        private unsafe EffectArray* m_Effects;

        // The preview material color for attached visuals
        private unsafe Vector4f* m_PreviewMaterialColor;

        // The world transform for the preview visual
        private unsafe Matrix4x4f* m_WorldTransform;

        // Scene instance for the preview visual
        private unsafe Scene* m_Scene;
        #endregion

        #region Public Methods
        // Sets the visual to attach to this visual
        public unsafe int SetAttachedVisual(FixedString* attachedVisualID, bool doCleanup)
        {
            // Both overloads share this lookup; if the resource manager or the visual is missing,
            // -1 is returned and the attached visuals stay as they were.
            ls.ResourceManager* resourceManager = LSFrameworkInstances.GetResourceManager();
            if (resourceManager != null)
            {
                Visual* visual = Module1.GetVisual(resourceManager, attachedVisualID, true, true, true);
                if (visual != null)
                {
                    // Hands the resolved native visual to the pointer overload, which does the
                    // real attach work and supplies the return value.
                    return SetAttachedVisual(visual, doCleanup);
                }
            }
            return -1;
        }

        // Add a visual to the list of attached visuals
        public unsafe int AddAttachedVisual(FixedString* attachedVisualID)
        {
            // Same lookup as SetAttachedVisual, except this adds to the current list instead of
            // replacing it; -1 means nothing was added.
            ls.ResourceManager* resourceManager = LSFrameworkInstances.GetResourceManager();
            if (resourceManager != null)
            {
                Visual* visual = Module1.GetVisual(resourceManager, attachedVisualID, true, true, true);
                if (visual != null)
                {
                    return AddAttachedVisual(visual);
                }
            }
            return -1;
        }

        // Removes all attached visuals
        public unsafe void RemoveAllAttachedVisuals(bool doCleanup)
        {
            // The effects array is passed along with the visuals so that both are cleared
            // together, and doCleanup is forwarded unchanged.
            ClearVisualArray(m_AttachedVisuals, m_Effects, doCleanup);
        }

        // Apply the preview material to the attached visuals
        public unsafe void AddPreviewMaterialToAttachedVisuals()
        {
            if (m_AttachedVisuals != null)
            {
                AddPreviewMaterialToVisualArray(m_AttachedVisuals);
            }
        }
        
        // Patch the preview material on the attached visuals to match the 
        // preview material color for this visual
        public unsafe void PatchAttachedVisualsPreviewMaterialColor()
        {
            // Both pointers must be set; with no attached visuals or no color yet, patching is
            // skipped silently.
            if (m_AttachedVisuals != null && m_PreviewMaterialColor != null)
            {
                PatchVisualArrayPreviewMaterial(m_AttachedVisuals, m_PreviewMaterialColor);
            }
        }


        // Get the world transform of this visual 
        public unsafe Matrix4x4f* GetWorldTransform()
        {
            // Returns the internal pointer itself, so callers see later changes and must not keep
            // it after the native resources are released.
            return m_WorldTransform;
        }

        #endregion

        #region Virtual Methods
        // Cleans up the C++ object used by the visual
        protected virtual void Dispose(bool disposing)
        {
            // Native resources are released only on an explicit Dispose; a finalizer call with
            // disposing false releases nothing.
            if (disposing)
            {
                ReleaseNativeResources();
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
