/*
 * Pushes the edited flag set back into the owning grid property and keeps one parameter control
 * over each flag that takes an extra parameter. m_CurrentFlagSetValue holds the flags being
 * edited, and m_ParamControls maps each flag category to its controls. CommitChanges writes a copy
 * of the flags and, when asked, calls CreateParamControls. CreateParamControls disposes the old
 * controls and places new ones from the rows the look lays out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
    public partial class MPropInPlaceFlagCollection
    {
        /// <summary>
        /// Writes the edited flags back to the property (a copy, so the grid's undo keeps the old
        /// value); with refresh the parameter controls are rebuilt for the new value.
        /// </summary>
        void CommitChanges(bool refresh)
        {
            // With no owner or no edited value, there is nothing to commit.
            if (m_OwnerPropertyEnum == null || m_CurrentFlagSetValue == null)
                return;
            PropertyValue value = m_OwnerPropertyEnum.Property.Value;
            value.PreviousValue = Module1.CopyFlagSet((MFlagSet)value.GetValue());
            PropertyEnumerator invalid;
            // A copy is stored, so later edits to m_CurrentFlagSetValue do not change the
            // committed value; the invalid-property output is not used.
            value.SetValueFromInPlaceCtrl(Module1.CopyFlagSet(m_CurrentFlagSetValue), out invalid, null);
            if (refresh)
            {
                // The controls are rebuilt only on request, and only after the new value is set.
                ResetCachedValue();
                CreateParamControls();
            }
        }

        /// <summary>
        /// One parameter control over the parameter field of each flag whose category has an extra
        /// parameter, laid out as the look draws the flags.
        /// </summary>
        void CreateParamControls()
        {
            // m_CreatingControls blocks a nested rebuild; the finally clause clears it on every
            // exit path.
            if (m_CreatingControls || m_OwnerPropertyEnum == null)
                return;
            m_CreatingControls = true;
            try
            {
                // Every old control leaves Controls and is disposed before the map is replaced, so
                // no stale control stays on screen.
                if (m_ParamControls != null)
                {
                    foreach (List<MFlagParamControl> controls in m_ParamControls.Values)
                        foreach (MFlagParamControl control in controls)
                        {
                            Controls.Remove(control);
                            control.Dispose();
                        }
                }
                m_ParamControls = new Dictionary<IFlagInfo, List<MFlagParamControl>>();

                // Without a flag collection look or edited flags, the map stays empty.
                MFlagCollectionLook look = m_OwnerPropertyEnum.Property.Value.Look as MFlagCollectionLook;
                if (look == null || m_CurrentFlagSetValue == null)
                    return;
                bool editable = !m_OwnerPropertyEnum.Property.Value.ReadOnly;
                using (Graphics graphics = CreateGraphics())
                {
                    // The callback always returns false; its only work is to place controls.
                    look.LayoutFlags(graphics, m_OwnerPropertyEnum, ClientRectangle, (info, flag, row) =>
                    {
                        if (flag == null || !info.HasExtraParam)
                            return false;
                        IFlag current = null;
                        List<IFlag> flags;
                        if (m_CurrentFlagSetValue.TryGetValue(info, out flags))
                            current = flags.Find(f => f.Name == flag.Name);
                        if (current == null)
                            return false;
                        int paramWidth = look.GetFlagColumnParamWidth(graphics, info, new List<IFlag> { current });
                        MFlagParamControl control = new MFlagParamControl(info, editable, current, m_OwnerPropertyEnum);
                        // The control is right-aligned in the row. For example, a row ending at
                        // x=300 with a parameter width of 80 gives a control from 220 to 300.
                        control.Bounds = new Rectangle(row.Right - paramWidth, row.Y, paramWidth, row.Height);
                        control.MouseClick += ParamControlClicked;
                        Controls.Add(control);
                        List<MFlagParamControl> list;
                        if (!m_ParamControls.TryGetValue(info, out list))
                        {
                            list = new List<MFlagParamControl>();
                            m_ParamControls[info] = list;
                        }
                        list.Add(control);
                        return false;
                    });
                }
            }
            finally
            {
                m_CreatingControls = false;
            }
        }
    }
}
