using System.Collections.Generic;

namespace AlreRio
{
    public partial class MDialogFlagManager
    {
        /// <summary>
        /// Tag flags carry a speaker slot: when the dialog's speaker list changes, the slots of the
        /// flags handed along are moved to the new list.
        /// </summary>
        private void OnDialogPropertyChanged(object sender, DialogPropertyChangedFlagArgs e)
        {
            if (e.PropertyName != "SpeakerList" || e.Flags == null)
                return;
            List<MSpeakerList> oldSpeakers = e.OldValue as List<MSpeakerList>;
            List<MSpeakerList> newSpeakers = e.NewValue as List<MSpeakerList>;
            if (oldSpeakers == null || newSpeakers == null)
                return;
            foreach (IFlag flag in e.Flags)
            {
                if (flag.ParamValue is int)
                    flag.ParamValue = MSpeakerList.RemapSpeakerIndex((int)flag.ParamValue, newSpeakers, oldSpeakers, e.Param as Dictionary<MSpeakerList, MSpeakerList>);
            }
        }
    }
}
