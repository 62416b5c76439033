using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class EditVisualResourceDialog
    {
        /// <summary>
        /// The animation of the list stored under the (simple) name, or null.
        /// </summary>
        private static Animation CFind(List<Animation> animations, string name)
        {
            return Animation.GetAnimation(animations, name);
        }

        /// <summary>
        /// Writes the dialog's edits into the visual resource: the animation type and the
        /// animations assigned in every tab (with their looping, preload and layer cells) when the
        /// animations changed, the LOD distances when materials changed. Nothing is written when
        /// the resource's file cannot be opened for writing or a LOD distance is invalid.
        /// </summary>
        private bool CommitChanges()
        {
            if (m_VisualResource == null)
                return false;
            if (!m_DirtyAnimations && !m_DirtyMaterialsAndAttachements)
                return true;
            if (!string.IsNullOrEmpty(m_VisualResource.FileName) && !CanEditFile(m_VisualResource.FileName))
                return false;
            if (!ValidateChildren())
                return false;

            dgwAnimations.EndEdit();
            dgwAnimationsCustom.EndEdit();

            if (m_DirtyAnimations)
            {
                AnimationBank bank = m_VisualResource.AnimBank;
                bank.Type = m_TypeNone ? "<none>" : lstType.Text;

                List<Animation> animations = new List<Animation>();
                if (!m_TypeNone)
                {
                    foreach (AnimationFormInfo formInfo in m_AnimationForms)
                        CollectAnimations(formInfo, animations);
                }
                bank.Animations = animations;
            }

            if (m_DirtyMaterialsAndAttachements && m_LODEditors.Count > 0)
            {
                List<float> distances = new List<float>();
                foreach (LODEditor editor in m_LODEditors)
                    distances.Add(editor.GetLODDistance());
                m_VisualResource.LODDistances = distances;
            }

            m_VisualResource.Dirty = true;
            m_DirtyAnimations = false;
            m_DirtyMaterialsAndAttachements = false;
            return true;
        }

        /// <summary>
        /// Adds an animation for every row of the tab that has an animation resource assigned, or
        /// a stored one that did not resolve on load, which keeps its stored GUID; the row's entry in the tab's action set is at the tab's start index plus the row.
        /// </summary>
        private void CollectAnimations(AnimationFormInfo formInfo, List<Animation> animations)
        {
            List<MCustomActionTemplate> actionSet;
            if (!m_ActionSets.TryGetValue(formInfo.m_Type, out actionSet))
                return;

            DataGridView grid = formInfo.m_Form;
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow)
                    continue;
                int index = (int)formInfo.m_StartIndex + row.Index;
                if (index >= actionSet.Count)
                    continue;
                MCustomActionTemplate template = actionSet[index];
                if (template == null)
                    continue;
                Animation stored = template.Animation == null ? CFind(m_VisualResource.AnimBank.Animations, template.Name) : null;
                if (template.Animation == null && stored == null)
                    continue;

                bool looping = Convert.ToBoolean(row.Cells[0].Value ?? false);
                bool preload = Convert.ToBoolean(row.Cells[1].Value ?? false);
                byte layerId = 0;
                object layerCell = row.Cells[3].Value;
                if (layerCell != null)
                    byte.TryParse(layerCell.ToString(), out layerId);

                // The length is read from the animation file when the bank is loaded again.
                Animation animation = new Animation(looping, preload, template.Name, stored != null ? stored.ComplexName : template.Animation.GUID.ToString(), 0.0, layerId, new List<AnimationTextKey>());
                animation.TabId = grid.Parent != null ? grid.Parent.Text : grid.Name;
                animations.Add(animation);
            }
        }
    }
}
