/*
 * Shows an image in greyscale while it is disabled and in colour while it is enabled. A static
 * constructor attaches a callback to IsEnabled changes for this type only. On disable, the
 * callback reloads the bitmap from the source's URI, shows a Gray32Float conversion of it, and
 * masks that with the colour bitmap so transparency survives. On enable, it unwraps the converted
 * bitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;


namespace BelraLor
{
    public class AutoGreyableImage : Image
    {
        static AutoGreyableImage()
        {
            // The default stays true, so the callback runs only when IsEnabled moves away from or
            // back to true.
            IsEnabledProperty.OverrideMetadata(typeof(AutoGreyableImage), new FrameworkPropertyMetadata(true, OnAutoGreyScaleImageIsEnabledPropertyChanged));
        }

        private static void OnAutoGreyScaleImageIsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            AutoGreyableImage image = source as AutoGreyableImage;
            bool value = Convert.ToBoolean(args.NewValue);

            // An image that is disabled before its Source is set is not greyed, because a null
            // Source skips all the work here.
            if (image != null && image.Source != null)
            {
                if(!value)
                {
                    // Disabled, apply the greyscale effect
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    // Source.ToString() must give an absolute URI string, because the Uri(string)
                    // constructor rejects relative text.
                    bitmapImage.UriSource = new Uri(image.Source.ToString());
                    bitmapImage.EndInit();

                    //here we set image.Source to greyscale
                    image.Source = new FormatConvertedBitmap(bitmapImage, PixelFormats.Gray32Float, null, 0);
                    // use the original image as opacity mask to keep its transparency
                    image.OpacityMask = new ImageBrush(bitmapImage);
                }
                else if (image.Source is FormatConvertedBitmap greyBitmap)
                {
                    // Enabled, revert source and remove opacity mask
                    image.Source = greyBitmap.Source;
                    // The restored source is the reloaded BitmapImage, not the object that was in
                    // Source before the image was disabled.
                    image.OpacityMask = null;
                }
            }
        }
    }
}
