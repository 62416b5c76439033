/*
 * Edits a speaker-list property value through a modal dialog opened from a property grid. The
 * editor keeps its own list of selectable names, m_List, which FillList or FillListWithSpeakers
 * fills before editing. Both EditValue overloads pass that list, the title and the current value
 * to SpeakerListEditorDialog. The result is the dialog's data when the user confirms with OK;
 * otherwise it is the incoming list, or a new empty list if the incoming value was not a speaker
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;

using AlnoTix;
using DortaLor;


namespace EoCPlugin
{
    public class SpeakerListEditor : UITypeEditor
    {
        /// <summary>
        /// Names offered as choices in the dialog; every EditValue call on this editor instance
        /// shares this one list.
        /// </summary>
        protected MSpeakerList m_List;
        protected String m_Title = "SpeakerList Editor";

        public SpeakerListEditor()
        {
            this.m_List = new MSpeakerList();
        }

        /// <summary>
        /// Modal only when there is a target object and the property is writable; otherwise the
        /// grid offers no edit button.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            else
            {
                return UITypeEditorEditStyle.None;
            }
        }

        /// <summary>
        /// Same dialog flow as the context overload but without the context and provider checks, so
        /// code can call it directly.
        /// </summary>
        public object EditValue(object value)
        {
            MSpeakerList speakers = value as MSpeakerList;
            if (speakers == null)
            {
                speakers = new MSpeakerList();
            }

            SpeakerListEditorDialog dlg = new SpeakerListEditorDialog();
            dlg.SetData(m_Title, m_List, speakers);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                speakers = dlg.GetData();
            }

            return speakers;
        }

        /// <summary>
        /// Without a context, provider or target object, this defers to the base editor, which
        /// returns value unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null && context.Instance != null)
            {
                MSpeakerList speakers = value as MSpeakerList;
                if (speakers == null)
                {
                    speakers = new MSpeakerList();
                }

                SpeakerListEditorDialog dlg = new SpeakerListEditorDialog();
                dlg.SetData(this.m_Title, this.m_List, speakers);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    speakers = dlg.GetData();
                }

                return speakers;
            }
            else
            {
                return base.EditValue(context, provider, value);
            }
        }

        public virtual String GetDisplayText(String text)
        {
            return text;
        }

        public void FillList(List<String> list)
        {
            // Clearing first makes this a replacement of the choices, unlike FillListWithSpeakers.
            this.m_List.Clear();
            this.m_List.AddRange(list);
        }

        /// <summary>
        /// Appends without clearing: group names come first, then speaker names, and calling it
        /// twice repeats every entry.
        /// </summary>
        public void FillListWithSpeakers()
        {
            List<SpeakerGroup> groups = MSpeakerManager.Instance.SpeakerGroups;
            UInt32 numGroups = (UInt32)groups.Count;
            for (UInt32 i = 0; i < numGroups; ++i)
            {
                this.m_List.Add(groups[(Int32)i].Name);
            }

            List<String> speakers = MSpeakerManager.Instance.Speakers;
            UInt32 numSpeakers = (UInt32)speakers.Count;
            for (UInt32 i = 0; i < numSpeakers; ++i)
            {
                this.m_List.Add(speakers[(Int32)i]);
            }
        }
    }
}
