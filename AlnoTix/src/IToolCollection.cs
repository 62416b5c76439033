/*
 * Declares a tool panel with a button image, editor start and stop handlers and Save, plus a tool
 * strip that adds items under a named toolbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace AlnoTix
{
    public interface IToolPanel
    {
        Image ButtonImage { get; }

        EventHandler EditorStartedHandler { get; }
        EventHandler EditorStoppedHandler { get; }

        void Save();
    }

    public interface IToolStrip
    {
        void AddItem(ToolStripItem item, string toolBarName);
    }
}
