/*
 * Event data with one settable flag marking a modification as significant or not.
 */
using System;

namespace UiLibrary.Documents
{
    public class ModifiedStatusEventArgs : EventArgs
    {
        public bool SignificantChange { get; set; }
    }
}
