/*
 * A tool panel supplies a System.Drawing button image, four EventHandler delegates for editor and
 * client start and stop, and a Save method.
 */
using System;
using System.Drawing;

namespace EditorFramework.Interfaces
{
    public interface IToolPanel
    {
        Image ButtonImage { get; }
        EventHandler EditorStartedHandler { get; }
        EventHandler EditorStoppedHandler { get; }
        EventHandler ClientEditorStartedHandler { get; }
        EventHandler ClientEditorStoppedHandler { get; }

        void Save();
    }
}
