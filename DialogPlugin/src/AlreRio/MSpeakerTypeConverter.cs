/*
 * Presents a speaker index as a pick-list of speaker names drawn from the dialog that owns the
 * edited property, and checks indexes against that dialog. Both IsValid and GetStandardValues
 * first resolve the dialog from the context and ask whether the edited node allows a narrator.
 * When the node allows one, the narrator index is accepted and the narrator entry leads the list.
 * A context that yields no dialog produces an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace AlreRio
{
    public class MSpeakerTypeConverter : TypeConverter
    {
        /// <summary>
        /// Display text of the narrator entry that GetStandardValues puts first when the node
        /// supports a narrator.
        /// </summary>
        public static readonly string NARRATOR_STRING = "0. ***Narrator***";

        /// <summary>
        /// Only a plain int or an MValueTypeWrapper&lt;int&gt; is checked here, matched by exact
        /// type; null and other types go to the base validator. For a dialog with three speakers,
        /// index 2 is valid and 3 or -1 are not, unless the index equals the narrator index on a
        /// node that allows a narrator.
        /// </summary>
        public override bool IsValid(ITypeDescriptorContext context, object val)
        {            
            if (val != null)
            {
                int speakerIndex;
                if (val.GetType() == typeof(MValueTypeWrapper<int>))
                {
                    speakerIndex = ((MValueTypeWrapper<int>)val).m_Val;
                }
                else if (val.GetType() == typeof(int))
                {
                    speakerIndex = (int)val;
                }
                else
                {
                    return base.IsValid(context, val);
                }
                // This is null when the context matches no dialogue case. The range check below
                // then rejects the index unless the narrator check has already returned.
                IDialog parentDialog = this.GetDialogInstanceFromContext(context);
                if (this.SupportsNarratorSpeaker(context) && speakerIndex == MDefaultDialogNodeProperties.NarratorSpeaker)
                {
                    return true;
                }
                else if (parentDialog != null && speakerIndex >= 0 && speakerIndex < parentDialog.SpeakerList.Count)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return base.IsValid(context, val);
            }
        }
        /// <summary>
        /// Declares string, byte array and int as accepted source types.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            if (sourceType == typeof(byte[]))
            {
                return true;
            }
            if (sourceType == typeof(int))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Declares string, int, MValueTypeWrapper&lt;int&gt; and byte array as target types.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            if (destinationType == typeof(int))
            {
                return true;
            }
            if (destinationType == typeof(MValueTypeWrapper<int>))
            {
                return true;
            }
            if (destinationType == typeof(byte[]))
            {
                return true;
            }
            


            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Always true, so a property grid offers the list built by GetStandardValues, even when no
        /// dialog is found and the list is empty.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            IDialog dialog = GetDialogInstanceFromContext(context);
            if (dialog != null)
            {
                List<string> list = new List<string>();
                if (SupportsNarratorSpeaker(context))
                {
                    list.Add(NARRATOR_STRING);
                }
                // Speaker entries follow in speaker-list order, each as its ToString text, so when
                // the narrator entry is present each speaker's list position is one past its
                // speaker index.
                foreach (MSpeakerList speaker in dialog.SpeakerList)
                {
                    list.Add(speaker.ToString());
                }
                return new StandardValuesCollection(list);
            }
            return new StandardValuesCollection(new List<string>());
        }

        //Returns the dialog instance instantiating this property. This can be called only by
        //context objects of nodes which support the dialogue plugin.
        protected IDialog GetDialogInstanceFromContext(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                //The case of a dialogue node.
                if (context.PropertyDescriptor != null)
                {
                    //Case of DialogueReferences.
                    INodeProperties properties = context.Instance as INodeProperties;
                    if (properties != null)
                    {
                        return properties.ParentDialog;
                    }
                    //Case of Generic Nodes with dialogue dependencies.
                    IGameDataObject gameData = context.Instance as IGameDataObject;
                    if (gameData != null)
                    {
                        // A generic game-data object reaches its dialog through the properties of
                        // its managed parent node; an instance of neither kind falls through to
                        // null.
                        return gameData.ManagedParentNode.Properties.ParentDialog;
                    }
                }
                else
                {
                    // Without a property descriptor, only a dialog conversion context supplies a
                    // dialog, its source dialog.
                    MDialogConversionContext conversionContext = context as MDialogConversionContext;

                    if (conversionContext != null)
                    {
                        return conversionContext.SrcDialog;
                    }
                }
            }
            return null;
        }
        //Link properties that support the removal of the speaker's name return true.
       protected bool SupportsNarratorSpeaker(ITypeDescriptorContext context)
        {
            // Returns true only for a property-grid context whose instance is
            // MDefaultDialogNodeProperties with SupportsNarratorSpeaker set; conversion contexts
            // and other node types get false.
            if (context != null)
            {
                if (context.PropertyDescriptor != null)
                {
                    MDefaultDialogNodeProperties linkProperties = context.Instance as MDefaultDialogNodeProperties;
                    if(linkProperties != null)
                    {
                        if (linkProperties.SupportsNarratorSpeaker)
                        {
                            return true;
                        }
                    }                
                }
            }
            return false;
        }
    }
}
