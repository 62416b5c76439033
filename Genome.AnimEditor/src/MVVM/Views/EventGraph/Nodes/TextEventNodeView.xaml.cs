/*
 * Validates and commits the text of a text-event node when its template editor finishes editing.
 * An unchanged value is accepted without committing. An empty value, or one that
 * CheckTextEventValueUnique approves on the owning EventGraph, is committed. Any other value is
 * rejected with an error box, and focus goes back to the editor. Both acceptance paths clear
 * keyboard focus. Cancelling an edit only calls SyncToModel on the view model.
 */
using Genome.AnimEditor.MVVM.Controls;
using Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes;
using GraphLibrary.MVVM.Views.GraphItems;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace Genome.AnimEditor.MVVM.Views.EventGraph.Nodes
{
    public class TextEventNodeView : GraphItemView
    {
        static TextEventNodeView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEventNodeView), new FrameworkPropertyMetadata(typeof(TextEventNodeView)));
        }

        private TextEventTextBox Editor { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // CRUNCH, UNHOOK FROM PREVIOUSLY HOOKED
            if (Editor != null)
            {
                // Unhooks the editor of an earlier template so only the current PART_Editor drives
                // commits.
                Editor.EditingCancelled -= EditorOnEditingCancelled;
                Editor.EditingCompleted -= EditorOnEditingCompleted;
            }

            // Null when the template has no PART_Editor; the cast throws if the part is of another
            // type.
            Editor = (TextEventTextBox) GetTemplateChild("PART_Editor");

            if (Editor != null)
            {
                Editor.EditingCompleted += EditorOnEditingCompleted;
                Editor.EditingCancelled += EditorOnEditingCancelled;
            }
        }

        private void EditorOnEditingCompleted(object sender, TextEventTextBox.EditingCompletedEventArgs eventArgs)
        {
            var viewModel = DataContext as TextEventNodeViewModel;
            if (viewModel != null)
            {
                // The value still equals the node's stored value, so neither the uniqueness check
                // nor the commit runs; the edit is still reported as accepted.
                if (viewModel.TextEventValue.Equals(viewModel.TextEventNode.TextEventValue))
                {
                    if (eventArgs != null) eventArgs.ValueAccepted = true;
                    Keyboard.ClearFocus();
                    return;
                }
                // An empty value skips the uniqueness check, so several nodes may hold empty text.
                // The cast requires the node's Owner to be an EventGraph.
                if (viewModel.TextEventValue.Equals(string.Empty) || ((Genome.DataModel.EventGraph.EventGraph) viewModel.TextEventNode.Owner).CheckTextEventValueUnique(viewModel.TextEventValue))
                {
                    viewModel.CommitChanges();
                    if (eventArgs != null) eventArgs.ValueAccepted = true;
                    Keyboard.ClearFocus();
                }
                else
                {
                    // A rejected value sets ValueAccepted to false and refocuses the editor, so
                    // the user stays in the box to fix the duplicate.
                    System.Windows.Forms.MessageBox.Show($"Text event \"{viewModel.TextEventValue}\" already exists on the Event Graph. Please choose another value.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (eventArgs != null) eventArgs.ValueAccepted = false;
                    Keyboard.Focus(Editor);
                }
            }
        }

        /// <summary>
        /// Cancelling runs no uniqueness check and no commit.
        /// </summary>
        private void EditorOnEditingCancelled(object sender, System.EventArgs eventArgs)
        {
            (DataContext as TextEventNodeViewModel)?.SyncToModel();
        }
    }
}
