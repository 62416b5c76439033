using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Drawing.Design;
using EditorFramework;

namespace AlreRio
{
    /// <summary>
    /// The collection of <see cref="MTaggedText"/> objects.
    /// </summary>
    [Description("The collection of tagged text.")]
    [TypeConverter(typeof(MTaggedTextConverter))]
    [DefaultMember("Item")]
    [Editor(typeof(MTaggedTextEditor), typeof(UITypeEditor))]
    public class MTaggedTextCollection : CollectionBase, ICustomTypeDescriptor, IDisposable
    {
        private AlreRio.MBaseTaggedNodeProperties m_Parent;


        public MTaggedTextCollection(AlreRio.MBaseTaggedNodeProperties parent)
        {
            m_Parent = parent;
        }


        public string GetFirstText()
        {
            // An empty string is returned both when there are no entries and when the first entry
            // has no lines. Only the first line of the first entry is read.
            if (List.Count > 0)
            {
                List<MTaggedTextLine> lines = ((MTaggedText)List[0]).TextLines;
                if (lines.Count > 0)
                    return lines[0].Text;
            }
            return "";
        }


        /// <summary>
        /// Called when the parent node properties have changed their texts. This usually happens when 
        /// changing a text entry in the parent's property grid.
        /// </summary>
        public void CreateTexts()
        {
            // The list is cleared first so that repeated calls do not accumulate duplicates. The
            // parent's instances are added by reference, so edits through either side affect the
            // same objects.
            List.Clear();
            foreach (MTaggedText tt in m_Parent.TaggedTexts)
            {
                List.Add(tt);
            }
        }

        /// <summary>
        /// Called when the parent node properties have changed their texts. This usually happens when 
        /// changing a text entry in the parent's property grid.
        /// </summary>
        public void UpdateTexts(List<MTaggedText> t)
        {
            // The same clear-then-refill rule applies here. The given list's instances are shared,
            // not copied.
            List.Clear();
            foreach (MTaggedText tt in t)
            {
                List.Add(tt);
            }
        }

        public AlreRio.MBaseTaggedNodeProperties GetParent()
        {
            return m_Parent;
        }

        /// <summary>
        /// Clears tag handles - including their underlying data.
        /// </summary>
        public void ClearHandles()
        {
            // Each entry is replaced by a new MTaggedText built from it. The new list goes to the
            // parent, and this collection itself is not changed here.
            List<MTaggedText> tags = new List<MTaggedText>();
            foreach (MTaggedText tag in this)
            {
                MTaggedText newTag = new MTaggedText(tag);
                tags.Add(newTag);
            }
            // The string must match the parent's property name exactly, because a rename would not
            // be caught at compile time.
            m_Parent.SetPropertyValue("TaggedTexts", tags);
        }


        /// <summary>
        /// Returns true if the input collection has the same count 
        /// and contains equal entries as this collection. Otherwise returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null overrides
            if (obj == null) return false;

            // Compare by TaggedTextEntries
            MTaggedTextCollection ttCol = (obj as MTaggedTextCollection);
            if (ttCol == null) return false;

            // The comparison is order-sensitive. The same entries in a different order are
            // unequal, and each pair is compared through MTaggedText.Equals.
            if (Count != ttCol.Count) return false;

            for (int i = 0; i < Count; i++)
            {
                if (!List[i].Equals(ttCol.List[i]))
                    return false;
            }
            return true;
        }

        #region TypeDescriptor Members
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual AttributeCollection GetAttributes()
        {
            // Passing true for noCustomTypeDesc makes TypeDescriptor skip this class's
            // ICustomTypeDescriptor implementation. Without it, these calls would re-enter the
            // same methods and recurse without end. The same applies to the other forwarding
            // methods.
            return TypeDescriptor.GetAttributes(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        /// <summary>
        /// Fills the properties for the TaggedTextCollection in the smartGrid. The properties are created
        /// on the fly using MTaggedTextPropertyDescriptors.
        /// </summary>
        public virtual PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }
        /// <summary>
        /// Fills the properties for the TaggedTextCollection in the smart grid. The properties are created
        /// on the fly using MTaggedTextPropertyDescriptors.
        /// </summary>
        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {

            // The attributes filter is ignored. Every entry always gets a descriptor, in list
            // order.
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
            int count = 0;
            foreach (MTaggedText tt in List)
            {
                // Create a new property descriptor
                MTaggedTextPropertyDescriptor pd;
                // Names are positional ("Tagged Text0", "Tagged Text1", ...), so they are unique
                // within one call but shift when an entry is removed or reordered. Do not treat a
                // name as a stable key for an entry.
                pd = new MTaggedTextPropertyDescriptor("Tagged Text" + count,
                                                       tt);
                pdc.Add(pd);
                count++;
            }
            return pdc;
        }
        /// <summary>
        /// Default implementation of interface TypeDescriptor
        /// </summary>
        public virtual object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every generated descriptor reports this collection as its owner, including the
            // per-entry ones.
            return this;
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// The dialog tag manager class keeps a list of the tags that are used by a dialog.
    /// </summary>
    internal class MDialogTagManager : IDisposable
    {
        private readonly List<string>               m_UsedTags;


        public MDialogTagManager()
        {
            m_UsedTags = new List<string>();
        }


        

        /// <summary>
        /// Marks a tag as used in the manager list
        /// </summary>
        /// <param name="tag">The tag that is marked as used.</param>
        public void MarkTagAsUsed(string tag)
        {
            // The list keeps first-use order without duplicates. The check is a linear scan with
            // default string equality, which is case-sensitive.
            if (m_UsedTags.IndexOf(tag) == -1)
            {
                m_UsedTags.Add(tag);
            }
        }

        public List<string> GetUsedTags()
        {
            // This returns the internal list itself, so changes made by the caller alter the
            // manager's state.
            return m_UsedTags;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The main dialog template class wraps the native dialog template and provides additional 
    /// methods that are necessary to create these templates by this editor.
    /// </summary>
    public partial class MDialogTemplate : IDialogTemplate, IDisposable
    {
        unsafe protected TelnoDor.Template* m_Template;


        protected readonly Dictionary<String, SortedDictionary<String, String>> m_NodeEditorData;

        /// <summary>
        /// Constructs the dialog template from a buffer.
        /// </summary>
        /// <param name="nativeTemplate">A template pointer to the native dialog template.</param>
        unsafe public MDialogTemplate(TelnoDor.Template* nativeTemplate)
        {
            // Only the pointer is stored, and the native template is not copied.
            m_Template = nativeTemplate;
            m_NodeEditorData = new Dictionary<string, SortedDictionary<string, string>>();
        }








        /// <summary>
        /// Adds node editor specific data to the node with the specified ID.
        /// </summary>
        /// <param name="nodeID">The ID of the node the data belongs to.</param>
        /// <param name="editorData">The editor data dictionary which looks like: "time" -> "iso8601_date_string"</param>
        public void AddNodeEditorData(string nodeID, SortedDictionary<String, String> editorData)
        {
            // A second call with the same nodeID throws ArgumentException, and a null nodeID
            // throws ArgumentNullException. The dictionary keeps the caller's editorData instance,
            // so later changes to it are visible here.
            m_NodeEditorData.Add(nodeID, editorData);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
