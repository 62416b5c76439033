/*
 * Keeps a managed copy of a string read from a native engine variant, and both concrete variable
 * types convert that variant's C string with the same helper calls. Each constructor,
 * RevertChanges and RefreshValue reload the copy through InitializeValueFromVariant. Setting Value
 * changes only the copy, and it applies the change at once when auto-apply is on.
 */
using System;
using EditorFramework;
using gn;
using ls;

namespace DortaLor
{
    public abstract partial class AnimationBlueprintStringVariableBase : AnimationBlueprintVariable
    {
        /// <summary>
        /// The value is loaded as soon as the base constructor finishes, so Value and Text already
        /// hold the variant's string when construction returns.
        /// </summary>
        public unsafe AnimationBlueprintStringVariableBase(gn.GenomeVariant* var, string name, Guid uuid, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply) { InitializeValueFromVariant(); }
        /// <summary>
        /// This overload passes autoApply as true, so every set of Value is applied immediately.
        /// </summary>
        public unsafe AnimationBlueprintStringVariableBase(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true) { InitializeValueFromVariant(); }

        public override string Text { get { return m_Value; } }
        /// <summary>
        /// The setter stores the new string before calling ApplyChanges. With auto-apply off, the
        /// edit stays local until ApplyChanges is called or RevertChanges reloads the variant's
        /// value.
        /// </summary>
        public string Value
        {
            get { return m_Value; }
            set {
                m_Value = value;
                if (m_AutoApply)
                {
                    ApplyChanges();
                }
            }
        }

        /// <summary>
        /// A pending, unapplied edit is dropped because the value is read again from the variant;
        /// RefreshValue performs the same read.
        /// </summary>
        public sealed override void RevertChanges()
        {
            InitializeValueFromVariant();
        }

        public sealed override void RefreshValue()
        {
            InitializeValueFromVariant();
        }

        /// <summary>
        /// Derived classes turn the native variant into a managed string here.
        /// </summary>
        protected abstract unsafe string GetStringFromVariant(gn.GenomeVariant* var);
        private string m_Value;
    }

    public sealed partial class AnimationBlueprintShortNameReferenceVariable : AnimationBlueprintStringVariableBase
    {
        public unsafe AnimationBlueprintShortNameReferenceVariable(gn.GenomeVariant* var, string name, Guid uuid, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply) {}
        public unsafe AnimationBlueprintShortNameReferenceVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true) { }

        protected sealed override unsafe string GetStringFromVariant(gn.GenomeVariant* var)
        {
            // new string copies the characters of the C string, so the managed value does not
            // point into native memory.
            return new string(GenomeVariantHelper.GetCString(GenomeVariantHelper.GetString(var)));
        }
    }

    /// <summary>
    /// A blueprint variable holding an engine fixed string (an interned name).
    /// </summary>
    public sealed partial class AnimationBlueprintFixedStringVariable : AnimationBlueprintStringVariableBase
    {
        public unsafe AnimationBlueprintFixedStringVariable(gn.GenomeVariant* var, string name, Guid uuid, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply) {}
        public unsafe AnimationBlueprintFixedStringVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true) { }

        protected sealed override unsafe string GetStringFromVariant(gn.GenomeVariant* var)
        {
            return new string(GenomeVariantHelper.GetCString(GenomeVariantHelper.GetString(var)));
        }
    }
}
