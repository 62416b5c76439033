/*
 * Lets the user pick which trigger types have their visuals drawn, and applies the choice to every
 * trigger already loaded. The hidden set is static, so it outlives each form: the constructor
 * reads it to pre-check the list, and OK rebuilds it from the unchecked items. After that, OK
 * walks the trigger manager's objects and shows or hides the visual of each trigger's client and
 * server game objects. Other code can ask IsTypeShown at any time to follow the same choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Chooses the trigger types whose visuals are drawn; the visuals of the other types are
    /// hidden. The choice holds for the rest of the session.
    /// </summary>
    public class TriggerFilterForm : Form
    {
        /// <summary>
        /// Holds the types that are not drawn, so an empty set means every type is shown, which is
        /// the state at startup.
        /// </summary>
        private static readonly HashSet<ETriggerType> s_HiddenTypes = new HashSet<ETriggerType>();

        private readonly CheckedListBox m_Types;

        public TriggerFilterForm()
        {
            Text = "Trigger Filter";
            ClientSize = new Size(220, 320);
            m_Types = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (ETriggerType type in Enum.GetValues(typeof(ETriggerType)))
                m_Types.Items.Add(type, !s_HiddenTypes.Contains(type));
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += OnOk;
            Controls.Add(m_Types);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static bool IsTypeShown(ETriggerType type)
        {
            return !s_HiddenTypes.Contains(type);
        }

        private unsafe void OnOk(object sender, EventArgs e)
        {
            // The set is rebuilt from scratch, so a type checked again is removed from it.
            s_HiddenTypes.Clear();
            for (int i = 0; i < m_Types.Items.Count; ++i)
            {
                if (!m_Types.GetItemChecked(i))
                    s_HiddenTypes.Add((ETriggerType)m_Types.Items[i]);
            }
            mon.EoCTriggerVisualizer* visualizer = mon.UtilFunctions.GetEoCTriggerVisualizer();
            foreach (Entity entity in MTriggerManager.Instance.Objects.Values)
            {
                MEoCTrigger trigger = entity as MEoCTrigger;
                if (trigger == null)
                    continue;
                // A trigger can have a client object, a server object or both, and a missing one
                // comes back null and is skipped.
                foreach (GameObjects.Trigger* native in new[] { (GameObjects.Trigger*)trigger.GetClientGameObject(), (GameObjects.Trigger*)trigger.GetServerGameObject() })
                {
                    if (native == null)
                        continue;
                    if (IsTypeShown(trigger.TriggerType))
                        mon.UtilFunctions.ShowTriggerVisual(visualizer, native);
                    else
                        mon.UtilFunctions.HideTriggerVisual(visualizer, native);
                }
            }
            // The button's DialogResult already ends a modal run, and Close also covers a form
            // shown without ShowDialog.
            Close();
        }
    }
}
