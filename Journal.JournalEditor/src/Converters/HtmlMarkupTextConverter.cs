/*
 * Turns text with simple inline markup into a wrapping TextBlock for display. Convert first
 * replaces "<br>" with line breaks. A recursive parser then walks the text tag by tag, keeping a
 * stack of open tags and emitting a styled Run for each stretch of text between tags. The text is
 * accepted only when every close tag matches the innermost open tag and no tag is left open;
 * otherwise the whole raw string is shown in orange-red.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlnoTix;

namespace Journal.JournalEditor.Converters
{
    [ValueConversion(typeof(string), typeof(object))]
    public class HtmlMarkupTextConverter : IValueConverter
    {
        private Regex OpenTagFinder
        {
            get
            {
                return new Regex("<(\\w)+>");
            }
        }

        private Regex CloseTagFinder
        {
            get
            {
                return new Regex("</(\\w)+>");
            }
        }

        private List<String> TagStack { get; }

        private Dictionary<String, Action<Inline>> TagModifiers { get; }

        public HtmlMarkupTextConverter()
        {
            TagStack      = new List<string>();
            TagModifiers  = new Dictionary<String, Action<Inline>>();
            RegisterStringDecorators();
        }

        /// <summary>
        /// Only "b" and "i" have styling actions. The parser still accepts any other tag, but text
        /// under it is flagged when it is decorated.
        /// </summary>
        private void RegisterStringDecorators()
        {
            TagModifiers.Add("b", delegate(Inline inline) { inline.FontWeight = FontWeights.Bold; });
            TagModifiers.Add("i", delegate(Inline inline) { inline.FontStyle  = FontStyles.Italic; });
        }

        /// <summary>
        /// Returns false with no inline for empty text, so a tag at the very start, or two adjacent
        /// tags, adds no empty Run.
        /// </summary>
        private bool DecorateString(String str, List<String> tags, out Inline decoratedString)
        {
            if (String.IsNullOrEmpty(str))
            {
                decoratedString = null;
                return false;
            }

            decoratedString = new Run(str);
            // Tags are applied from the innermost open tag outward, so text inside "<b><i>" is
            // made italic and then bold.
            for (int tagIndex = tags.Count - 1; tagIndex >= 0; tagIndex--)
            {
                String        tag;
                Action<Inline> tagModifier;
                if (TagModifiers.TryGetValue(tag = tags[tagIndex], out tagModifier))
                {
                    tagModifier?.Invoke(decoratedString);
                }
                else
                {
                    // A tag without a registered action gives the Run a dark goldenrod background
                    // and posts a warning each time text under it is decorated.
                    decoratedString.Background = Brushes.DarkGoldenrod;
                    ToolFramework.Instance.MessageService.PostWarningMessage($"[HtmlMarkupTextConverter] Unregistered markup tag {tag}");
                }
            }

            return true;
        }

        private bool ParseHtml(String html, out List<Inline> inlines)
        {
            inlines = new List<Inline>();
            List<String> tagStack = new List<String>();
            // Parsing succeeds only if no tag is left open at the end, so "<b>hi" fails.
            return ParseHtml(html, tagStack, inlines) && tagStack.Count == 0;
        }

        /// <summary>
        /// Text before an open tag is styled with the tags open so far; the new tag joins the stack
        /// only afterwards.
        /// </summary>
        private bool PushTag(String remHtml, List<String> tagStack, string tagType, List<Inline> inlines)
        {
            Inline decoratedString;
            if (DecorateString(remHtml, tagStack, out decoratedString))
            {
                inlines.Add(decoratedString);
            }

            tagStack.Add(tagType);

            return true;
        }

        private bool PopTag(String remHtml, List<String> tagStack, string tagType, List<Inline> inlines)
        {
            // A close tag with nothing open, or one that does not match the innermost open tag as
            // in "<b></i>", fails the whole parse.
            if (tagStack.Count <= 0) return false;
            if (tagStack[tagStack.Count - 1] != tagType) return false;

            Inline decoratedString;
            if (DecorateString(remHtml, tagStack, out decoratedString))
            {
                inlines.Add(decoratedString);
            }

            tagStack.RemoveAt(tagStack.Count - 1);

            return true;
        }

        private bool ParseHtml(String remHtml, List<String> tagStack, List<Inline> inlines)
        {
            if (String.IsNullOrEmpty(remHtml)) return true;

            Match openTagMatch  = OpenTagFinder.Match(remHtml);
            Match closeTagMatch = CloseTagFinder.Match(remHtml);

            // A tag that is not found gets the string length as its index. Whichever tag comes
            // first wins, and when no tags are left both indexes equal the length and the final
            // branch runs.
            int openTagIndex  = openTagMatch.Success ? openTagMatch.Index : remHtml.Length;
            int closeTagIndex = closeTagMatch.Success ? closeTagMatch.Index : remHtml.Length;

            if (openTagIndex < closeTagIndex && openTagIndex < remHtml.Length)
            {
                String tagType = openTagMatch.Groups[1].Value;
                if (!PushTag(remHtml.Substring(0, openTagIndex), tagStack, tagType, inlines)) return false;

                // Example for "<b>hi</b>": the open tag at 0 pushes an empty prefix, so no Run is
                // added, and recursion continues on "hi</b>". There the close tag at 2 emits "hi"
                // in bold and pops the tag.
                int nextLoopHtmlStart = openTagIndex + openTagMatch.Value.Length;

                int remainingChars = remHtml.Length - nextLoopHtmlStart;
                if (remainingChars > 0) return ParseHtml(remHtml.Substring(nextLoopHtmlStart, remainingChars), tagStack, inlines);
                else                    return remainingChars == 0;
            }
            else if (closeTagIndex < openTagIndex && closeTagIndex < remHtml.Length)
            {
                String       tagType                = closeTagMatch.Groups[1].Value;
                if (!PopTag(remHtml.Substring(0, closeTagIndex), tagStack, tagType, inlines)) return false;

                int nextLoopHtmlStart = closeTagIndex + closeTagMatch.Value.Length;

                int remainingChars = remHtml.Length - nextLoopHtmlStart;
                if (remainingChars > 0) return ParseHtml(remHtml.Substring(nextLoopHtmlStart, remainingChars), tagStack, inlines);
                else                    return remainingChars == 0;
            }
            else
            {
                // Trailing text after the last tag gets a plain Run without the open tags' styles;
                // if tags are still open, the wrapper reports failure.
                inlines.Add(new Run(remHtml));
                return true;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            // Values that are not strings pass through unchanged.
            if (str == null) return value;

            TextBlock markupTextBlock = new TextBlock();
            markupTextBlock.TextWrapping = TextWrapping.Wrap;

            string htmlStr = str.Replace("<br>", Environment.NewLine);
            // An empty string gives an empty TextBlock.
            if (htmlStr.Length > 0)
            {
                List<Inline> inlines;
                if (ParseHtml(htmlStr, out inlines))
                {
                    markupTextBlock.Inlines.AddRange(inlines);
                }
                else
                {
                    // Just show the str in RED to indicate its invalid
                    markupTextBlock.Inlines.Add(new Run(str)
                    {
                        Foreground = Brushes.OrangeRed
                    });
                }
            }

            return markupTextBlock;
        }

        /// <summary>
        /// No conversion back to text is provided; null is returned.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
