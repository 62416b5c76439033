/*
 * Wraps a native sound event resource for the property grid. The bank file name, event id, key
 * name and preload flag are read by stepping back 4 bytes from the shared resource pointer to the
 * native sound object. TabId lives only on the managed object, so the copy constructor copies it
 * by hand and disposes the new copy if that step throws. SourceFile cannot be changed through this
 * class. Custom1 and Custom2 give list-column text built from the event name and the preload flag.
 */
using System;
using System.Security;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using AlnoTix;
using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
    public class SoundResource : Resource
    {
        /// <summary>
        /// The base copy constructor has already made the new native resource and marked its
        /// package dirty before the body runs.
        /// </summary>
        public SoundResource(SoundResource other)
            : base(other)
        {
            // If copying TabId throws, cleanup is still false, so the partly built base is
            // disposed before the exception leaves the constructor.
            bool cleanup = false;
            try
            {
                TabId = other.TabId;

                cleanup = true;
            }
            finally
            {
                if (!cleanup)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// A null native pointer stays null, so the base marks the wrapper invalid.
        /// </summary>
        public unsafe SoundResource(ResourceManager resourceManager, ls.SoundResource* resource)
            : base(resource != null ? &resource->Resource : null)
        {
        }

        /// <summary>
        /// This is an auto-property with no native backing, so only managed code keeps it. The
        /// attribute hides it from the property grid.
        /// </summary>
        [VisualHint.SmartPropertyGrid.PropertyHideAttribute]
        public string TabId
        {
            get;
            set;
        }

        private void CleanSoundResource()
        {
        }

        public string BankName
        {
            get
            {
                unsafe
                {
                    // Moves back 4 bytes from the embedded resource part to the start of the
                    // native sound object. The same conversion is repeated in each getter below.
                    ls.SoundResource* returnValue = ((ls.SoundResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return new string(ls_sr.ls.SoundResourceManaged.getBankFilename(returnValue));
                }
            }
        }

        public uint EventID
        {
            get
            {
                unsafe
                {
                    ls.SoundResource* returnValue = ((ls.SoundResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return ls_sr.ls.SoundResourceManaged.getEventID(returnValue);
                }
            }
        }

        public string EventName
        {
            get
            {
                unsafe
                {
                    ls.SoundResource* returnValue = ((ls.SoundResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return new string(ls_sr.ls.SoundResourceManaged.getUKeyname(returnValue));
                }
            }
        }

        public bool Preload
        {
            get
            {
                unsafe
                {
                    ls.SoundResource* returnValue = ((ls.SoundResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return ls_sr.ls.SoundResourceManaged.getPreload(returnValue);
                }
            }
        }

        /// <summary>
        /// Read-only in the grid, and the setter ignores assignments, including Reload's
        /// reassignment.
        /// </summary>
        [ReadOnly(true)]
        public override String SourceFile
        {
            get
            {
                return base.SourceFile;
            }
            set
            {
            }
        }

        public override String TypeId
        {
            get 
            {
                return "SoundResource";
            }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                // Image list index 9 is used for a valid sound, and 0 for an invalid one.
                return Valid ? 9 : 0;
            }
        }

        public override AlnoTix.ISelectable Clone(bool bUpdateView)
        {
            // The copy carries the TabId and a new native resource. The manager flag then makes
            // resource views refresh.
            SoundResource newSoundResource = new SoundResource(this);
            ResourceManager.Instance.FlagResourcesUpdated();
            return newSoundResource;
        }

        public override string Custom1
        {
            // For example, an event with key name Step gives "Event: Step".
            get { return "Event: " + EventName; }
        }

        public override string Custom2
        {
            get
            {
                // The text is built explicitly as "True" or "False" for the list column.
                string b = "False"; if (Preload) b = "True";
                // For example, a preloaded sound shows "Preload: True".
                return "Preload: " + b;
            }
        }

        /// <summary>
        /// Nothing is released at this level, so both paths only forward to the base Dispose.
        /// </summary>
        protected override void Dispose(bool b)
        {
            if (b)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
