/*
 * Base for docked document tabs, each bound to a single Document. The constructor applies a UI
 * font, subscribes to the document's file-name and modified-status events to keep the tab caption
 * and tooltip current, and hooks form closing. Closing goes through the document's manager, which
 * may prompt to save and can cancel the close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UiLibrary.Documents;
using WeifenLuo.WinFormsUI.Docking;

namespace UiLibrary.Views
{
    public abstract class DocumentView : DockContent
    {
        public Document WorkingDocument { get; }

        /// <summary>
        /// Sealed so the constructor's assignment to Font always reaches base.Font rather than a
        /// subclass override.
        /// </summary>
        public sealed override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        protected DocumentView(Document document)
        {
            if(document == null) { throw new ArgumentNullException("document"); }
            // If the font family cannot be created, the error is posted and the view keeps its
            // default font.
            try
            {
                using (var family = new FontFamily("Segoe UI"))
                    Font = new Font(family, 9);
            }
            catch (ArgumentException ex)
            {
                MacrosHelper.GetMessageService().PostErrorMessage("Unknown font. " + ex.Message);
            }

            WorkingDocument = document;
            WorkingDocument.FilenameChanged += DocumentOnFilenameChanged;
            WorkingDocument.ModifiedStatusChanged += DocumentOnModifiedStatusChanged;

            FormClosing += DocumentViewFormClosing;

            // Restricts this view to the document docking area.
            DockAreas = DockAreas.Document;
            TabText = GetTabName();
            ToolTipText = document.Name;
        }

        /// <summary>
        /// e.Cancel is set from SuggestToSave, so a cancelled prompt or a failed save keeps the
        /// view open. On application shutdown, a document that is still modified is marked clean
        /// before closing. A user close hands the document to the manager to remove, notify and
        /// dispose. Any other reason is only logged, and the close goes ahead.
        /// </summary>
        private void DocumentViewFormClosing(object sender, FormClosingEventArgs e)
        {
            if (WorkingDocument != null)
            {
                e.Cancel = !WorkingDocument.Manager.SuggestToSave(WorkingDocument, true);
                if (!e.Cancel)
                {
                    switch (e.CloseReason)
                    {
                        case CloseReason.MdiFormClosing: // closes on Application shutdown with unsaved document
                            if (WorkingDocument.IsModified) { WorkingDocument.Commands.MarkAsClean(); }
                            Close();                        // do not use Dispose here, because of strange exceptions
                            break;
                        case CloseReason.UserClosing:
                            WorkingDocument.Manager.CloseDocument(WorkingDocument);
                            break;
                        default:
                            MacrosHelper.GetMessageService().PostErrorMessage("Document closed with strange reason - " + e.CloseReason);
                            break;
                    }
                }
            }
            else
                MacrosHelper.GetMessageService().PostErrorMessage("View without document detected!");
        }

        private void DocumentOnFilenameChanged(object sender, EventArgs eventArgs)
        {
            TabText = GetTabName();
            ToolTipText = WorkingDocument.Name;
        }

        private void DocumentOnModifiedStatusChanged(object sender, ModifiedStatusEventArgs e)
        {
            TabText = GetTabName();
        }

        /// <summary>
        /// Appends " *" for unsaved changes and keeps the caption within 189 pixels in bold Segoe
        /// UI 9. While the caption is too wide, one more trailing character is cut from the name
        /// and an ellipsis is added, so "Report *" may become "Repor… *", then "Repo… *".
        /// </summary>
        private string GetTabName()
        {
            if (WorkingDocument == null)
            {
                throw new NullReferenceException("WorkingDocument");
            }

            var resultValue = WorkingDocument.Name;

            if (WorkingDocument.IsModified)
            {
                resultValue += " *";
            }

            using (var font = new Font("Segoe UI", 9, FontStyle.Bold))
            {
                var removedChars = 1;
                while (TextRenderer.MeasureText(resultValue, font).Width > 189)
                {
                    resultValue = WorkingDocument.Name.Substring(0, WorkingDocument.Name.Length - removedChars) + "…";
                    if (WorkingDocument.IsModified)
                    {
                        resultValue += " *";
                    }
                    removedChars++;
                }
            }

            return resultValue;
        }
    }
}
