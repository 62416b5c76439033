using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DortaLor
{
    public partial class AnimationBlueprintManager
    {
        /// <summary>
        /// Compiles the blueprint graph file; the compiler's errors and warnings are added to the
        /// lists. A temporary file (the editor's unsaved graph) is only compiled. A saved file is
        /// the source of blueprint resources: their files are checked out first (nothing is
        /// compiled when that fails), and once the engine has reloaded the compiled blueprints the
        /// resources reread their variables. Returns whether the graph compiled.
        /// </summary>
        public bool Compile(string sourceFile, bool temporary, List<string> errors, List<string> warnings)
        {
            if (!temporary)
            {
                List<AnimationBlueprintResource> dependentResources = new List<AnimationBlueprintResource>();
                if (!GetDependentResources(sourceFile, dependentResources))
                {
                    errors.Add("Could not check out the resources compiled from " + sourceFile);
                    return false;
                }
                m_DependentResources = dependentResources;
            }

            List<string> messages = new List<string>();
            bool compiled = AnimationBlueprintManagerListener.Compile(sourceFile, temporary, messages);
            ParseCompilerMessages(messages, errors, warnings);

            // The reload callback has run by now; resources it did not reach are left alone.
            m_DependentResources = null;
            return compiled && errors.Count == 0;
        }

        /// <summary>
        /// Called by the engine after it reloaded compiled blueprints: the resources of the file
        /// being compiled take the new variables. Variables may change meanwhile only when the
        /// manager allows it.
        /// </summary>
        private void OnBlueprintsReloaded()
        {
            List<AnimationBlueprintResource> resources = m_DependentResources;
            if (resources == null || !m_AllowVariantChanges)
                return;

            m_AllowVariantChanges = false;
            try
            {
                foreach (AnimationBlueprintResource resource in resources)
                    resource.UpdateFromSource();
            }
            finally
            {
                m_AllowVariantChanges = true;
            }
        }

        /// <summary>
        /// Has the engine's genome manager call OnBlueprintsReloaded; the delegate is pinned by a
        /// GC handle for as long as the listener lives.
        /// </summary>
        private unsafe void RegisterGenomeManagerListener()
        {
            CdeclAction callback = OnBlueprintsReloaded;
            m_BlueprintReloadedCallbackHandle = GCHandle.Alloc(callback);
            m_ResourcesReloader = AnimationBlueprintManagerListener.Create(Marshal.GetFunctionPointerForDelegate(callback));
        }

        private unsafe void DisposeManagedResources()
        {
            if (m_ResourcesReloader != null)
            {
                AnimationBlueprintManagerListener.Destroy(m_ResourcesReloader);
                m_ResourcesReloader = null;
            }
            if (m_BlueprintReloadedCallbackHandle.IsAllocated)
                m_BlueprintReloadedCallbackHandle.Free();
            m_DependentResources = null;
            if (m_Instance == this)
                m_Instance = null;
        }
    }
}
