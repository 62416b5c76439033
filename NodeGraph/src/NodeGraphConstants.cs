/*
 * Holds the shared sizes, fonts, text formats and default colours used to lay out and draw nodes.
 * Each display format has a matching measure format: the display one trims overflowing text with
 * an ellipsis, and the measure one doesn't trim, so measuring reports the text's full width.
 */
using System.Drawing;

namespace NodeGraph
{
    /// <summary>
    /// A placeholder for Node Graph Constant values such as sizes, and rendering colors.
    /// </summary>
    public static class NodeGraphConstants
    {
        /// <summary>
        /// Height of the title band, which is also the whole height of a collapsed node. Title
        /// measurements are capped at 150 wide.
        /// </summary>
        public const int  NodeTitleHeight           = 24;
        public const int  TitleMaximumWidth         = 150;

        /// <summary>
        /// Diameter of a connector circle and the minimum height of each connector row. The offset
        /// is the vertical gap added between consecutive rows.
        /// </summary>
        public const int  NodeConnectorHeight       = 12;
        public const int  NodeConnectorOffset       = 8;

        /// <summary>
        /// Lower bound on node width. Connector names are measured within, and capped at, 250 wide.
        /// The spacing is added between the widest input and output name widths.
        /// </summary>
        public const int  NodeMinimumWidth          = 96;
        public const int  NodeConnectorMaxWidth     = 250;
        public const int  NodeInputOutputSpacing    = 0;

        public const int  NodeTopOffset             = 12;
        public const int  NodeBottomOffset          = 12;

        /// <summary>
        /// Side length of the square that node images are rescaled to and drawn at.
        /// </summary>
        public const int  NodeImageSize             = 96;

        public const float NodeBorderThickness      = 2.0f;
        public const float ConnectionThickness      = 2.0f;

        /// <summary>
        /// Diameter of each rounded-corner arc of a node outline.
        /// </summary>
        public const int  NodeCornerSize            = 12;

        /// <summary>
        /// Bold version of the system caption font, created once and shared by every title drawn.
        /// </summary>
        public static Font TitleFont                = new Font(SystemFonts.CaptionFont, FontStyle.Bold);

        /// <summary>
        /// Centres a single-line title in its rectangle and ends it with an ellipsis when it is too
        /// wide.
        /// </summary>
        public readonly static StringFormat TitleStringFormat
            = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip)
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
            };

        /// <summary>
        /// Same alignment as the title format but without trimming, so measuring gives the
        /// untrimmed width.
        /// </summary>
        public readonly static StringFormat TitleMeasureStringFormat
            = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip)
            {
                Alignment = TitleStringFormat.Alignment,
                LineAlignment = TitleStringFormat.LineAlignment,
                Trimming = StringTrimming.None,
            };

        public readonly static StringFormat InputStringFormat 
            = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip) 
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.EllipsisCharacter,
            };

        /// <summary>
        /// Copies the title format's centred alignment rather than the near alignment of
        /// InputStringFormat.
        /// </summary>
        public readonly static StringFormat InputMeasureStringFormat 
            = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip) 
            {
                Alignment = TitleStringFormat.Alignment,
                LineAlignment = TitleStringFormat.LineAlignment,
                Trimming = StringTrimming.None,
            };

        public readonly static StringFormat OutputStringFormat = new
            StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip) 
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.EllipsisCharacter,
            };

        public readonly static StringFormat OutputMeasureStringFormat 
            = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip) 
            {
                Alignment = TitleStringFormat.Alignment,
                LineAlignment = TitleStringFormat.LineAlignment,
                Trimming = StringTrimming.None,
            };

        /// <summary>
        /// The default color to render nodes with if it isn't specified.
        /// </summary>
        public static Color DefaultNodeColor { get; set; }

        /// <summary>
        /// The default connection color to render node connections with if it isn't specified.
        /// </summary>
        public static Color DefaultConnectionColor { get; set; }

        /// <summary>
        /// Sets the defaults once before first use. DefaultConnectionColor is also used for
        /// connected connectors and for every connection line.
        /// </summary>
        static NodeGraphConstants()
        {
            DefaultNodeColor       = Color.Gray;
            DefaultConnectionColor = Color.DarkOrange;
        }
    }
}
