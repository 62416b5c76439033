/*
 * Turns an MFlagSet into multi-line display text and works out which dialog a type-descriptor
 * context belongs to. ConvertTo walks each flag-info group, writing the group name and then one
 * line per flag. A flag gets a NOT prefix when its check value is false, and a flag carrying a
 * parameter adds its parameter text, produced with the same context. Groups with no flags are
 * skipped, and each written group ends with a blank line. Any other value or destination type goes
 * to the base TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace AlreRio
{
    public class MFlagCollectionTypeConverter : TypeConverter
    {
        //Returns the dialog instance instantiating this property. This can be called only by
        //context objects of nodes which support the dialogue plugin.
        protected IDialog GetDialogInstanceFromContext(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                //The case of a dialogue node.
                if (context.PropertyDescriptor != null)
                {
                    // With a property descriptor the context comes from a property grid, and the
                    // instance is read as dialog node properties whose parent dialog is returned.
                    MBaseDialogNodeProperties properties = context.Instance as MBaseDialogNodeProperties;
                    return properties.ParentDialog;
                }
                else
                {
                    // Without a property descriptor, only an MDialogConversionContext yields a
                    // dialog, its source dialog; any other context falls through to null.
                    MDialogConversionContext conversionContext = context as MDialogConversionContext;

                    if (conversionContext != null)
                    {
                        return conversionContext.SrcDialog;
                    }
                }
            }
            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(MFlagSet))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The type check is exact, so a class derived from MFlagSet is passed to the base
            // converter rather than formatted here.
            if ((destinationType == typeof(string)) && (value.GetType() == typeof(MFlagSet)))
            {
                System.Text.StringBuilder displayString = new System.Text.StringBuilder();

                MFlagSet flagCollection = (MFlagSet)value;

                // For a group named Doors holding flag Open, checked true, and flag Locked,
                // checked false, the text is Doors, then Open, then NOT Locked, each on its own
                // line, followed by a blank line.
                foreach (KeyValuePair<IFlagInfo, List<IFlag>> kvp in flagCollection)
                {
                    //Skip over the empty flags.
                    if (kvp.Value.Count > 0)
                    {
                        displayString.AppendLine(kvp.Key.Name);
                        foreach (IFlag entry in kvp.Value)
                        {
                            string checkString;
                            if (entry.CheckValue == true)
                            {
                                checkString = "";
                            }
                            else
                            {
                                checkString = "NOT ";
                            }
                            displayString.Append(checkString);
                            displayString.Append(entry.Name);
                            // A parameterised flag adds a space and its parameter text on the same
                            // line, and the context is passed through unchanged.
                            MFlagDataWithParam dataWithParam = entry as MFlagDataWithParam;
                            if (dataWithParam != null)
                            {
                                displayString.Append(" ");
                                displayString.Append(dataWithParam.GetParamDisplayString(context));
                            }
                            displayString.AppendLine();
                        }
                        displayString.AppendLine();
                    }
                }
                return displayString.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
