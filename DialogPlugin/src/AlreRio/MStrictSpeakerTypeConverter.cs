/*
 * Lists speakers like its base, but always puts an empty string first instead of the narrator
 * entry, whether or not the node supports a narrator; validation and dialog lookup are inherited
 * unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace AlreRio
{
    public class MStrictSpeakerTypeConverter : MSpeakerTypeConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            IDialog dialog = GetDialogInstanceFromContext(context);
            if (dialog != null)
            {
                List<string> list = new List<string>();
                list.Add("");
                foreach (MSpeakerList speaker in dialog.SpeakerList)
                {
                    list.Add(speaker.ToString());
                }
                return new StandardValuesCollection(list);
            }
            return new StandardValuesCollection(new List<string>());
        }
    }
}
