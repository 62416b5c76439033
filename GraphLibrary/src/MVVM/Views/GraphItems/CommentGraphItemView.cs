/*
 * Graph item view for comments that looks up three template parts: a caption, a body and a size
 * grip. It reports each part the template lacks through the tool framework's message service. It
 * also reports the caption's area in view coordinates, using the item's position and the caption's
 * rendered size.
 */
using System.Windows;
using AlnoTix;

namespace GraphLibrary.MVVM.Views.GraphItems
{
    public class CommentGraphItemView : GraphItemView
    {
        #region Template Parts

        /// <summary>
        ///     Part.
        ///     The caption that should be displayed in the item.
        /// </summary>
        private FrameworkElement caption;
        /// <summary>
        /// Takes its top-left from the presenter-based Bounds and its size from the caption's
        /// ActualWidth and ActualHeight. It reads the caption field, so it depends on
        /// OnApplyTemplate having found that part.
        /// </summary>
        public Rect CaptionBounds => new Rect(Bounds.TopLeft, new Size(caption.ActualWidth, caption.ActualHeight));

        private FrameworkElement body;
        private FrameworkElement sizeGrip;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part only posts an error and the method goes on; the field then stays
            // null.
            caption = (FrameworkElement)GetTemplateChild("PART_CommentGraphItemCaption");
            
            if (caption == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("CommentGraphItemView doesn't have PART_CommentGraphItemCaption");
            }
            
            body = (FrameworkElement)GetTemplateChild("PART_CommentGraphItemBody");

            if (body == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("CommentGraphItemView doesn't have PART_CommentGraphItemBody");
            }

            sizeGrip = (FrameworkElement)GetTemplateChild("PART_CommentGraphItemSizeGrip");

            if (sizeGrip == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("CommentGraphItemView doesn't have PART_CommentGraphItemSizeGrip");
            }
        }

        #endregion
    }
}
