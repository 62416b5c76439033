/*
 * Base popup form that closes itself on Escape and when it loses activation. On deactivation the
 * close is queued with BeginInvoke, so it runs after the current deactivate handling returns.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Genome.AnimEditor.Documents;
using BelraLor.Graph;
using UiLibrary.Controls;
using UiLibrary.Styles;
using Action = System.Action;

namespace Genome.AnimEditor.Menus;

public abstract class BaseContextMenu : Form
{
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if(keyData == Keys.Escape)
        {
            Close();
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnDeactivate(EventArgs e)
    {
        base.OnDeactivate(e);
        BeginInvoke(new Action(Close));
    }
}
