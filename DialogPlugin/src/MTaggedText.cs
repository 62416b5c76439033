/*
 * Holds a tree of rule nodes and a list of text lines, and shows them in property-grid editing
 * through a custom type descriptor and converter. The copy constructor clones the rule and copies
 * each line. Equality compares the rule, the set of tag names collected from the leaf nodes, and
 * the line sequences. Each tree walk handles a leaf directly and otherwise visits every child in
 * Kids in order. EvaluateStructure checks speaker indexes against the source dialog's speaker
 * list, and OnSpeakerSetUpdated rewrites those indexes in place when the speaker set changes.
 */
namespace AlreRio {
    using System;
    using System.ComponentModel;
    using BelraLor;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Makes MTaggedText and MTaggedTextLine convert to an empty string, so an expandable grid row
    /// shows no summary text; the check is an exact type match, so subclasses go to the base
    /// converter.
    /// </summary>
    public class MDescriptConverter : System.ComponentModel.ExpandableObjectConverter
    {
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destType)
        {
            if (value != null)
            {
                if (destType == typeof(string) && value.GetType() == typeof(MTaggedTextLine))
                    return "";
                if (destType == typeof(string) && value.GetType() == typeof(MTaggedText))
                    return "";
            }
            return base.ConvertTo(context, culture, value, destType);
        }

