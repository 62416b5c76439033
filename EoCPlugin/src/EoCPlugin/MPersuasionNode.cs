/*
 * Supplies two things for the "Persuasion" dialog node. One is a TypeConverter that offers every
 * EPersuasionStat except None as the standard values of a property drop-down. The other is
 * construction info that names the node kind, declares both inputs and outputs, creates an
 * MPersuasionNode bound to its parent MDialog, and disposes nodes it is given.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Markup;
using AlreRio;

#endregion

namespace EoCPlugin
{
    public class MPersuasionStatRequiredConverter : TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Filters out None, so it is never offered in the drop-down. Because
        /// GetStandardValuesExclusive is not overridden, other typed values are still allowed.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<EPersuasionStat> persuasionStats = new List<EPersuasionStat>();
            foreach (EPersuasionStat persuasionStat in Enum.GetValues(typeof(EPersuasionStat)))
            {
                if(persuasionStat != EPersuasionStat.None)
                    persuasionStats.Add(persuasionStat);
            }
            return new StandardValuesCollection(persuasionStats);
        }
    }

    public class MPersuasionNodeConstructionInfo : IDialogNodeConstructionInfo
    {
        public override string GetName()
        {
            return "Persuasion";
        }

        public override bool HasInputs()
        {
            return true;
        }

        public override bool HasOutputs()
        {
            return true;
        }

        /// <summary>
        /// Casts parentDialog to MDialog, so any other IDialog implementation throws
        /// InvalidCastException.
        /// </summary>
        public override MDialogNode CreateInstance(IDialog parentDialog, bool loadedFromSerializedState)
        {
            return new MPersuasionNode((MDialog)parentDialog, "Persuasion", loadedFromSerializedState);
        }

        /// <summary>
        /// Null is ignored; any other node is disposed.
        /// </summary>
        public override void DestroyInstance(MDialogNode node)
        {
            if (node != null) node.Dispose();
        }

        public override string ToString()
        {
            return "Persuasion";
        }
    }
}
