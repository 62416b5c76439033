using System;

namespace UiLibrary.Views
{
    public class ActiveViewEventArgs : EventArgs
    {
        public ActiveViewEventArgs(DocumentView prevView, DocumentView nextView)
        {
            PrevView = prevView;
            NextView = nextView;
        }

        /// <summary>
        /// The view that was active before, or null.
        /// </summary>
        public DocumentView PrevView { get; }

        /// <summary>
        /// The view that is active now, or null when no document view is active.
        /// </summary>
        public DocumentView NextView { get; }
    }
}
