/*
 * Shows a resource reference, stored in a string property, as the resource's name followed by a
 * down arrow, and lets the user pick another resource from a drop-down. The stored string is
 * parsed into a name and a Guid in the constructor and again in Update. A click opens a drop-down
 * shared by all views of the same resource type. When it closes, its Closed event writes the new
 * choice back as a single string through a command. The drawn name's width is measured once and
 * cached until the selection changes; that width places both the highlight box and the arrow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using BelraLor.Helpers;
using DortaLor;
using ModuleAttribute = QuaroDex.DataLayer.Module.ModuleAttribute;
using AlnoTix;
using ResourceSelectorPlugin;
using UiLibrary.Commands;
using UiLibrary.Properties;
using UiLibrary.Styles;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    /// <summary>
    /// The type parameter limits both the drop-down's list and the cast of the current resource to
    /// that resource type.
    /// </summary>
    public class ResourcePropertyView<TResource> : AttributeListItem where TResource:Resource
    {
        #region Private Members

        private const int ArrowLeftMargin = 6;

        private const int ArrowTopMargin = 3;

        /// <summary>
        /// Static, so one drop-down exists per closed TResource type and is reused by every view of
        /// that type. Each view subscribes to its Closed event only while it has the drop-down
        /// open.
        /// </summary>
        private static ResourceSelectorDropDown<TResource> resourceDropDown;

        /// <summary>
        /// Measured name size, valid only while useCachedNameLength is true.
        /// </summary>
        private SizeF cachedNameSize;

        private bool useCachedNameLength;

        /// <summary>
        /// Guid.Empty means no resource is selected, and OnClick then shows no active resource.
        /// </summary>
        private Guid resourceId;

        #endregion

        #region Public Interface

        public ResourcePropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : base(attributeList, moduleAttribute)
        {
            Guid resourceId;
            string resourceName;
            var data = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            // The stored value must parse as a name and an id. On failure the error is posted to
            // the message service, if there is one, and the id and name keep their defaults.
            if (PropertyDataHelper.ParseResourceNameAndId(data.Value, out resourceName, out resourceId))
            {
                ResourceId = resourceId;
                ResourceName = resourceName;
            }
            else
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("[QuaroDex] Property contain incorrect data: {0}. Correct format is: ResourceName <ResourceId>", data.Value));
            }
        }

        #endregion

        #region Private Implementation

        private SizeF NameSize
        {
            get
            {
                // Measuring needs a Graphics from the container, so it is done on first use. The
                // result is reused until DropDownOnClosed clears the flag after a new selection.
                if (!useCachedNameLength)
                {
                    using (var graphics = container.CreateGraphics())
                    {
                        using (var displayFont = new Font("Segoe UI", 8))
                        {
                            using (var str = new StringFormat
                            {
                                Alignment = StringAlignment.Near,
                                LineAlignment = StringAlignment.Center,
                                Trimming = StringTrimming.EllipsisCharacter,
                                FormatFlags = StringFormatFlags.LineLimit
                            })
                            {
                                // Measured within the item's current size, with the same font and
                                // format Draw uses, so the width matches the drawn text.
                                cachedNameSize = graphics.MeasureString(ResourceName, displayFont, new SizeF(Bounds.Width, Bounds.Height), str);
                            }
                        }
                    }
                    useCachedNameLength = true;
                }
                return cachedNameSize;
            }
        }

        /// <summary>
        /// Returns a down arrow image that is colored according to the state of the resource property.
        /// </summary>
        private Image Arrow
        {
            get
            {
                // Muted owners always get the dark arrow. Otherwise a non-null Control selects the
                // light arrow, matching the highlighted text color in Draw.
                if (CurrentModuleAttribute.Owner.IsMuted)
                {
                    return Resources.DownArrowVeryDarkGrayMostlyBlack;
                }
                else
                {
                    if (Control == null)
                    {
                        return Resources.DownArrow;
                    }
                    else
                    {
                        return Resources.DownArrowVeryLightGrayMostlyWhite;
                    }
                }
            }
        }

        private Guid ResourceId
        {
            get
            {
                return resourceId;
            }
            set
            {
                resourceId = value;
            }
        }

        private string ResourceName
        {
            get;
            set;
        }

        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            if (Bounds.IsEmpty)
            {
                return;
            }

            using (var font = new Font("Segoe UI", 8))
            {
                using (var stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.LineLimit
                })
                {
                    // Text color follows the same three states as the arrow: disabled when muted,
                    // the selected color while Control is set, and the normal color otherwise.
                    using (var textBrush = new SolidBrush(CurrentModuleAttribute.Owner.IsMuted ? StyleManager.CurrentStyle.DisabledAttributeTextColor : (Control != null ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.AttributeTextColor)))
                    {
                        if (Control != null)
                        {
                            // The highlight box covers the name, the arrow and a margin on each
                            // side. For a name 50 wide and an arrow 9 wide, it is 50 + 9 + 12 = 71
                            // pixels wide.
                            var rectangle = new Rectangle(Bounds.Left, Bounds.Top, (int)NameSize.Width + Arrow.Width + ArrowLeftMargin * 2, Bounds.Height);
                            using (var backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.ModuleStackBackColor))
                            {
                                graphics.FillRectangle(backgroundBrush, rectangle);
                            }
                            using (var pen = new Pen(StyleManager.CurrentStyle.ActiveEffectBorderColor))
                            {
                                graphics.DrawRectangle(pen, rectangle);
                            }
                        }

                        graphics.DrawString(ResourceName, font, textBrush, new RectangleF(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height), stringFormat);
                    }
                }
            }

            // The arrow is drawn after the text, just past the measured name plus a margin, and
            // shifted down by ArrowTopMargin.
            graphics.DrawImage(Arrow, new RectangleF(Bounds.Left + NameSize.Width + ArrowLeftMargin, Bounds.Top + ArrowTopMargin, Arrow.Width, Arrow.Height));
        }

        /// <summary>
        /// Opens the shared drop-down of this resource type at the mouse, showing the current
        /// resource.
        /// </summary>
        public override void OnClick(Point location)
        {
            // Created lazily on the first click of any view of this resource type.
            if (resourceDropDown == null)
            {
                resourceDropDown = new ResourceSelectorDropDown<TResource>();
            }
            // An empty id shows no active resource. The as-cast also yields null for a resource
            // that is not a TResource.
            resourceDropDown.ActiveResource = ResourceId != Guid.Empty ? ResourceManager.Instance.GetResource(ResourceId) as TResource : null;
            // Subscribed at each opening and removed in DropDownOnClosed, so only the view that
            // opened the shared drop-down receives its result.
            resourceDropDown.Closed += DropDownOnClosed;
            resourceDropDown.Show(container, System.Windows.Forms.Cursor.Position);
            base.OnClick(location);
        }

        private void DropDownOnClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            resourceDropDown.Closed -= DropDownOnClosed;
            // No selection in the drop-down maps to Guid.Empty, so clearing the resource counts as
            // a change from any set id.
            var newResourceId = resourceDropDown.ActiveResource?.GUID ?? Guid.Empty;

            if (ResourceId != newResourceId)
            {
                ResourceId = newResourceId;
                ResourceName = resourceDropDown.ActiveResource?.Name ?? string.Empty;
                // The name changed, so the cached width is dropped and remeasured on the next
                // draw.
                useCachedNameLength = false;
                var view = (DocumentView)container.View;
                // The name and id are written back as one string built by the helper, through the
                // document's command system.
                view.WorkingDocument.Commands.Do(new ModifyModuleAttributeStringValueCommand(CurrentModuleAttribute, PropertyDataHelper.GetResourceString(ResourceName, ResourceId)));
            }
            container.Invalidate();
        }

        /// <summary>
        /// Reloads the name and id from the stored string before the base update, using the same
        /// parse and error report as the constructor.
        /// </summary>
        public override void Update()
        {
            Guid resourceId;
            string resourceName;
            var data = CurrentModuleAttribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            if (PropertyDataHelper.ParseResourceNameAndId(data.Value, out resourceName, out resourceId))
            {
                ResourceId = resourceId;
                ResourceName = resourceName;
            }
            else
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("[QuaroDex] Property contain incorrect data: {0}. Correct format is: ResourceName <ResourceId>", data.Value));
            }

            base.Update();
        }
        #endregion
    }
}
