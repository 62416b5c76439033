/*
 * Property-grid support for character, item and group data. Type converters turn MStringList,
 * MScriptList and visual-set values into one-line summaries, and UI type editors open dialogs to
 * edit them. The string-list and script-list editors fill a list of candidate strings once, in
 * their constructors, through an abstract FillList. They pass that list and the current value to a
 * modal dialog, and take the dialog's result back only on OK. Display names come from looking a
 * GUID string up in ResourceManager.Instance, falling back to the raw text when no ScriptResource
 * is found. The visual-set editor instead opens a non-modal dialog on the selected MCharacter and
 * returns the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Shows an MStringList as a count followed by its items joined with semicolons, and passes
    /// plain strings through; any other value or target type goes to the base TypeConverter.
    /// </summary>
    public class GroupsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // ConvertFrom is not overridden here, so turning a string back into a value is left to
            // the base TypeConverter.
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }


        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
                return true;

            return base.CanConvertTo(context, destType);
        }



        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value.GetType() == typeof(MStringList))
            {
                // Each item is prefixed with "; ", so items a and b build "; a; b", and the
                // leading separator is cut afterwards.
                string strTotal = "";
                foreach (var str in (MStringList)value)
                    strTotal = strTotal + "; " + str;
                // Example: "; a; b" is cut to "a; b", giving "[2] a; b". An empty list leaves
                // strTotal empty and yields "[0] ". A single empty item gives "; ", whose length
                // is not above 2, so it stays and the result is "[1] ; ".
                if (strTotal.Length > 2)
                    strTotal = strTotal.Substring(2);

                return String.Format("[{0}] {1}", ((MStringList)value).Count, strTotal);
            }
            if (destinationType == typeof(string) && value.GetType() == typeof(string))
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }


    public class GroupsEditor : System.Drawing.Design.UITypeEditor
    {
        // necessary for "list editor" to appear 
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Read-only properties and a missing context or instance get no edit button (None).
            // The && checks run left to right, so Instance and PropertyDescriptor are read only
            // after context is known to be non-null.
            if ((context != null) &&
            (context.Instance != null) &&
            (!context.PropertyDescriptor.IsReadOnly))
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
    }


    /// <summary>
    /// Base for editors that pick strings from a fixed candidate list. m_List holds the candidates
    /// and m_Title the dialog caption. Derived classes fill the candidates and may map each string
    /// to a display name.
    /// </summary>
    public abstract class StringListEditor : UITypeEditor
    {
        protected string m_Title;
        protected MStringList m_List;

        protected abstract void FillList();
        /// <summary>
        /// m_List must be created before FillList runs, because FillList is a virtual call made
        /// from this constructor. Derived overrides therefore run before their own constructor
        /// bodies. A null or empty title falls back to "StringList Editor".
        /// </summary>
        public StringListEditor(string title)
        {
            m_Title = title;
            if (String.IsNullOrEmpty(m_Title))
                m_Title = "StringList Editor";
            m_List = new MStringList();

            FillList();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) &&
            (context.Instance != null) &&
            (!context.PropertyDescriptor.IsReadOnly))
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// The dialog is shown only when context, provider and instance are all present; otherwise
        /// the base editor handles the value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            if ((context != null) &&
            (provider != null) &&
            (context.Instance != null))
            { 
                // A value that is not an MStringList, null included, starts the dialog with an
                // empty list.
                MStringList curList = value as MStringList;
                if (curList == null)
                    curList = new MStringList();

                StringListEditorDialog showForm = new StringListEditorDialog();
                showForm.SetData(m_Title, m_List, curList, this);
                // On OK the dialog's list replaces curList. On cancel, the incoming list is
                // returned, or a new empty list when the value was not an MStringList.
                if (showForm.ShowDialog() == DialogResult.OK)
                    curList = showForm.GetData();

                return curList;
            }

            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// By default the display text is the string itself; the script editors below override this
        /// to show resource names.
        /// </summary>
        public virtual string GetDisplayText(string text)
        {
            return text;
        }

    }

    /// <summary>
    /// Fills its candidates through ScriptResources.AddGuids with the ".charScript" extension and
    /// shows each entry by its ScriptResource name when one is found.
    /// </summary>
    public class CharacterScriptStringListEditor : StringListEditor
    {
        public CharacterScriptStringListEditor()
            : base("CharacterScript Editor")
        { }

        protected override void FillList()
        {
            ScriptResources.AddGuids(m_List, ".charScript");
        }
        public override string GetDisplayText(string text)
        {
            ResourceManager manager = ResourceManager.Instance;
            // new Guid(text) throws FormatException when text is not a GUID string, so entries
            // must be GUIDs. A GUID with no ScriptResource falls back to the raw text.
            ScriptResource res = manager.GetResource(new Guid(text)) as ScriptResource;
            if (res != null)
                return res.Name;
            return base.GetDisplayText(text);
        }
    }

    /// <summary>
    /// Item counterpart of CharacterScriptStringListEditor, using the ".itemScript" extension with
    /// the same lookup and fallback.
    /// </summary>
    public class ItemScriptStringListEditor : StringListEditor
    {
        public ItemScriptStringListEditor()
            : base("ItemScript Editor")
        { }

        protected override void FillList()
        {
            ScriptResources.AddGuids(m_List, ".itemScript");
        }
        public override string GetDisplayText(string text)
        {
            ResourceManager manager = ResourceManager.Instance;
            ScriptResource res = manager.GetResource(new Guid(text)) as ScriptResource;
            if (res != null)
                return res.Name;
            return base.GetDisplayText(text);
        }
    }

    /// <summary>
    /// Summarises an MStringList as its count followed by display texts joined with commas; ids x
    /// and y give "[2] x, y". GetDisplayText is virtual, so a derived converter can replace the raw
    /// ids.
    /// </summary>
    public class StringListConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value.GetType() == typeof(MStringList))
            {
                List<string> names = new List<string>();
                foreach (var id in (MStringList)value)
                {
                    string curStr = GetDisplayText(id);
                    names.Add(curStr);
                }

                string strTotal = "[" + names.Count + "] " + String.Join(", ", names.ToArray());
                return strTotal;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        protected virtual string GetDisplayText(string str)
        {
            return str;
        }
    }

    /// <summary>
    /// Like StringListEditor but for MScriptList values, edited through ScriptListEditorDialog.
    /// When several objects are selected, the result is also pushed into each selected MItem or
    /// MCharacter.
    /// </summary>
    public abstract class ScriptListEditor : UITypeEditor
    {
        public abstract string GetDisplayText(string text);
        protected abstract void FillList();

        /// <summary>
        /// Initialised at declaration so it already exists when either constructor calls FillList.
        /// </summary>
        protected MStringList m_List = new MStringList();
        /// <summary>
        /// Both derived editors in this file use this constructor, so m_Extension stays null for
        /// them; their FillList overrides pass the extension directly.
        /// </summary>
        public ScriptListEditor()
        {
            FillList();
        }

        /// <summary>
        /// For editors that list the scripts of one file extension (e.g. ".gameScript"); the
        /// extension is set before FillList runs.
        /// </summary>
        protected ScriptListEditor(string extension)
        {
            m_Extension = extension;
            FillList();
        }

        protected string m_Extension;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) &&
            (context.Instance != null) &&
            (!context.PropertyDescriptor.IsReadOnly))
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            if ((context != null) &&
            (provider != null) &&
            (context.Instance != null))
            {
                // Null or a value that is not an MScriptList starts the dialog with an empty list.
                MScriptList curList = value as MScriptList;
                if (curList == null)
                    curList = new MScriptList();

                ScriptListEditorDialog showForm = new ScriptListEditorDialog();
                showForm.SetData(m_List, curList, this);
                // A cancelled dialog gives the grid back the value it was given and changes no
                // object.
                if (showForm.ShowDialog() == DialogResult.OK)
                    curList = showForm.GetData();
                else
                    return value;


                // When several objects are selected, the grid passes an array. Each MItem or
                // MCharacter in it is given its own copy of the result. Objects of any other type
                // are skipped.
                if (context.Instance.GetType().IsArray)
                {
                    object[] instances = context.Instance as object[];
                    foreach (object inst in instances)
                    {
                        // Each object gets a separate list, so adding or removing entries on one
                        // object's Scripts leaves another's unchanged. The entries themselves are
                        // the same references as in curList.
                        MScriptList ownList = new MScriptList();
                        ownList.AddRange(curList);
                        // These are exact type checks, so an instance of a subclass of MItem or
                        // MCharacter is not matched and keeps its old Scripts.
                        if (inst.GetType() == typeof(MItem))
                            (inst as MItem).Scripts = ownList;
                        else if (inst.GetType() == typeof(MCharacter))
                            (inst as MCharacter).Scripts = ownList;
                    }
                }

                // For a single object, curList is the only result and goes back to the grid as the
                // new value.
                return curList;
            }

            return base.EditValue(context, provider, value);
        }
    }

    /// <summary>
    /// Candidates come from ScriptResources.AddGuids with ".charScript"; GetDisplayText shows the
    /// ScriptResource name or else the raw text.
    /// </summary>
    public class CharacterScriptListEditor : ScriptListEditor
    {
        public CharacterScriptListEditor()
            : base()
        { }

        protected override void FillList()
        {
            ScriptResources.AddGuids(m_List, ".charScript");
        }
        public override string GetDisplayText(string text)
        {
            ResourceManager manager = ResourceManager.Instance;
            ScriptResource res = manager.GetResource(new Guid(text)) as ScriptResource;
            if (res != null)
                return res.Name;
            return text;
        }
    }

    /// <summary>
    /// Item counterpart of CharacterScriptListEditor, using the ".itemScript" extension.
    /// </summary>
    public class ItemScriptListEditor : ScriptListEditor
    {
        public ItemScriptListEditor()
            : base()
        { }

        protected override void FillList()
        {
            ScriptResources.AddGuids(m_List, ".itemScript");
        }
        public override string GetDisplayText(string text)
        {
            ResourceManager manager = ResourceManager.Instance;
            ScriptResource res = manager.GetResource(new Guid(text)) as ScriptResource;
            if (res != null)
                return res.Name;
            return text;
        }
    }

    /// <summary>
    /// Summarises an MScriptList as "[count] name, name", looking up each entry's ResourceID as a
    /// ScriptResource.
    /// </summary>
    public class ScriptListConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value.GetType() == typeof(MScriptList))
            {
                List<string> names = new List<string>();
                foreach (var script in (MScriptList)value)
                {
                    // Each ResourceID must parse as a GUID, since GetDisplayText passes it to new
                    // Guid, which throws FormatException otherwise.
                    string curStr = GetDisplayText(script.ResourceID);
                    names.Add(curStr);
                }

                string strTotal = "[" + names.Count + "] " + String.Join(", ", names.ToArray());
                return strTotal;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        protected virtual string GetDisplayText(string str)
        {
            ResourceManager manager = ResourceManager.Instance;
            ScriptResource res = manager.GetResource(new Guid(str)) as ScriptResource;
            if (res != null)
                return res.Name;
            return str;
        }
    }

    /// <summary>
    /// Shows an MCharacterVisualSetRandom as nine values joined by "-": four visual indices, then
    /// five colour indices. Each value is replaced by "*" while its Unassigned flag is set.
    /// </summary>
    public class MCharacterVisualSetRandomConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value.GetType() == typeof(MCharacterVisualSetRandom))
            {
                MCharacterVisualSetRandom visuals = (MCharacterVisualSetRandom)value;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Example: Visual1Index 3 assigned and every other slot unassigned gives
                // "3-*-*-*-*-*-*-*-*". A new instance, with all flags true, gives nine stars,
                // whatever indices are stored.
                if (!visuals.Visual1Unassigned)
                    sb.Append(visuals.Visual1Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Visual2Unassigned)
                    sb.Append(visuals.Visual2Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Visual3Unassigned)
                    sb.Append(visuals.Visual3Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Visual4Unassigned)
                    sb.Append(visuals.Visual4Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Color1Unassigned)
                    sb.Append(visuals.Color1Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Color2Unassigned)
                    sb.Append(visuals.Color2Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Color3Unassigned)
                    sb.Append(visuals.Color3Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Color4Unassigned)
                    sb.Append(visuals.Color4Index);
                else
                    sb.Append("*");

                sb.Append("-");

                if (!visuals.Color5Unassigned)
                    sb.Append(visuals.Color5Index);
                else
                    sb.Append("*");

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    // converter doesn't have access to the object in PropertyGrid
    public class MCharacterVisualSetConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Every value, null included, becomes the fixed text "VisualSet", because value is
            // never read on this path.
            if (destinationType == typeof(string))
            {
                return "VisualSet";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Opens CharacterVisualSetDialog for the selected MCharacter from the grid's edit button.
    /// </summary>
    public class MCharacterVisualSetEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) &&
            (context.Instance != null) &&
            (!context.PropertyDescriptor.IsReadOnly))
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // A null value opens no dialog.
            if (value != null)
            {
                // as MCharacter gives null when the selection is not a single MCharacter, for
                // example the array a multi-selection passes, and the dialog then receives null.
                CharacterVisualSetDialog showForm = new CharacterVisualSetDialog(context.Instance as MCharacter, true);
                // Show is non-modal, so EditValue returns at once with the same object it was
                // given. Whatever the dialog changes is not passed back through this return value.
                showForm.Show(AlnoTix.ToolFramework.Instance.MainForm);
            }

            return value;
        }
    }
}
