using AlnoTix;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using DortaLor;
using RootTemplateSelectorPlugin.MVVM.ViewModels;

namespace RootTemplateSelectorPlugin
{
    /// <summary>
    /// Provides preview images of the root templates.
    /// The singleton pattern is used in order to have only one PreviewImageManager and PreviewImageCanvas.
    /// </summary>
    internal class RootTemplatePreviewImageProvider : IUpdateable, IDisposable
    {
        /// <summary>
        /// Cache capacity (number of root templates whose preview images are cached).
        /// </summary>
        private const int cacheCapacity = 512;

        /// <summary>
        /// Size of the preview images taken for the root templates.
        /// </summary>
        private const int imageSize = 64;

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static RootTemplatePreviewImageProvider instance;

        /// <summary>
        /// Returns a singleton instance.
        /// </summary>
        /// <returns>A singleton instance.</returns>
        public static RootTemplatePreviewImageProvider Instance => instance ?? (instance = new RootTemplatePreviewImageProvider());

        /// <summary>
        /// The queue of the items waiting for preview image taking.
        /// </summary>
        private readonly Queue<RootTemplateQuickAccessItemViewModel> pendingItems = new Queue<RootTemplateQuickAccessItemViewModel>();

        /// <summary>
        /// Cache of the already taken preview images.
        /// </summary>
        private readonly Dictionary<Guid, BitmapImage> rootTemplatePreviewImageCache;

        /// <summary>
        /// Preview image manager.
        /// </summary>
        private readonly PreviewImageManager previewImageManager;

        /// <summary>
        /// Rendering window for preview images.
        /// </summary>
        private readonly PreviewPanelBasic previewPanel;

        /// <summary>
        /// Item whose image is being processing.
        /// </summary>
        private RootTemplateQuickAccessItemViewModel processingItem;

        /// <summary>
        /// Private constructor to have a singleton pattern.
        /// </summary>
        private RootTemplatePreviewImageProvider()
        {
            previewPanel = new PreviewPanelBasic();
            previewImageManager = new PreviewImageManager();
            // The manager renders through this panel at 64 pixels. Both live as long as the
            // singleton.
            previewImageManager.Initialize(previewPanel, imageSize);
            previewImageManager.ImageRendered += PreviewImageManagerOnImageRendered;
            // This is only the initial capacity, not a limit: the dictionary grows past 512
            // entries, and no code here removes entries.
            rootTemplatePreviewImageCache = new Dictionary<Guid, BitmapImage>(capacity: cacheCapacity);
        }

        /// <summary>
        /// Requests a preview image of the specified item. If the preview image is not yet calculated, then the item will be added to the queue of the items waiting for their preview images.
        /// </summary>
        public void RequestPreviewImage(RootTemplateQuickAccessItemViewModel item)
        {
            if (item?.RootTemplate != null)
            {
                // A cache hit is served immediately. Anything else waits for Update on the main
                // thread.
                if (rootTemplatePreviewImageCache.ContainsKey(item.RootTemplate.GUID))
                {
                    item.Image = rootTemplatePreviewImageCache[item.RootTemplate.GUID];
                    return;
                }

                // The same item or GUID may be queued more than once; Update checks the cache
                // again on dequeue.
                pendingItems.Enqueue(item);
            }
            else
            {
                AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage("[RootTemplateSelector] Preview image is requested for null root template");
            }
        }

        /// <summary>
        /// Is called after preview image is taken.
        /// </summary>
        private void PreviewImageManagerOnImageRendered(object sender, ImageRenderedEventArgs e)
        {
            // The result is cached under the rendered GUID even if it no longer matches
            // processingItem.
            var bitmapImage = ConvertImage(e.Image);
            rootTemplatePreviewImageCache[e.Id] = bitmapImage;
            if (processingItem?.RootTemplate != null && processingItem.RootTemplate.GUID == e.Id)
            {
                processingItem.Image = bitmapImage;
            }

            // This is cleared unconditionally so that Update can start the next pending item.
            processingItem = null;
        }

        /// <summary>
        /// Converts an image's format from Winforms to WPF.
        /// </summary>
        /// <param name="winFormsImage">Image to convert.</param>
        /// <returns>The converted image.</returns>
        private BitmapImage ConvertImage(System.Drawing.Image winFormsImage)
        {
            BitmapImage image;
            if (winFormsImage != null)
            {
                using (var memory = new MemoryStream())
                {
                    BitmapImage bitmap = new BitmapImage();
                    // The PNG round trip through a stream turns the WinForms image into a WPF
                    // bitmap.
                    winFormsImage.Save(memory, ImageFormat.Png);
                    memory.Position = 0;
                    bitmap.BeginInit();
                    // OnLoad makes EndInit read the whole stream, so the bitmap stays valid after
                    // the MemoryStream is disposed.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = memory;
                    bitmap.EndInit();
                    // Freezing makes the bitmap read-only and usable from any thread, so one
                    // cached instance can be shared by every item with the same GUID.
                    bitmap.Freeze();
                    // This method takes ownership of the source image; callers must not use it
                    // after conversion.
                    winFormsImage.Dispose();

                    image = bitmap;
                }
            }
            else
            {
                AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage("[RootTemplateSelector] Can not convert null-image");
                return null;
            }

            return image;
        }

        /// <summary>
        /// This method runs in the main thread, so the screenshots can be taken in this method. 
        /// In this method, information about <see cref="processingItem"/> is updated only in the case <see cref="processingItem"/> equals null (meaning no other preview images are taken). 
        /// It guarantees that every preview images is calculated.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            // Only one render is in flight at a time, and at most one item is dequeued per Update
            // call. For example, 10 uncached items need at least 10 calls.
            if (processingItem == null)
            {
                if (!previewImageManager.IsBusy)
                {
                    if (pendingItems.Count > 0)
                    {
                        var item = pendingItems.Dequeue();
                        if (item?.RootTemplate != null)
                        {
                            // An earlier queued request for the same GUID may have filled the
                            // cache since this item was queued.
                            if (rootTemplatePreviewImageCache.ContainsKey(item.RootTemplate.GUID))
                            {
                                item.Image = rootTemplatePreviewImageCache[item.RootTemplate.GUID];
                            }
                            else
                            {
                                if (!previewImageManager.IsBusy && processingItem == null)
                                {
                                    // Set before the request so the item is already known if
                                    // ImageRendered is raised from within RequestPreviewImage.
                                    processingItem = item;
                                    previewImageManager.RequestPreviewImage(item.RootTemplate);
                                }
                                else
                                {
                                    AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage("[RootTemplateSelector] Can not take two screenshots of root templates at the same time");
                                    // The item goes back to the tail of the queue, behind the
                                    // other pending items.
                                    pendingItems.Enqueue(item);
                                }
                            }
                        }
                        else
                        {
                            AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage("[RootTemplateSelector] Preview image is requested for null root template");
                        }
                    }
                }
            }
            else
            {
                // Reached on every Update call while a render is pending, so this message repeats
                // until ImageRendered clears processingItem.
                AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage("[RootTemplateSelector] Can not take two screenshots of different root templates at the same time");
            }
        }

        public void Dispose()
        {
            previewPanel?.Dispose();
        }
    }
}
