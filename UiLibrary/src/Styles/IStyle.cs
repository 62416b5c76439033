/*
 * Declares the named colors that styled controls paint with, each get-only so callers can read
 * them but not change them. Code reaches the active set through StyleManager.CurrentStyle, and
 * DarkStyle implements every member, so a member added here must be added to each implementation.
 */
using System.Drawing;

namespace UiLibrary.Styles
{
    /// <summary>
    /// Colors the editors paint their controls with.
    /// </summary>
    public interface IStyle
    {
        Color ActiveEffectBorderColor { get; }

        Color ActiveSubWindowHeaderGradientBeginColor { get; }

        Color AttributeBackColor { get; }

        Color AttributeListBackColor { get; }

        Color AttributeSeparatorColor { get; }

        Color AttributeTextColor { get; }

        Color BaseBorderColor { get; }

        /// <summary>
        /// Also the pressed and checked button color in DarkThemeRenderer.
        /// </summary>
        Color CheckBoxSelectedBackColor { get; }

        Color ComponentTextColor { get; }

        Color DisabledAttributeTextColor { get; }

        /// <summary>
        /// Text color of disabled tool strip and menu items.
        /// </summary>
        Color DisabledTextForeColor { get; }

        Color EffectBackColor { get; }

        Color EffectBorderFarColor { get; }

        Color EffectEditorBackColor { get; }

        Color EffectTabBackColor { get; }

        Color EffectTabsPanelGradientBeginColor { get; }

        Color EffectTabsPanelGradientEndColor { get; }

        Color GraphAttributeAxisColor { get; }

        Color GraphAttributeGridColor { get; }

        Color GraphAttributeLargeGridColor { get; }

        Color GraphAxisSeparatorColor { get; }

        Color InactiveEffectBorderColor { get; }

        Color InactiveSubWindowHeaderGradientBeginColor { get; }

        /// <summary>
        /// Border drawn around menus and drop-downs.
        /// </summary>
        Color MenuBorderColor { get; }

        /// <summary>
        /// Hover and press color for menu items, and hover color for tool strip buttons.
        /// </summary>
        Color MenuSubItemSelectedBackColor { get; }

        Color ModuleSeparatorColor { get; }

        Color ModuleStackBackColor { get; }

        Color PhaseSeparatorColor { get; }

        Color PreviewerAtmosphereClearColor { get; }

        Color ReorderingLineColor { get; }

        Color RequiredModuleBookmarkColor { get; }

        Color SelectedModuleBackColor { get; }

        Color SelectedTextForeColor { get; }

        Color SelectedTrackHeaderBackColor { get; }

        Color SubWindowBackColor { get; }

        Color SubWindowHeaderGradientEndColor { get; }

        Color SubWindowListBackColor { get; }

        Color SubWindowSearchBackColor { get; }

        /// <summary>
        /// Also draws tool strip and menu separators.
        /// </summary>
        Color SubWindowSplitterColor { get; }

        Color SubWindowTabBackColor { get; }

        Color SubWindowTabsPanelBackColor { get; }

        /// <summary>
        /// Text of enabled menu items, drop-down arrows, and the brush an InPlaceTextEditor takes
        /// when it is created.
        /// </summary>
        Color TextForeColor { get; }

        Color TimeIndicatorColor { get; }

        /// <summary>
        /// Background and border of tool strips, menus, drop-downs and their image margins.
        /// </summary>
        Color ToolStripBackColor { get; }

        /// <summary>
        /// Border of highlighted menu items and tool strip buttons.
        /// </summary>
        Color ToolStripButtonBorderColor { get; }

        Color TrackGroupBackColor { get; }

        Color TrackGroupHeaderIdTextBoxBackColor { get; }

        Color TrackGroupHeaderSeparatorFarColor { get; }

        Color TrackGroupHeaderSeparatorMiddleColor { get; }

        Color TrackGroupHeaderSeparatorNearColor { get; }

        Color TrackHeaderSeparatorColor { get; }

        Color TrackSeparatorColor { get; }

        Color TracksBackColor { get; }

        Color TreeViewNodeSelectedBackColor { get; }
    }
}
