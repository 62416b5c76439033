using System.Collections.Generic;
using System.Windows.Forms;
using EditorFramework.XceedTypeEditors;

namespace DortaLor
{
    /// <summary>
    /// This is a type editor that allows us to edit Management State Tags.
    /// </summary>
    public class TagsEditor : CommonDialogEditor<MStringList>
    {
        /// <summary>
        /// Instead of dialogging to a text box, dialog to
        /// a tag editor form.
        /// </summary>
        /// <param name="currentValue">The input value from the property grid.</param>
        /// <param name="newValue">The output value from the editor.</param>
        /// <returns>Whether or not a value is 'ok'</returns>
        protected override bool EditValue(MStringList currentValue, 
                                            out MStringList newValue)
        {
            // On cancel, the caller receives null.
            newValue = null;

            TagsEditorForm editor = new TagsEditorForm();

            List<string> tags;
            List<Tag> currentTags = null;
            List<Tag> rootTags = null;

            //if we don't have a tag list, make a new one
            if (currentValue == null)
            {
                // A missing value is treated as an empty tag list, so the editor still opens.
                tags = new List<string>();
            }
            else
            {
                // tags refers to the same list as currentValue, not a copy.
                tags = currentValue;
            }

            if (tags == null)
            {
                return false;
            }

            //update editor data, so we 
            //can add them to the tag editor
            GetEditorData(tags, ref currentTags, ref rootTags);

            //add new tags to the editor
            editor.AddTags(currentTags);

            //add new root tags to the editor
            editor.AddRootTags(rootTags);

            //if we clicked OK, convert the list of string tags
            //into a new string list (thus detaching the old
            //reference, which would make comparison in the
            //UI broken).
            if (editor.ShowDialog() == DialogResult.OK)
            {
                //create a new MStringList
                MStringList list = new MStringList();

                //iterate over our editor tags, and add
                //the string version of them to the list
                foreach (Tag tag in editor.Tags)
                {
                    // Only each tag's name is kept, in the order editor.Tags yields them.
                    list.Add(tag.Name);
                }

                //cache out the new value
                newValue = list;

                //dial back 'OK'
                return true;
            }
            //if we didn't click okay, don't do anything
            //and dial back that we'd like to cancel
            return false;
        }

        /// <summary>
        /// The object's tags; the editor is not told of a root template, so there are no root tags.
        /// </summary>
        private static void GetEditorData(List<string> tags, ref List<Tag> currentTags, ref List<Tag> rootTags)
        {
            currentTags = new List<Tag>();
            foreach (string tag in tags)
                currentTags.Add(new Tag(tag, false));
            rootTags = new List<Tag>();
        }
    }
}
