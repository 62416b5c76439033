/*
 * Wraps a native animation blueprint resource for the editor and keeps a list of variable
 * wrappers, each tied to a native variant pointer. Changes flow variable by variable. ApplyChanges
 * pushes each variable's edits, marks the resource dirty and saves through the resource manager,
 * while RevertChanges reverts each variable and then raises Reloaded. UpdateFromSource re-reads
 * the source, loading the native resource only for the duration of the call if it was not already
 * loaded, and then refills the parameters. A private comparer orders variables so that animation
 * sequence variables come after all others.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using AlnoTix;
using EditorFramework;

namespace DortaLor
{
    /// <summary>
    /// Base class for Animation Blueprint Variables
    /// </summary>
    public abstract class AnimationBlueprintVariable
    {
        /// <summary>
        /// Identity of the variable as passed to the constructor; both values are only read back
        /// through Name and UUID.
        /// </summary>
        protected string m_Name;
        protected Guid m_UUID;
        /// <summary>
        /// Native variant the variable works through; it is stored as given, with no null check.
        /// </summary>
        unsafe protected gn.GenomeVariant* m_Variant;
        /// <summary>
        /// Set at construction and left for subclasses to act on; nothing in this base class reads
        /// it.
        /// </summary>
        protected bool m_AutoApply;

        /// <summary>
        /// The bool is marshalled as a single byte (U1) for native callers, and all four arguments
        /// are stored without checks.
        /// </summary>
        unsafe protected AnimationBlueprintVariable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply)
        {
            m_Name = name;
            m_UUID = uuid;
            m_Variant = var;
            m_AutoApply = autoApply;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public Guid UUID
        {
            get { return m_UUID; }
        }


        /// <summary>
        /// Text to display
        /// </summary>
        public abstract string Text
        {
            get;
        }

        /// <summary>
        /// ApplyChanges and RevertChanges are called by the resource on each variable in list
        /// order; subclasses decide how each reaches the native variant.
        /// </summary>
        public abstract void ApplyChanges();

        public abstract void RevertChanges();

        public abstract void RefreshValue();
    }

    public partial class AnimationBlueprintResource : Resource
    {
        /// <summary>
        /// Variable wrappers for this blueprint; the Variables getter hands out this same list, so
        /// a caller that changes it changes the resource's list.
        /// </summary>
        private List<AnimationBlueprintVariable> m_Variables;

        unsafe public AnimationBlueprintResource(ResourceManager resourceManager, ls.AnimationBlueprintResource* resource)
            : base((ls.Resource*)resource)
        {
            // If filling the parameters throws, the base resource is disposed and the same
            // exception is rethrown with its stack intact, so the base is released before the
            // caller sees the failure.
            try
            {
                FillParametersFromSource(resource);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        public virtual event EventHandler Reloaded;

        protected virtual void RaiseReloaded(object sender, EventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            EventHandler handler = Reloaded;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Updated has its own raise method; RevertChanges raises Reloaded, not Updated.
        /// </summary>
        public virtual event EventHandler Updated;

        protected virtual void RaiseUpdated(object sender, EventArgs e)
        {
            EventHandler handler = Updated;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public List<AnimationBlueprintVariable> Variables
        {
            get { return m_Variables; }
        }

        [Description("The name of the animation blueprint.")]
        [DisplayName("Animation Blueprint name")]
        unsafe public string AnimationBlueprintName
        {
            get
            {
                // The name is read from the native resource on each call, so it follows changes
                // made there; with no native resource the result is an empty string.
                ls.Resource* resource = m_Resource;
                if (resource != null)
                {
                    return new string(NativeMethods.GetChars(NativeMethods.GetResourceName(resource)));
                }
                return string.Empty;
            }
        }

        unsafe public void UpdateFromSource()
        {
            ls.AnimationBlueprintResource* resource = (ls.AnimationBlueprintResource*)m_Resource;
            ls.ResourceManager* resourceManager = LSFrameworkInstances.GetResourceManager();
            // Records whether this call did the loading, so that only a load made here is undone
            // at the end. Example: if the resource was unloaded before the call, the steps are
            // load, reload, refill, unload; if it was already loaded, only reload and refill run
            // and it stays loaded.
            bool loadedHere = false;
            if (!NativeMethods.IsLoaded((ls.DeferredLoadableResource*)resource))
            {
                loadedHere = true;
                NativeMethods.Load((ls.DeferredLoadableResource*)resource, resourceManager);
            }
            // The reload must come before the refill so the variables are built from the freshly
            // read source.
            NativeMethods.ReloadFromSource(resource);
            FillParametersFromSource(resource);
            if (loadedHere)
            {
                NativeMethods.Unload((ls.DeferredLoadableResource*)resource, resourceManager);
            }
        }

        unsafe public ls.AnimationBlueprintResource* GetAnimationBlueprintResource()
        {
            return (ls.AnimationBlueprintResource*)m_Resource;
        }

        /// <summary>
        /// Every variable applies its edits first; then the resource is flagged dirty and the
        /// shared resource manager saves. The save also runs when the list has no entries.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (AnimationBlueprintVariable variable in m_Variables)
            {
                variable.ApplyChanges();
            }
            Dirty = true;
            ResourceManager.Instance.Save();
        }

        /// <summary>
        /// Reverts each variable and then raises Reloaded with this resource as sender and empty
        /// args, so listeners get the event only after every variable has reverted.
        /// </summary>
        public void RevertChanges()
        {
            foreach (AnimationBlueprintVariable variable in m_Variables)
            {
                variable.RevertChanges();
            }
            RaiseReloaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// The file dialog for this property is filtered to .lsabp files and opens through
        /// FileNameEditor; the getter only forwards to the base.
        /// </summary>
        [FileDialogFilter("Animation blueprints (*.lsabp)|*.lsabp")]
        [Description("The resource source file.")]
        [DisplayName("Source File")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        public override string SourceFile
        {
            get { return base.SourceFile; }
        }

        [DisplayName("Has Editor")]
        [Description("Whether this resource has an editor.")]
        public override bool HasEditor
        {
            get { return true; }
        }

        /// <summary>
        /// This resource lists no dependencies and adds no references to the list when asked about
        /// another resource.
        /// </summary>
        public override void ListDependencies(List<string> out_Feedback)
        {
        }

        public override void FindResourceReferences(IResource resource, ref List<IReference> references)
        {
        }

        [Description("The resource name.")]
        public override string Name
        {
            // The getter reads the native resource name, while the setter passes the value to the
            // base, so a set value is not what the getter returns unless the native name matches
            // it.
            get { return AnimationBlueprintName; }
            set { base.Name = value; }
        }

        [Description("The resource type ID.")]
        [DisplayName("Type ID")]
        public override string TypeId
        {
            get { return "AnimationBlueprintResource"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            // Icon 4 is used for a valid blueprint and 0 otherwise; 0 is the invalid index for
            // every resource type in these files.
            get { return m_Valid ? 4 : 0; }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reload does nothing here; re-reading the source is done through UpdateFromSource.
        /// </summary>
        public override void Reload()
        {
        }

        /// <summary>
        /// Handles variable comparison.
        /// </summary>
        private class VariableComparer : IComparer<AnimationBlueprintVariable>
        {
            /// <summary>
            /// Sorts animation sequence variables after all others and orders variables of the same
            /// kind by name with culture-aware string.Compare. Example: a sequence variable
            /// compared with a plain one returns 1, so it goes later; plain variables named Speed
            /// and Blend compare by name, which puts Blend first.
            /// </summary>
            public int Compare(AnimationBlueprintVariable first, AnimationBlueprintVariable second)
            {
                AnimationBlueprintAnimationSequenceVariable firstSequence = first as AnimationBlueprintAnimationSequenceVariable;
                AnimationBlueprintAnimationSequenceVariable secondSequence = second as AnimationBlueprintAnimationSequenceVariable;
                if (firstSequence != null && secondSequence == null)
                {
                    return 1;
                }
                if (firstSequence == null && secondSequence != null)
                {
                    return -1;
                }
                return string.Compare(first.Name, second.Name);
            }
        }
    }
}
