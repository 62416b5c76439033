using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class AnimationSetEditor
    {
        /// <summary>
        /// Takes the new type; the sub-sets of the old one no longer apply and are dropped.
        /// </summary>
        private void SwitchAnimationSetType(string type)
        {
            m_SetType = type;
            m_AnimationSet.Type = type;
            m_SubSets.Clear();
            RebuildAnimationSubSetTabs(-1);
            RebuildAnimationSubSetList();
        }

        /// <summary>
        /// One tab per sub-set, in sub-set order; the given index is selected when it exists.
        /// </summary>
        private void RebuildAnimationSubSetTabs(int selectedIndex)
        {
            List<AnimationSubSet> subSets = new List<AnimationSubSet>(m_SubSets.Values);
            subSets.Sort();
            m_SubSetTabs.TabPages.Clear();
            foreach (AnimationSubSet subSet in subSets)
            {
                TabPage page = new TabPage(subSet.m_Name);
                subSet.m_Form.Dock = DockStyle.Fill;
                page.Controls.Add(subSet.m_Form);
                m_SubSetTabs.TabPages.Add(page);
            }
            if (selectedIndex >= 0 && selectedIndex < m_SubSetTabs.TabPages.Count)
                m_SubSetTabs.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// The sub-sets that can still be added: the type's ones not in the set yet.
        /// </summary>
        private void RebuildAnimationSubSetList()
        {
            List<object> available = new List<object>();
            foreach (object item in m_SubSetType.Items)
            {
                AnimationSubSetDesc desc = item as AnimationSubSetDesc;
                if (desc != null && !m_SubSets.ContainsKey(desc.Name))
                    available.Add(desc);
            }
            m_SubSetType.SelectedItem = available.Count > 0 ? available[0] : null;
        }

        /// <summary>
        /// Opens the animations dialog on the visual, for its transitions and text keys.
        /// </summary>
        private void OnEditTextKeyClicked(object sender, EventArgs e)
        {
            if (m_VisualResource != null)
                AnimationsDialog.LoadVisual(m_VisualResource.GUID, AnimationsDialog.GetInstance(), this);
        }

        /// <summary>
        /// Writes the grids into the animation set: per sub-set, each named row with its
        /// animation resource.
        /// </summary>
        public bool Apply()
        {
            m_AnimationSet.Type = m_SetType;
            m_AnimationSet.Animations.Clear();
            foreach (AnimationSubSet subSet in m_SubSets.Values)
            {
                List<AnimationSetAnimationDesc> animations = new List<AnimationSetAnimationDesc>();
                foreach (DataGridViewRow row in subSet.m_Form.AnimationList.Rows)
                {
                    string simpleName = row.Cells[0].Value as string;
                    if (string.IsNullOrEmpty(simpleName))
                        continue;
                    Resource resource = row.Cells[1].Value as Resource;
                    string resourceId = resource != null ? resource.GUID.ToString() : (row.Cells[1].Value as string ?? string.Empty);
                    animations.Add(new AnimationSetAnimationDesc(new TAnimationSimpleName(simpleName), new TAnimationName(simpleName), resourceId, subSet.m_Type));
                }
                m_AnimationSet.Animations[subSet.m_Type] = animations;
            }
            SetDirty(false);
            return true;
        }
    }
}
