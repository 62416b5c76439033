using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Shows a node's tagged texts in the property grid: the first text, or how many texts there are.
    /// </summary>
    public class MTaggedTextConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            MTaggedTextCollection collection = value as MTaggedTextCollection;
            if (destinationType == typeof(string) && collection != null)
            {
                if (collection.Count == 0)
                    return "(no texts)";
                string first = GlobalFunctions.RtfToTaggedText(GlobalFunctions.TaggedTextToRtf(collection.GetFirstText(), false), false);
                return collection.Count == 1 ? first : first + " (+" + (collection.Count - 1) + " more)";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Edits a node's tagged texts in the tagged text window; each edit the window reports goes to
    /// the node through its TaggedTexts property, an undoable change.
    /// </summary>
    public class MTaggedTextEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            MTaggedTextCollection collection = value as MTaggedTextCollection;
            if (collection == null)
                return value;
            MBaseTaggedNodeProperties properties = collection.GetParent();
            bool readOnly = properties.ParentDialog != null && properties.ParentDialog.ReadOnly;
            using (MTagTextEdit editor = new MTagTextEdit(readOnly))
            {
                editor.TargetNode = properties.ParentDialogNode;
                foreach (MTaggedText text in properties.TaggedTexts)
                    editor.AddText(new MTaggedText(text));
                if (!readOnly)
                    editor.ContentsUpdated += (sender, e) => Apply(properties, editor.TaggedTexts);
                editor.ShowDialog();
            }
            return collection;
        }

        /// <summary>
        /// The texts go to the node when they differ from its own: an edit of a line that is no
        /// stub is reported twice.
        /// </summary>
        private static void Apply(MBaseTaggedNodeProperties properties, List<MTaggedText> texts)
        {
            if (!TaggedTextSerializer.Write(texts).SequenceEqual(TaggedTextSerializer.Write(properties.TaggedTexts)))
                properties.TaggedTexts = texts;
        }
    }
}
