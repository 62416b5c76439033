/*
 * Represents one entry in a quick-access list: a template, a text description built from it, and
 * an image. Setting RootTemplate rewrites Description and, for a non-null template, passes this
 * view model to the shared preview image provider. New items start with the shared no-preview
 * bitmap, created once by the static constructor. Each setter raises its change notification only
 * when the value actually differs.
 */
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using UiLibrary.Properties;

namespace RootTemplateSelectorPlugin.MVVM.ViewModels
{
    using System;
    using BelraLor;
    using AlnoTix;

    /// <summary>
    /// Viewmodel responsible for presenting a Root Template in the quick access lists.
    /// </summary>
    public sealed class RootTemplateQuickAccessItemViewModel : AbstractViewModel
    {
        // Type field members
        private string description;
        private Entity rootTemplate;
        private ImageSource image;

        // Should only be initialized once per application lifetime
        private static readonly ImageSource DefaultImage;

        // Try to load the default image and report an error if it fails
        static RootTemplateQuickAccessItemViewModel()
        {
            try
            {
                // Converts the resource bitmap's GDI handle into a WPF image source; if this
                // throws, DefaultImage stays null and new items start with no image.
                DefaultImage = Imaging.CreateBitmapSourceFromHBitmap(Resources.NoPreview.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception e)
            {
                // With no message service available, the error is dropped without any report.
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[RootTemplateSelector] Can not open default image. Detailed error message: {e.Message}\nStack trace:\n{e.StackTrace}");
            }
        }

        public RootTemplateQuickAccessItemViewModel()
        {
            image = DefaultImage;
        }

        // Properties
        public string Description
        {
            get => description;
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }
        public Entity RootTemplate
        {
            get => rootTemplate;
            set
            {
                if (rootTemplate != value)
                {
                    rootTemplate = value;

                    // A null template gives the empty GUID in angle brackets; a template named
                    // "Rock" gives "Rock <its GUID>".
                    Description = rootTemplate == null ? $"<{Guid.Empty}>" : $"{rootTemplate.Name} <{rootTemplate.GUID}>";

                    if (rootTemplate != null)
                    {
                        // Clearing the template requests nothing, so the previously shown image
                        // remains.
                        RootTemplatePreviewImageProvider.Instance.RequestPreviewImage(this);
                    }

                    OnPropertyChanged(nameof(RootTemplate));
                }
            }
        }
        public ImageSource Image
        {
            get => image;
            set
            {
                if (image != value)
                {
                    image = value;
                    OnPropertyChanged(nameof(Image));
                }
            }
        }
    }
}
