/*
 * Edits a speaker group collection through a Windows Forms dialog, seeded with the speaker group
 * shared by the game object templates being edited. ResolveEditor gathers the templates: the
 * single instance, or every selected object of the parent property grid when the instance is null.
 * EditValue looks up each template's group by matching its GUID against the speakers of the
 * available groups. It then hands the common group to the form alongside the current collection,
 * or an empty string when the templates differ or any template lacks a group.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;
using EditorFramework;
using EditorFramework.XceedTypeEditors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using AlreRio;
using DortaLor;

namespace EoCPlugin
{
    public partial class MSpeakerGroupEditor : CommonDialogEditor<MSpeakerGroupCollection>
    {
        /// <summary>
        /// Templates appended by ResolveEditor and read by EditValue to find their common speaker
        /// group.
        /// </summary>
        List<MGameObjectTemplate> m_EditingTemplates = new List<MGameObjectTemplate>();

        public override FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            var element = base.ResolveEditor(propertyItem);

            if (propertyItem.Instance != null)
            {
                // Each instance is cast to MGameObjectTemplate, so an object of another type
                // throws InvalidCastException.
                m_EditingTemplates.Add((MGameObjectTemplate)propertyItem.Instance);
            }
            else
            {
                var grid = propertyItem.ParentElement as Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid;
                if (grid != null)
                {
                    foreach (var editinginstance in grid.SelectedObjects)
                    {
                        m_EditingTemplates.Add((MGameObjectTemplate)editinginstance);
                    }
                }
            }

            return element;
        }

        protected override bool EditValue(MSpeakerGroupCollection currentValue, out MSpeakerGroupCollection newValue)
        {
            string speakerGroup = String.Empty;
            string objectSpeakerGroup = null;

            // speakerGroup stays empty when there are no templates. Otherwise null marks "not yet
            // set", the first template's group fills it, and a missing or different group resets
            // it to empty and stops; for example A, A gives A, and A, B gives "".
            if(m_EditingTemplates.Count > 0)
            {
                speakerGroup = null;
                foreach(var templ in m_EditingTemplates)
                {
                    if(speakerGroup == null)
                    {
                        if (!TryGetSpeakerGroupFromTemplate(templ, ref objectSpeakerGroup))
                        {
                            speakerGroup = String.Empty;
                            break;
                        }
                        speakerGroup = objectSpeakerGroup;
                    }
                    else if (!TryGetSpeakerGroupFromTemplate(templ, ref objectSpeakerGroup) || objectSpeakerGroup != speakerGroup)
                    {
                        speakerGroup = String.Empty;
                        break;
                    }
                }
            }

            // The ?? covers a group whose DisplayName is null.
            MSpeakerGroupCollection objectCollection = new MSpeakerGroupCollection(speakerGroup ?? String.Empty);

            MSpeakerGroupCollection collection;
            // A null current value is replaced by an empty collection so the form always gets one
            // to show.
            if(currentValue == null)
            {
               collection = new MSpeakerGroupCollection();
            }
            else
            {
                collection = currentValue;
            }

            MSpeakerGroupEditorForm frm = new MSpeakerGroupEditorForm();
            frm.Setup(collection, objectCollection);
            // Only OK returns the form's collection and true; any other result sets newValue to
            // null and returns false.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                newValue = frm.SpeakerGroupCollection;

                return true;
            }

            newValue = null;

            return false;
        }

        /// <summary>The group of the speaker that is this template (by its GUID); false when it is in none.</summary>
        private static bool TryGetSpeakerGroupFromTemplate(MGameObjectTemplate template, ref string group)
        {
            string id = template.GUID.ToString();
            // A null list from the manager is treated as empty; the first group holding a speaker
            // whose UUID equals the GUID string, ignoring case, wins.
            foreach (MSpeakerGroup speakerGroup in MSpeakerGroupManager.Instance.GetAvailableSpeakerGroups() ?? new List<MSpeakerGroup>())
            {
                if (speakerGroup.GetSpeakers().Exists(s => string.Equals(s.UUID, id, StringComparison.OrdinalIgnoreCase)))
                {
                    group = speakerGroup.DisplayName;
                    return true;
                }
            }
            return false;
        }
    }
}
