/*
 * Event data carrying one document, set once at construction and read-only afterwards.
 */
using System;

namespace UiLibrary.Documents
{
    public class DocumentManagerEventArgs : EventArgs
    {
        public Document WorkingDocument { get; }

        public DocumentManagerEventArgs(Document document)
        {
            // Null is refused here, so handlers never need to check WorkingDocument.
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            this.WorkingDocument = document;
        }
    }
}
