/*
 * Wraps native GenomeVariant values as typed, editable animation blueprint variables: boolean,
 * integer, float, string, and two three-float kinds. Each scalar and triplet class keeps its own
 * managed value in m_Value. That value is filled from the variant at construction and again
 * whenever RevertChanges or RefreshValue runs, so both calls discard any local edit not yet
 * applied. Assigning Value stores the new value and calls the base ApplyChanges straight away only
 * when m_AutoApply is set; otherwise the edit stays local. The constructor overload without
 * autoApply passes true to the base.
 */
using BelraLor;
using gn;
using BelraLor.Helpers;
using System;
using System.CodeDom;
using System.Runtime.InteropServices;

namespace DortaLor
{
    public sealed partial class AnimationBlueprintBooleanVariable : AnimationBlueprintVariable
    {
        /// <summary>
        /// The base constructor finishes before this body runs, so the read below sees whatever the
        /// base stored in m_Variant.
        /// </summary>
        public unsafe AnimationBlueprintBooleanVariable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// This convenience overload turns auto-apply on, so every Value assignment is pushed
        /// through ApplyChanges.
        /// </summary>
        public unsafe AnimationBlueprintBooleanVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Reloads m_Value from the variant, throwing away any local edit that was not applied.
        /// </summary>
        public sealed override void RevertChanges()
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Performs the same re-read as RevertChanges, so after either call m_Value matches what
        /// the variant currently holds.
        /// </summary>
        public sealed override void RefreshValue()
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Resets to false first so that a null variant yields false. Otherwise it dereferences the
        /// bool pointer that GenomeVariantHelper.GetBool returns for the variant.
        /// </summary>
        private unsafe void InitializeValueFromVariant()
        {
            this.m_Value = false;
            if (this.m_Variant != null)
            {
                bool* valuePointer = GenomeVariantHelper.GetBool(this.m_Variant);
                this.m_Value = *(valuePointer);
            }
        }

