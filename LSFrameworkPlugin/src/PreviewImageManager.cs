/*
 * Produces preview thumbnails for editable objects and reports each one, or null, through
 * ImageRendered. Textures are handled synchronously: FreeImage loads the source file, rescales it
 * to a square, converts it to 24 bits and turns it into a Bitmap. For any other object, the
 * preview panel is set to show it, and the engine is asked to save that panel's frame as a
 * temporary PNG. A native callback then reads the PNG, deletes it and raises the event. The fields
 * hold a single pending screenshot request, so a new request replaces the stored id, path and
 * handle.
 */
using System;
using System.Drawing;
using System.IO;
using FreeImageAPI;
using BelraLor;
using AlnoTix;
using EditorFramework;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// Carries the requested object's GUID and the image, which is null when no preview could be
    /// made.
    /// </summary>
    public class ImageRenderedEventArgs : EventArgs {
        public ImageRenderedEventArgs(Guid imageId, Image renderedImage)
        {
            id = imageId;
            image = renderedImage;
        }

        public Guid Id { get { return id; } }
        public Image Image { get { return image; } }

        private Guid id;
        private Image image;
    }

    public partial class PreviewImageManager
    {
        /// <summary>
        /// The size is 64 pixels until Initialize supplies a positive value.
        /// </summary>
        public PreviewImageManager()
        {
            DEFAULT_PREVIEW_IMAGE_SIZE = 64;
            m_PreviewImageSize = 64;
            m_Id = System.Guid.Empty;
            m_TargetPanel = null;
            return;
        }

        public event EventHandler<ImageRenderedEventArgs> ImageRendered;

        /// <summary>
        /// Busy lasts from the point a non-texture request stores its id until OnScreenshotTaken
        /// clears it; texture requests never set it.
        /// </summary>
        public bool IsBusy { [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] get { return (m_Id != Guid.Empty); } }
        /// <summary>
        /// A null panel or a non-positive size keeps the earlier value. Initialize(null, 0) changes
        /// nothing, while Initialize(panel, 128) gives 128×128 previews.
        /// </summary>
        public void Initialize(PreviewPanelBasic targetPanel, int previewImageSize)
        {
            if (targetPanel != null)
            {
                m_TargetPanel = targetPanel;
            }

            if (previewImageSize > 0)
            {
                m_PreviewImageSize = previewImageSize;
            }
        }

        /// <summary>
        /// Makes the preview image of the object: a texture is scaled down from its source file,
        /// anything else is shown in the preview panel and its frame captured. ImageRendered
        /// reports the image, null when none could be made.
        /// </summary>
        public void RequestPreviewImage(EditableObject editableObject)
        {
            TextureResource texture = editableObject as TextureResource;
            if (texture != null)
            {
                RequestPreviewImage(texture);
                return;
            }

            // The id is stored before the frame lookup, so even the no-panel path reports under
            // the object's GUID.
            m_Id = editableObject.GUID;
            int frameId = GetFrameForScreenshot(editableObject);
            // With no panel, OnScreenshotTaken runs directly and reports a null image.
            if (frameId < 0)
            {
                OnScreenshotTaken();
                return;
            }

            // The file name is the GUID in "N" format (32 hex digits, no hyphens) inside the temp
            // folder.
            m_ScreenshotPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), m_Id.ToString("N") + ".png");
            CdeclAction callback = OnScreenshotTaken;
            // The GCHandle keeps the delegate alive while native code holds its function pointer;
            // OnScreenshotTaken frees the handle.
            m_CallbackHandle = GCHandle.Alloc(callback);
            unsafe
            {
                rf.Globals.RequestScreenshot(frameId, m_ScreenshotPath, m_PreviewImageSize, Marshal.GetFunctionPointerForDelegate(callback));
            }
        }

        /// <summary>
        /// Called once the engine has written the frame: reads it, deletes the file and reports.
        /// </summary>
        private void OnScreenshotTaken()
        {
            // The handle is checked because the no-panel path arrives here without allocating one.
            if (m_CallbackHandle.IsAllocated)
            {
                m_CallbackHandle.Free();
            }

            Image image = null;
            // A missing file yields a null image, but the event is still raised.
            if (m_ScreenshotPath != null && File.Exists(m_ScreenshotPath))
            {
                image = ReadImage(m_ScreenshotPath);
                File.Delete(m_ScreenshotPath);
            }
            m_ScreenshotPath = null;

            // m_Id is cleared before handlers run, so they see IsBusy as false and can start the
            // next request.
            Guid id = m_Id;
            m_Id = Guid.Empty;
            EventHandler<ImageRenderedEventArgs> imageRenderedHandler = ImageRendered;
            if (imageRenderedHandler != null)
            {
                imageRenderedHandler(this, new ImageRenderedEventArgs(id, image));
            }
        }

        /// <summary>
        /// Points the preview camera at the shown object.
        /// </summary>
        private void ConfigurePreviewCamera(PreviewPanelBasic panel, EditableObject editableObject)
        {
            panel.ResetCamera();
        }

        /// <summary>
        /// Runs synchronously and raises ImageRendered before returning, without touching m_Id or
        /// IsBusy.
        /// </summary>
        private void RequestPreviewImage(TextureResource texture)
        {
            Image resultImage = null;

            string sourceFile = texture.SourceFile;
            // An empty or missing source file skips loading, and a null image is reported.
            if (!(string.IsNullOrEmpty(sourceFile)) && BelraLor.IO.File.Exists((BelraLor.Path)(sourceFile)))
            {

                // Starting with an unknown format lets LoadEx detect it from the file. Rescaling
                // ignores aspect ratio, so a 256×128 source at size 64 becomes 64×64.
                FREE_IMAGE_FORMAT format = FREE_IMAGE_FORMAT.FIF_UNKNOWN;

                // Load Image
                FIBITMAP tempFIBitmap = FreeImage.LoadEx(sourceFile, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref format);

                // resize
                FIBITMAP tempResizedFIBitmap = FreeImage.Rescale(tempFIBitmap, m_PreviewImageSize, m_PreviewImageSize, FREE_IMAGE_FILTER.FILTER_CATMULLROM);
               
                // Convert.
                FIBITMAP tempConvertedFIBitmap = FreeImage.ConvertTo24Bits(tempResizedFIBitmap);

                if (!tempConvertedFIBitmap.IsNull)
                {
                    // GetBitmap builds a System.Drawing bitmap from the FreeImage data, which is
                    // why all three FreeImage bitmaps are unloaded afterwards.
                    resultImage = FreeImage.GetBitmap(tempConvertedFIBitmap);
                }

                // free uncessary data.
                FreeImage.UnloadEx(ref tempFIBitmap);
                FreeImage.UnloadEx(ref tempResizedFIBitmap);
                FreeImage.UnloadEx(ref tempConvertedFIBitmap);
            }

            // Notify
            {
                ImageRenderedEventArgs imageRenderedArgs = new ImageRenderedEventArgs(texture.GUID, resultImage);
                EventHandler<ImageRenderedEventArgs> imageRenderedHandler = ImageRendered;
                if (imageRenderedHandler != null)
                {
                    imageRenderedHandler(this, imageRenderedArgs);
                }
            }
        }

        /// <summary>
        /// A Bitmap built from a stream needs that stream to stay open, so the image is copied into
        /// a new Bitmap. The stream can then be closed in finally, and the caller can delete the
        /// file.
        /// </summary>
        private Image ReadImage(String path)
        {
            FileStream tempReadFileStream = null;
            Bitmap resultImage = null;
            try
            {
                tempReadFileStream = BelraLor.IO.File.Open((BelraLor.Path)(path), FileMode.Open);
                using (Bitmap tempStreamBitmap = new Bitmap(tempReadFileStream))
                {
                    resultImage = new Bitmap(tempStreamBitmap);
                }
            }
            finally
            {
                if (tempReadFileStream != null)
                {
                    tempReadFileStream.Close();
                }
            }
           
            return resultImage;
        }

        /// <summary>
        /// Without a panel set through Initialize, this uses the PreviewService panel and caches
        /// it. It returns -1 when no panel is found. Otherwise it selects only this object, turns
        /// off the grid visual, resets the camera and returns the panel's frame ID.
        /// </summary>
        private int GetFrameForScreenshot(EditableObject editableObject)
        {
            PreviewPanelBasic targetPanel;
            if (m_TargetPanel == null)
            {
                PreviewService previewService = ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>();
                if (previewService != null)
                {
                    m_TargetPanel = previewService.PreviewPanel;
                }
            }
            targetPanel = m_TargetPanel;
            if (targetPanel != null)
            {
                PreviewPanelBasic tempPreviewPanel = targetPanel;
                tempPreviewPanel.ChangeSelection(new SelectionSet(new ISelectable[] { editableObject }));
                // The grid is hidden so it does not appear in the captured frame.
                if (tempPreviewPanel.IsGridVisualEnabled() == true)
                {
                    tempPreviewPanel.ToggleGridVisual(false);
                }
                ConfigurePreviewCamera(tempPreviewPanel, editableObject);
                return tempPreviewPanel.m_FrameID;
            }

            return -1;
        }

        // Delegates
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void CdeclAction();

        private int DEFAULT_PREVIEW_IMAGE_SIZE;
        int m_PreviewImageSize;

        /// <summary>
        /// Empty when no screenshot request is pending.
        /// </summary>
        System.Guid m_Id;
        System.Runtime.InteropServices.GCHandle m_CallbackHandle;
        /// <summary>
        /// Set while a screenshot is pending and cleared after it has been read.
        /// </summary>
        string m_ScreenshotPath;
        PreviewPanelBasic m_TargetPanel;
    }
}
