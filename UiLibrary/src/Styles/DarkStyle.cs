/*
 * Supplies fixed colors for every IStyle member through one shared instance. Each property builds
 * its Color from three components, which makes it fully opaque, and returns the same value on
 * every call. Many members share a value, so the groups noted below change together only if edited
 * together.
 */
using System.Drawing;

namespace UiLibrary.Styles
{
    /// <summary>
    /// The dark color scheme.
    /// </summary>
    public sealed class DarkStyle : IStyle
    {
        /// <summary>
        /// Shared singleton; the private constructor prevents other instances.
        /// </summary>
        public static DarkStyle Instance { get; } = new DarkStyle();

        private DarkStyle()
        {
        }

        /// <summary>
        /// The active and inactive effect borders and both sub-window header gradient starts return
        /// one value, so active and inactive states look alike in this scheme.
        /// </summary>
        public Color ActiveEffectBorderColor => Color.FromArgb(0,122,204);
        public Color ActiveSubWindowHeaderGradientBeginColor => Color.FromArgb(0,122,204);
        /// <summary>
        /// The attribute and attribute list backgrounds match SubWindowListBackColor.
        /// </summary>
        public Color AttributeBackColor => Color.FromArgb(37,37,38);
        public Color AttributeListBackColor => Color.FromArgb(37,37,38);
        /// <summary>
        /// Every separator and splitter color in this class returns this same value, so tool strip
        /// separators drawn by DarkThemeRenderer match the module, phase and track separators.
        /// </summary>
        public Color AttributeSeparatorColor => Color.FromArgb(28,28,28);
        /// <summary>
        /// Attribute, component and general text colors share one value, and the two disabled text
        /// colors share another.
        /// </summary>
        public Color AttributeTextColor => Color.FromArgb(220,220,220);
        public Color BaseBorderColor => Color.FromArgb(63,63,70);
        /// <summary>
        /// Check box selection, menu hover, and the selected module, track header and tree node
        /// backgrounds all return one value, so hovered and pressed tool strip buttons look the
        /// same.
        /// </summary>
        public Color CheckBoxSelectedBackColor => Color.FromArgb(62,62,66);
        public Color ComponentTextColor => Color.FromArgb(220,220,220);
        public Color DisabledAttributeTextColor => Color.FromArgb(110,110,110);
        public Color DisabledTextForeColor => Color.FromArgb(110,110,110);
        /// <summary>
        /// Effect, module stack, sub-window, tab, tool strip, track group and tracks backgrounds
        /// share this value, so these areas blend together.
        /// </summary>
        public Color EffectBackColor => Color.FromArgb(45,45,48);
        public Color EffectBorderFarColor => Color.FromArgb(63,63,70);
        public Color EffectEditorBackColor => Color.FromArgb(45,45,48);
        public Color EffectTabBackColor => Color.FromArgb(45,45,48);
        public Color EffectTabsPanelGradientBeginColor => Color.FromArgb(45,45,48);
        public Color EffectTabsPanelGradientEndColor => Color.FromArgb(45,45,48);
        public Color GraphAttributeAxisColor => Color.FromArgb(130,130,130);
        public Color GraphAttributeGridColor => Color.FromArgb(60,60,60);
        public Color GraphAttributeLargeGridColor => Color.FromArgb(80,80,80);
        public Color GraphAxisSeparatorColor => Color.FromArgb(130,130,130);
        public Color InactiveEffectBorderColor => Color.FromArgb(0,122,204);
        public Color InactiveSubWindowHeaderGradientBeginColor => Color.FromArgb(0,122,204);
        public Color MenuBorderColor => Color.FromArgb(63,63,70);
        public Color MenuSubItemSelectedBackColor => Color.FromArgb(62,62,66);
        public Color ModuleSeparatorColor => Color.FromArgb(28,28,28);
        public Color ModuleStackBackColor => Color.FromArgb(45,45,48);
        public Color PhaseSeparatorColor => Color.FromArgb(28,28,28);
        public Color PreviewerAtmosphereClearColor => Color.FromArgb(64,64,64);
        public Color ReorderingLineColor => Color.FromArgb(255,200,0);
        public Color RequiredModuleBookmarkColor => Color.FromArgb(200,60,60);
        public Color SelectedModuleBackColor => Color.FromArgb(62,62,66);
        public Color SelectedTextForeColor => Color.FromArgb(255,255,255);
        public Color SelectedTrackHeaderBackColor => Color.FromArgb(62,62,66);
        public Color SubWindowBackColor => Color.FromArgb(45,45,48);
        public Color SubWindowHeaderGradientEndColor => Color.FromArgb(45,45,48);
        public Color SubWindowListBackColor => Color.FromArgb(37,37,38);
        /// <summary>
        /// The search box and the track group id text box share a background value.
        /// </summary>
        public Color SubWindowSearchBackColor => Color.FromArgb(51,51,55);
        public Color SubWindowSplitterColor => Color.FromArgb(28,28,28);
        public Color SubWindowTabBackColor => Color.FromArgb(45,45,48);
        public Color SubWindowTabsPanelBackColor => Color.FromArgb(45,45,48);
        public Color TextForeColor => Color.FromArgb(220,220,220);
        public Color TimeIndicatorColor => Color.FromArgb(255,0,0);
        public Color ToolStripBackColor => Color.FromArgb(45,45,48);
        public Color ToolStripButtonBorderColor => Color.FromArgb(63,63,70);
        public Color TrackGroupBackColor => Color.FromArgb(45,45,48);
        public Color TrackGroupHeaderIdTextBoxBackColor => Color.FromArgb(51,51,55);
        public Color TrackGroupHeaderSeparatorFarColor => Color.FromArgb(28,28,28);
        public Color TrackGroupHeaderSeparatorMiddleColor => Color.FromArgb(28,28,28);
        public Color TrackGroupHeaderSeparatorNearColor => Color.FromArgb(28,28,28);
        public Color TrackHeaderSeparatorColor => Color.FromArgb(28,28,28);
        public Color TrackSeparatorColor => Color.FromArgb(28,28,28);
        public Color TracksBackColor => Color.FromArgb(45,45,48);
        public Color TreeViewNodeSelectedBackColor => Color.FromArgb(62,62,66);
    }
}