        /// <summary>
        /// Uses bool.ToString, which gives "True" or "False".
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return this.m_Value.ToString();
            }
        }

        /// <summary>
        /// With auto-apply off, an assignment only changes m_Value until ApplyChanges is called or
        /// RevertChanges discards it. The U1 attributes marshal the bool as a single byte.
        /// </summary>
        public bool Value
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_Value = value;
                if (this.m_AutoApply)
                {
                    this.ApplyChanges();
                }
            }
        }


        private bool m_Value;
    }

    

    public sealed partial class AnimationBlueprintIntegerVariable : AnimationBlueprintVariable
    {
        public unsafe AnimationBlueprintIntegerVariable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
            this.InitializeValueFromVariant();
        }

        public unsafe AnimationBlueprintIntegerVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RevertChanges()
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RefreshValue()
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Follows the same pattern as the boolean reader: 0 when m_Variant is null, otherwise the
        /// int read through the pointer from GetInt.
        /// </summary>
        private unsafe void InitializeValueFromVariant()
        {
            this.m_Value = 0;
            if (this.m_Variant != null)
            {
                int* valuePointer = GenomeVariantHelper.GetInt(this.m_Variant);
                this.m_Value = *(valuePointer);
            }
        }

        /// <summary>
        /// Calls int.ToString with no format, so 42 gives "42".
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return this.m_Value.ToString();
            }
        }

        /// <summary>
        /// An assignment is applied immediately only when m_AutoApply is set.
        /// </summary>
        public int Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
                if (this.m_AutoApply)
                {
                    this.ApplyChanges();
                }
            }
        }


        private int m_Value;
    }

    public sealed partial class AnimationBlueprintFloatVariable : AnimationBlueprintVariable
    {
        public unsafe AnimationBlueprintFloatVariable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
            this.InitializeValueFromVariant();
        }

        public unsafe AnimationBlueprintFloatVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RevertChanges()
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RefreshValue()
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Gives 0f when there is no variant, otherwise the float at the pointer returned by
        /// GetFloat.
        /// </summary>
        private unsafe void InitializeValueFromVariant()
        {
            this.m_Value = 0f;
            if (this.m_Variant != null)
            {
                float* valuePointer = GenomeVariantHelper.GetFloat(this.m_Variant);
                this.m_Value = *(valuePointer);
            }
        }

        /// <summary>
        /// Shows one decimal for magnitudes of 1000 or more and two below that, using
        /// GlobalizationHelper.NumberFormatInfo rather than the current culture. For example,
        /// 1234.56f gives "1234.6" and -2.5f gives "-2.50". Because the test goes through Math.Abs,
        /// -1000f also takes the one-decimal branch and gives "-1000.0".
        /// </summary>
        public sealed override string Text
        {
            get
            {
                string format;
                if (Math.Abs(this.m_Value) >= 1000f)
                {
                    format = "0.0";
                }
                else
                {
                    format = "0.00";
                }
                return this.m_Value.ToString(format, GlobalizationHelper.NumberFormatInfo);
            }
        }

        public float Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
                if (this.m_AutoApply)
                {
                    this.ApplyChanges();
                }
            }
        }
        private float m_Value;
    }

    /// <summary>
    /// Supplies only GetStringFromVariant to AnimationBlueprintStringVariableBase; the constructors
    /// pass their arguments through, with the short overload turning auto-apply on.
    /// </summary>
    public sealed class AnimationBlueprintStringVariable : AnimationBlueprintStringVariableBase
    {
        public unsafe AnimationBlueprintStringVariable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
        }

        public unsafe AnimationBlueprintStringVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
        }

        /// <summary>
        /// Gets the variant's string with GetString, takes its C string pointer with GetCString,
        /// and wraps that pointer in a new managed string.
        /// </summary>
        protected sealed override unsafe string GetStringFromVariant(gn.GenomeVariant* var)
        {
            return new string(GenomeVariantHelper.GetCString(GenomeVariantHelper.GetString(var)));
        }
    }

    /// <summary>
    /// Gives three-float variables one common type, so callers can read and write X, Y and Z
    /// without knowing whether the value is a Vector3 or a Rotator3.
    /// </summary>
    public abstract class AnimationBlueprintTripletVariable : AnimationBlueprintVariable
    {
        public unsafe AnimationBlueprintTripletVariable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
        }

        public unsafe AnimationBlueprintTripletVariable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
        }

        public abstract float X { get; set; }

        public abstract float Y { get; set; }

        public abstract float Z { get; set; }
    }

    public sealed partial class AnimationBlueprintVector3Variable : AnimationBlueprintTripletVariable
    {
        public unsafe AnimationBlueprintVector3Variable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
            this.InitializeValueFromVariant();
        }

        public unsafe AnimationBlueprintVector3Variable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RevertChanges()
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RefreshValue()
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Joins the three components with single spaces using each float's default ToString, so
        /// (1, 2.5, 0) gives "1 2.5 0" where '.' is the decimal separator. Unlike the float
        /// variable, no fixed decimal format is applied.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return (this.m_Value.X.ToString() + " " + this.m_Value.Y.ToString() + " " + this.m_Value.Z.ToString());
            }
        }

        /// <summary>
        /// Whole-value assignment is the only path here that honours m_AutoApply.
        /// </summary>
        public Vector3 Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
                if (this.m_AutoApply)
                {
                    this.ApplyChanges();
                }
            }
        }

        /// <summary>
        /// The component setters write only into m_Value and never call ApplyChanges, even with
        /// auto-apply on. Edits made this way stay local until they are applied or reverted.
        /// </summary>
        public override float X
        {
            get
            {
                return this.m_Value.X;
            }
            set
            {
                this.m_Value.X = value;
            }
        }

        public override float Y
        {
            get
            {
                return this.m_Value.Y;
            }
            set
            {
                this.m_Value.Y = value;
            }
        }

        public override float Z
        {
            get
            {
                return this.m_Value.Z;
            }
            set
            {
                this.m_Value.Z = value;
            }
        }
        /// <summary>
        /// Field initializers run before the constructors, so m_Value is already zero when the
        /// variant is read.
        /// </summary>
        private Vector3 m_Value = Vector3.Zero;
    }

    public sealed partial class AnimationBlueprintRotator3Variable : AnimationBlueprintTripletVariable
    {
        public unsafe AnimationBlueprintRotator3Variable(gn.GenomeVariant* var, string name, Guid uuid, [MarshalAs(UnmanagedType.U1)] bool autoApply) : base(var, name, uuid, autoApply)
        {
            this.InitializeValueFromVariant();
        }

        public unsafe AnimationBlueprintRotator3Variable(gn.GenomeVariant* var, string name, Guid uuid) : base(var, name, uuid, true)
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RevertChanges()
        {
            this.InitializeValueFromVariant();
        }

        public sealed override void RefreshValue()
        {
            this.InitializeValueFromVariant();
        }

        /// <summary>
        /// Uses the same space-separated layout as the vector variable.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return (this.m_Value.X.ToString() + " " + this.m_Value.Y.ToString() + " " + this.m_Value.Z.ToString());
            }
        }

        public Rotator3 Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
                if (this.m_AutoApply)
                {
                    this.ApplyChanges();
                }
            }
        }

        /// <summary>
        /// As with the vector variable, the component setters bypass auto-apply.
        /// </summary>
        public override float X
        {
            get
            {
                return this.m_Value.X;
            }
            set
            {
                this.m_Value.X = value;
            }
        }

        public override float Y
        {
            get
            {
                return this.m_Value.Y;
            }
            set
            {
                this.m_Value.Y = value;
            }
        }

        public override float Z
        {
            get
            {
                return this.m_Value.Z;
            }
            set
            {
                this.m_Value.Z = value;
            }
        }
        private Rotator3 m_Value = Rotator3.Zero;
    }
}
