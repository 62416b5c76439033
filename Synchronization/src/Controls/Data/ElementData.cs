/*
 * Event argument types that pair a track control with one element's data. The updated and preset
 * variants add nothing to the selection arguments, so handlers tell them apart only by their type.
 */
using System;
using System.Windows.Forms;

namespace Synchronization.Controls.Data
{
    public class ElementSelectionEventArgs:EventArgs
    {

        /// <summary>
        /// Public fields, set once by the constructor and not checked here.
        /// </summary>
        public SynchTrackControl m_ElementTrackControl;
        public IElementData m_ElementData;

        public ElementSelectionEventArgs(SynchTrackControl animationTrackControl, IElementData animation)
        {
            m_ElementData = animation;
            m_ElementTrackControl = animationTrackControl;
        }
    }

    public class ElementUpdatedEventArgs : ElementSelectionEventArgs
    {
        public ElementUpdatedEventArgs(SynchTrackControl animationTrackControl, IElementData animation)
            : base(animationTrackControl, animation)
        { }
    }

    public class ElementPresetEventArgs : ElementSelectionEventArgs
    {
       
        public ElementPresetEventArgs(SynchTrackControl animationTrackControl, IElementData animation)
            : base(animationTrackControl, animation)
        { }
    }


   
  
}
