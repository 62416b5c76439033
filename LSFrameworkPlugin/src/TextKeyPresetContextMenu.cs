/*
 * A context menu for a synch track that offers one item per text key preset. The constructor
 * checks its arguments and installs itself as the track's custom context menu. Initialize must
 * then be called to build the items from the presets present at that time. Choosing an item builds
 * a preview control through the factory, opens it in the animations dialog, drops it on the track
 * where the menu appeared, and marks the asset changed.
 */
using System;
using System.Linq;

namespace DortaLor
{
    using Synchronization.Controls;
    using System.Windows.Forms;
    using AlnoTix;

    public class TextKeyPresetContextMenu : ContextMenuStrip
    {
        AnimationTextKeyControlFactory textKeyFactory;
        SynchTrackControl owner;
        TextKeyPresetCollection presetCollection;

        private void OnMenuItemClick(object sender, EventArgs e)
        {
            // Any failure while creating or placing the key is reported through the message
            // service instead of escaping the click event.
            try
            {
                ToolStripMenuItem item = (ToolStripMenuItem)sender;
                AnimationPreviewTextkeyControl textKey = textKeyFactory.Create((TextKeyBase)(item.Tag));
                AnimationsDialog.GetInstance().InspectTextKey(textKey);
                System.Drawing.Point contextMenuLocation = ((ContextMenuStrip)item.Owner).Location;
                // The menu location is in screen coordinates and is converted to track-client
                // coordinates; for example, a menu at screen (500,300) over a track whose client
                // origin is at screen (400,200) places the key at (100,100).
                System.Drawing.Point toClient = owner.PointToClient(contextMenuLocation);
                owner.AddNewElement(toClient.X, toClient.Y, 0, (IElementData)textKey);
                // Flagging the asset as changed and repainting makes the new key visible and marks
                // it for saving.
                owner.AssetChanged = true;
                owner.Invalidate();
            }
            catch (Exception ex)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("Cannot create textKeyControl from selected preset.\nDetailed error message: {0}.\nStack trace:{1}, ", ex.Message, ex.StackTrace));
            }
        }

        private ToolStripMenuItem CreateMenuItem(TextKeyBase textKey)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(textKey.Name);
            item.Click += OnMenuItemClick;
            // The preset travels in Tag so the shared click handler knows which text key to build.
            item.Tag = textKey;
            return item;
        }
    
        public TextKeyPresetContextMenu(SynchTrackControl synchTrackOwner, AnimationTextKeyControlFactory textKeyFactory, TextKeyPresetCollection presetCollection)
        {
            // The flag becomes true only after the owner is hooked up; if an argument check throws
            // first, the finally block disposes this half-built menu before the exception leaves
            // the constructor.
            bool ownerChanged = false;
            try
            {
                if (textKeyFactory == null)
                {
                    throw new ArgumentNullException("textKeyFactory");
                }

                if (synchTrackOwner == null)
                {
                    throw new ArgumentNullException("synchTrackOwner");
                }
                if (presetCollection == null)
                    throw new ArgumentNullException("presetCollection");

                this.textKeyFactory = textKeyFactory;
                owner = synchTrackOwner;
                this.presetCollection = presetCollection;
                
                synchTrackOwner.CustomContextMenu = this;
                synchTrackOwner.UseCustomContextMenu = true;
                ownerChanged = true;
               
            }
            finally
            {
                if (!ownerChanged)
                {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Items are appended without clearing, so a second call lists every preset twice.
        /// </summary>
        public void Initialize()
        {
            foreach (TextKeyBase textKey in presetCollection.Presets)
            {
                Items.Add(CreateMenuItem(textKey));
            }
        }
    }
}
