/*
 * Shows one chain's animations in a multiline text box titled with the two ends of the transition.
 * On OK it stores the non-blank lines back into the chain and tells the animations dialog. Set
 * must run before OK is pressed, because OnOk works on the chain that Set stored.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// Edits the animations a chain transition plays between its two animations, one name a line.
    /// </summary>
    public class AnimationChainEditor : Form
    {
        private readonly AnimationsDialog m_AnimationsDialog;
        private readonly TextBox m_Animations;
        private TransitionChain m_Chain;

        public AnimationChainEditor(AnimationsDialog animationsDialog)
        {
            m_AnimationsDialog = animationsDialog;
            m_Animations = new TextBox();
            m_Animations.Multiline = true;
            m_Animations.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.Click += OnOk;
            Controls.Add(m_Animations);
            Controls.Add(ok);
        }

        public void Set(TransitionChain chain, string fromName, string toName)
        {
            m_Chain = chain;
            Text = fromName + " -> " + toName;
            // A chain without a list shows an empty box.
            m_Animations.Lines = chain.ChainedAnimations != null ? chain.ChainedAnimations.ToArray() : new string[0];
        }

        private void OnOk(object sender, System.EventArgs e)
        {
            List<string> animations = new List<string>();
            foreach (string line in m_Animations.Lines)
            {
                // Each line is trimmed and blank ones are dropped, so the lines " walk ", "" and
                // "run" become walk and run.
                if (line.Trim().Length > 0)
                    animations.Add(line.Trim());
            }
            // The chain gets its new list before UpdateChain is called, so the dialog sees the
            // edited animations.
            m_Chain.ChainedAnimations = animations;
            m_AnimationsDialog.UpdateChain(m_Chain);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
