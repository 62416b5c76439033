/*
 * Exposes two kinds of dialog node to a property grid, with their text stored in native node
 * structs reached through NativeNode. The simple-text class reads Text from the native struct and,
 * on set, raises a change event with the old and new values before writing the new value. With no
 * native node attached, the getter returns an empty string and the setter does nothing. The
 * greeting subclass stores RevisitText the same way and adds a structure check for revisit text
 * that has no initial text. It calls UpdateRevisitVisual whenever Text, RevisitText, the native
 * node or the owning grid changes, so the RevisitText row is hidden only while both texts are
 * blank.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
    /// <summary>
    /// Properties of simple text nodes
    /// </summary>
    [Serializable] public partial class MSimpleTextNodeProperties
        : MDefaultDialogNodeProperties
    {
        /// <summary>
        /// Copy constructor used by Clone; all copying is left to the base constructor.
        /// </summary>
        protected MSimpleTextNodeProperties(MSimpleTextNodeProperties src)
            : base(src)
        {
        }

        /// <summary>
        /// Serialization constructor; forwards the stored state to the base class.
        /// </summary>
        protected MSimpleTextNodeProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public MSimpleTextNodeProperties(MDialog parent, bool loadedFromSerializedState)
            : base(parent, loadedFromSerializedState)
        {
        }

        /// <summary>
        /// This attribute lets the try/finally below see corrupted-state exceptions, such as access
        /// violations from native memory, so base disposal still runs.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The native string is released first, and the finally block runs base.Dispose
                    // even if that release throws; in the finalizer path only the base runs.
                    DisposeNativeString();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
        }

        public override object Clone()
        {
            return new MSimpleTextNodeProperties(this);
        }

        public override bool Equals(object obj)
        {
            // Equality needs three things: the base comparison passes, obj is this type or a
            // subclass, and Text matches under String.Equals, which is ordinal and case-sensitive.
            if (!base.Equals(obj))
                return false;

            if (obj == null)
                return false;

            var typedSrc = obj as MSimpleTextNodeProperties;
            if (typedSrc == null)
                return false;

            // Text is read through the native node, so two instances with no node attached both
            // give "" and compare equal here.
            return (this.Text.Equals(typedSrc.Text));
        }


        [SortedCategoryAttribute("Node Properties", 10)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Text displayed when visiting this node.")]
        public virtual string Text
        {
            get
            {
                unsafe
                {
                    // The native node is viewed as a SimpleTextNode, and the string is built from
                    // the raw pointer of its text member's small storage.
                    var node = (LSDialogs.SimpleTextNode*)NativeNode;
                    if (node == null)
                        return "";
                    else
                        return new String(node->m_Text.u.m_Small.m_raw);
                }
            }
            set
            {
                unsafe
                {
                    var node = (LSDialogs.SimpleTextNode*)NativeNode;
                    if (node != null)
                    {
                        // The event is raised before Assign, so the Text getter still returns the
                        // previous value as the old value.
                        raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Text", Text, value));
                        node->m_Text.Assign(value);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Properties of greeting nodes
    /// </summary>
    [Serializable] public class MGreetingNodeProperties
        : MSimpleTextNodeProperties
    {
        public override string EvaluateStructure()
        {
            // The base result may be null or empty; the check below appends to it rather than
            // replacing it.
            string messages = base.EvaluateStructure();
            string textTrimmed = Text;
            textTrimmed = textTrimmed.Trim();

            // Trimming makes whitespace-only text count as empty, so "  " is treated like "".
            if (string.IsNullOrEmpty(textTrimmed))
            {
                string revisitTrimmed = RevisitText;
                revisitTrimmed = revisitTrimmed.Trim();
                if (!string.IsNullOrEmpty(revisitTrimmed))
                {
                    // A ";" separator is added only when there are earlier messages: base "A"
                    // gives "A;Greeting has…", while base null or "" gives the message alone.
                    if (messages != null)
                    {
                        if (messages.Length > 0)
                            messages += ";";
                    }
                    else
                        messages = "";
                    messages += "Greeting has revisit text, but no initial text. Set the initial text!";
                }
            }

            return (messages);
        }


        public MGreetingNodeProperties(MDialog parent, bool loadedFromSerializedState)
            : base(parent, loadedFromSerializedState)
        {
        }

        protected MGreetingNodeProperties(MGreetingNodeProperties src)
            : base(src)
        {
        }

        protected MGreetingNodeProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [SortedCategoryAttribute("Node Properties", 10)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Text displayed when re-visting the node.")]
        public string RevisitText
        {
            get
            {
                unsafe
                {
                    if (NativeNode != null)
                    {
                        var text = ((LSDialogs.GreetingNode*)NativeNode)->m_RevisitText;
                        return new String(text.u.m_Small.m_raw);
                    }
                    else
                        return "";
                }
            }
            set
            {
                unsafe
                {
                    if (NativeNode != null)
                    {
                        // Same order as Text: the event sees the old revisit text, then the native
                        // value is assigned.
                        raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("RevisitText", RevisitText, value));
                        ((LSDialogs.GreetingNode*)NativeNode)->m_RevisitText.Assign(value);
                        // The new revisit text may change whether the row should be visible.
                        UpdateRevisitVisual();
                    }
                }
            }
        }

        public override object Clone()
        {
            return new MGreetingNodeProperties(this);
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }


        public unsafe override string Text
        {
            set
            {
                // Only the setter is overridden; reads use the inherited getter. Visibility is
                // refreshed even when no native node is attached.
                base.Text = value;
                UpdateRevisitVisual();
            }
        }

        public unsafe override LSDialogs.DialogNode* NativeNode
        {
            set
            {
                base.NativeNode = value;
                // After a node is attached or swapped, row visibility must follow the texts of the
                // new node.
                UpdateRevisitVisual();
            }
        }

        public unsafe override System.Windows.Forms.Control ParentPropertyGrid
        {
            set
            {
                // A newly assigned grid has not yet applied the visibility rule, so it is applied
                // here.
                base.ParentPropertyGrid = value;
                UpdateRevisitVisual();
            }
        }

        protected void UpdateRevisitVisual()
        {
            string revisitTrimmed = RevisitText;
            revisitTrimmed = revisitTrimmed.Trim();
            bool revisitEmpty = string.IsNullOrEmpty(revisitTrimmed);

            string textTrimmed = Text;
            textTrimmed = textTrimmed.Trim();
            bool textEmpty = string.IsNullOrEmpty(textTrimmed);

            var grid = (VisualHint.SmartPropertyGrid.PropertyGrid)m_PropertyGrid;
            if (grid != null)
            {
                PropertyEnumerator createdProp = grid.FirstProperty;
                // An empty grid has FirstProperty equal to RightBound, so the search is skipped.
                if (createdProp != grid.RightBound)
                {
                    // The name is tested before moving, so the first property can match; the scan
                    // stops at RightBound if no RevisitText row exists.
                    while (createdProp.Property.Name != "RevisitText")
                    {
                        createdProp.MoveNext();
                        if (createdProp == grid.RightBound)
                            break;
                    }
                }

                // If no RevisitText row was found, the grid is left unchanged.
                if (createdProp != grid.RightBound)
                {
                    // The row is hidden only when both texts are blank after trimming, for example
                    // Text "  " and RevisitText "". With Text "Hi" it is shown.
                    if (textEmpty && revisitEmpty)
                        grid.ShowProperty(createdProp, false);
                    else
                        grid.ShowProperty(createdProp, true);
                }
            }
        }
    }
}
