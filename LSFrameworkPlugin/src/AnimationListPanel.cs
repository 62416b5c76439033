/*
 * Lists the animation names as checkable items and forwards user actions to the animations dialog.
 * Ticking or unticking an item includes or excludes that animation in the transition grid, and a
 * double click plays the first selected animation. The dialog reference can be replaced with
 * SetParent, and while none is set both actions do nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// The animations of the visual in the animations dialog; ticking one puts it in the
    /// transition grid, double-clicking plays it.
    /// </summary>
    public class AnimationListPanel : AlnoTix.DockContent
    {
        private AnimationsDialog m_AnimationsDialog;
        private readonly ListView m_List;
        /// <summary>
        /// True while SetAnimationsList fills the list, so setting Checked there is not reported to
        /// the dialog as if the user had ticked the item.
        /// </summary>
        private bool m_Filling;

        public AnimationListPanel(AnimationsDialog animationsDialog)
        {
            m_AnimationsDialog = animationsDialog;
            Name = "AnimationListPanel";
            Text = "Animations";
            m_List = new ListView();
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.List;
            m_List.CheckBoxes = true;
            m_List.ItemChecked += OnItemChecked;
            m_List.DoubleClick += OnDoubleClick;
            Controls.Add(m_List);
        }

        public void SetParent(AnimationsDialog animationsDialog)
        {
            m_AnimationsDialog = animationsDialog;
        }

        /// <summary>
        /// Lists the animation names, the ones in the transition grid ticked.
        /// </summary>
        public void SetAnimationsList(Dictionary<string, List<CompactAnimationData>> animations, List<string> selected)
        {
            m_Filling = true;
            m_List.Items.Clear();
            foreach (string animation in animations.Keys)
            {
                ListViewItem item = m_List.Items.Add(animation);
                // With no selected list, every item starts unticked.
                item.Checked = selected != null && selected.Contains(animation);
            }
            m_Filling = false;
        }

        public void RemoveAll()
        {
            m_List.Items.Clear();
        }

        public void Deselect()
        {
            m_List.SelectedItems.Clear();
        }

        private void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // e.Item.Checked is the new state, so unticking an item takes its animation out of the
            // grid.
            if (!m_Filling && m_AnimationsDialog != null)
                m_AnimationsDialog.IncludeAnimationInTransitionGrid(e.Item.Text, e.Item.Checked);
        }

        private void OnDoubleClick(object sender, System.EventArgs e)
        {
            if (m_List.SelectedItems.Count > 0 && m_AnimationsDialog != null)
                m_AnimationsDialog.PlayAnimation(m_List.SelectedItems[0].Text);
        }
    }
}
