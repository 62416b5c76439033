/*
 * Two comparers order animation text keys by time. Plain keys are ordered by timestamp and editor
 * controls by offset, and each falls back to the name so that keys at the same moment sort
 * alphabetically.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Synchronization.Controls;

namespace DortaLor
{
    public class AnimationTextKeyComparer : System.Collections.Generic.IComparer<AnimationTextKey>
    {
        public virtual int Compare(AnimationTextKey x, AnimationTextKey y)
        {
            // Equal times go to string.Compare, so two keys at 0.5 named "b" and "a" come out as
            // "a" then "b".
            if (x.m_TimeStamp < y.m_TimeStamp)
                return -1;
            else if (x.m_TimeStamp > y.m_TimeStamp)
                return 1;
            else
                return string.Compare(x.m_Name, y.m_Name);
        }
    }
    
    public class AnimationPreviewTextkeyControlComparer : System.Collections.Generic.IComparer<IElementData>
    {
        public virtual int Compare(IElementData x, IElementData y)
        {
            AnimationPreviewTextkeyControl xItem = x as AnimationPreviewTextkeyControl;
            AnimationPreviewTextkeyControl yItem = y as AnimationPreviewTextkeyControl;

            // An element that isn't a textkey control, including null, sorts after the controls.
            if (xItem == null)
                return 1;

            if (yItem == null)
                return -1;


            if (xItem.Offset < yItem.Offset)
                return -1;
            else if (xItem.Offset > yItem.Offset)
                return 1;
            else
                return string.Compare(xItem.Name, yItem.Name);
        }
    }

}
