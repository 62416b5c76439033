/*
 * Gives persuasion result dialog nodes a Success flag kept in native memory. The constructor
 * creates the native node, Success reads and writes a byte field of that node through a pointer
 * cast, and GetObjectData adds the flag after the base class's data.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AlreRio;

namespace EoCPlugin
{
    public partial class MPersuasionResultProperties
    {
        /// <summary>New result properties on a native node of the "PersuasionResult" kind (a fresh UUID unless loaded).</summary>
        public unsafe MPersuasionResultProperties(MDialog dialog, bool loadedFromSerializedState)
            : base(dialog, loadedFromSerializedState)
        {
            NativeNode = LSDialogs.DialogNode.Create(loadedFromSerializedState ? "" : Guid.NewGuid().ToString(), MPersuasionResultNode.ConstructionInfo().GetName());
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("Whether this node follows a won (true) or a lost (false) persuasion."), DefaultValue(false)]
        public unsafe bool Success
        {
            get
            {
                // A missing native node reads as false, and any nonzero byte counts as true.
                return NativeNode != null && ((eoc.PersuasionResultNode*)NativeNode)->m_Success != 0;
            }
            set
            {
                if (NativeNode != null && value != Success)
                {
                    // The event goes out before the byte is written, so handlers still read the
                    // old value; setting the current value raises nothing.
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Success", Success, value));
                    ((eoc.PersuasionResultNode*)NativeNode)->m_Success = (byte)(value ? 1 : 0);
                }
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Success", Success);
        }

        private void DisposeCore()
        {
        }
    }
}