        /// <summary>
        /// Reports that strings can be converted from, while the conversion itself stays with the
        /// base converter.
        /// </summary>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
    }

    [TypeConverter(typeof(MDescriptConverter))]
    public class MTaggedText : IDisposable, ICustomTypeDescriptor
    {
        /// <summary>
        /// Null after the parameterless constructor; Equals and GetProperties both allow for that.
        /// </summary>
        private List<MTaggedTextLine> m_Texts;
        /// <summary>
        /// Root of the rule tree; when null, ReferencedTags is empty and EvaluateStructure returns
        /// an empty string.
        /// </summary>
        private MRuleNode m_Rule;

        /// <summary>
        /// Expects other's line list to be non-null, because the loop below reads it without a
        /// check.
        /// </summary>
        public MTaggedText(MTaggedText other)
        {
            MRuleNode copy = other.m_Rule;

            if (copy != null)
            {
                m_Rule = copy.Clone();
            }
            else
            {
                m_Rule = null;
            }

            // A new list of copied lines, so adding or removing lines on the copy leaves the
            // source untouched.
            m_Texts = new List<MTaggedTextLine>();
            foreach (MTaggedTextLine text in other.m_Texts)
            {
                MTaggedTextLine edit = new MTaggedTextLine(text);
                m_Texts.Add(edit);
            }
        }

        /// <summary>
        /// Both fields start null and are filled later through the TextLines and Rule setters.
        /// </summary>
        public MTaggedText()
        {
            m_Texts = null;
            m_Rule = null;
        }

        private void DisposeManaged()
        {
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            MTaggedText other = obj as MTaggedText;
            if (other == null)
            {
                return false;
            }
            MRuleNode otherRule = other.m_Rule;
            // ReferencedTags builds a fresh set on every get, so each comparison walks both rule
            // trees; SetEquals ignores order and duplicates.
            if (object.Equals(m_Rule, otherRule) && ReferencedTags.SetEquals(other.ReferencedTags))
            {
                List<MTaggedTextLine> otherTexts = other.m_Texts;
                // Two null line lists count as equal, but one null and one non-null list do not.
                if (m_Texts == null || otherTexts == null)
                    return m_Texts == otherTexts;
                // Lines are compared pairwise in order using MTaggedTextLine's own Equals.
                return m_Texts.SequenceEqual(otherTexts);
            }
            return false;
        }

        [Description("The actual text lines.")]
        public List<MTaggedTextLine> TextLines
        {
            get
            {
                return m_Texts;
            }
            set
            {
                m_Texts = value;
            }
        }
        /// <summary>
        /// Kept out of the property grid; only the lines and the tag set are described there.
        /// </summary>
        [Browsable(false)]
        public MRuleNode Rule
        {
            get
            {
                return m_Rule;
            }
            set
            {
                m_Rule = value;
            }
        }
        /// <summary>
        /// Each get returns a new set, so changing it has no effect on the rule tree.
        /// </summary>
        [Description("The tags that were referenced.")]
        public HashSet<string> ReferencedTags
        {
            get
            {
                MRuleNode rule;
                HashSet<string> tags = new HashSet<string>();
                rule = m_Rule;
                if (rule != null)
                {
                    GetReferencedTags(rule, tags);
                }
                return tags;
            }
        }

        /// <summary>
        /// Returns the first error found in a depth-first walk, or an empty string if every speaker
        /// is valid. For example, with three speakers only indexes 0 to 2 pass, so a leaf or tag
        /// speaker of -1 or 3 yields the error.
        /// </summary>
        string EvaluateStructure(MRuleNode rule, MDialogConversionContext context)
        {
            var retVal = "";
            if (rule.IsLeaf)
            {
                var tagCount = context.SrcDialog.SpeakerList.Count;
                if (((MRuleLeaf)rule).Speaker >= 0 && ((MRuleLeaf)rule).Speaker < tagCount)
                {
                    foreach (MTag tag in ((MRuleLeaf)rule).Tags)
                    {
                        if (tag.Speaker < 0 || tag.Speaker >= tagCount)
                        {
                            retVal = "Invalid speaker for tagged text rule";
                            break;
                        }
                    }
                }
                else
                {
                    retVal = "Invalid speaker for tagged text rule";
                }
            }
            else if (rule.Kids != null)
            {
                foreach (MRuleNode node in rule.Kids)
                {
                    retVal = EvaluateStructure(node, context);
                    // Stops at the first child that reports an error, so later children are not
                    // checked.
                    if (retVal.Length > 0)
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Run through the rule and its tags, checking that every speaker they reference exists in the source dialog.
        /// If one doesn't, this will return an error string.
        /// </summary>
        public string EvaluateStructure(MDialogConversionContext context)
        {
            if (m_Rule == null)
                return "";
            return EvaluateStructure(m_Rule, context);
        }

        /// <summary>
        /// Rewrites every leaf speaker and tag speaker in place. The remap call receives the new
        /// list before the old one, the reverse of this method's own parameter order.
        /// </summary>
        public void OnSpeakerSetUpdated(MRuleNode rule, List<MSpeakerList> oldSpeakers, List<MSpeakerList> newSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy)
        {
            if (rule.IsLeaf)
            {
                ((MRuleLeaf)rule).Speaker = MSpeakerList.RemapSpeakerIndex(((MRuleLeaf)rule).Speaker, newSpeakers, oldSpeakers, replaceBy);
                foreach (MTag tag in ((MRuleLeaf)rule).Tags)
                {
                    tag.Speaker = MSpeakerList.RemapSpeakerIndex(tag.Speaker, newSpeakers, oldSpeakers, replaceBy);
                }
            }
            else if (rule.Kids != null)
            {
                foreach (MRuleNode node in rule.Kids)
                {
                    OnSpeakerSetUpdated(node, oldSpeakers, newSpeakers, replaceBy);
                }
            }
        }

        /// <summary>
        /// The ICustomTypeDescriptor members pass noCustomTypeDesc as true, so TypeDescriptor uses
        /// default reflection and does not call back into this object.
        /// </summary>
        public virtual AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public virtual string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }


        public virtual string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }


        public virtual TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public virtual EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public virtual PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public virtual object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public virtual EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }


        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }


        public virtual PropertyDescriptorCollection  GetProperties()
        {
            return GetProperties((Attribute[])null);
        }

        /// <summary>
        /// Ignores the attribute filter and lists only the text lines, one descriptor each, named
        /// by position. For example, two lines give "Text Line0" and "Text Line1".
        /// </summary>
        public virtual PropertyDescriptorCollection  GetProperties(Attribute[] attributes)
        {
            int i;
            List<MTaggedTextLine> textLines;
            PropertyDescriptorCollection descriptors = new PropertyDescriptorCollection(null);

            textLines = m_Texts;
            if (textLines != null)
            {
                i = 0;
                foreach (MTaggedTextLine text in textLines)
                {
                    MTaggedTextLinePropertyDescriptor desc = new MTaggedTextLinePropertyDescriptor("Text Line" + i, text);
                    descriptors.Add(desc);
                    i = i + 1;
                }
            }
            return descriptors;
        }

        /// <summary>
        /// Every descriptor's owner is this object, including the per-line ones.
        /// </summary>
        public virtual object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Adds the tag names of every leaf under rule into retVal; repeated names are stored once.
        /// </summary>
        private void GetReferencedTags(MRuleNode rule, HashSet<string> retVal)
        {
            if (rule.IsLeaf)
            {
                foreach (MTag tag in ((MRuleLeaf)rule).Tags)
                {
                    retVal.Add(tag.Tag);
                }
            }
            else if (rule.Kids != null)
            {
                foreach (MRuleNode node in rule.Kids)
                {
                    GetReferencedTags(node, retVal);
                }
            }
        }

        /// <summary>
        /// When disposing is false only the check runs; DisposeManaged has an empty body.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
