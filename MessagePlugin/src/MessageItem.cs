/*
 * Holds one message row for the panel: its time, type, category, text, source details and a repeat
 * count, plus the display strings and brushes a view reads from it. ShortMessage gives the first
 * line with the count appended, FullMessage the detail text, and TextColor and CategoryColor pick
 * a brush from the static palette by type and by category.
 */
using System;
using AlnoTix;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace MessagePlugin
{
  public class MessageItem
  {
    /// <summary>
    /// Each palette property builds a new brush on every read, so callers never share one instance.
    /// </summary>
    public static SolidColorBrush WarningColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(225, 190, 0));
    public static SolidColorBrush ErrorColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(System.Drawing.Color.OrangeRed.R, System.Drawing.Color.OrangeRed.G, System.Drawing.Color.OrangeRed.B));
    public static SolidColorBrush SystemColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(160, 160, 160));
    public static SolidColorBrush InfoColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 230, 230));

    public static SolidColorBrush CodeColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 156, 255));
    public static SolidColorBrush ArtColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 170, 0));
    public static SolidColorBrush DesignColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 75, 39));
    public static SolidColorBrush AnimColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(24, 201, 36));
    public static SolidColorBrush ScriptColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 255));
    public static SolidColorBrush SoundColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(229, 229, 29));
    public static SolidColorBrush GenomeColor => new SolidColorBrush(System.Windows.Media.Color.FromRgb(142, 28, 229));

    public String Time { get; set; }
    public EMessageType Type { get; set; }
    public EMessageCategory Category { get; set; }
    public String Message { get; set; }
    public String ExtraInfo { get; set; }
    public Int32 Count { get; set; }

    public MessageItem()
    {
      // A new item counts as one occurrence; ShortMessage adds a suffix only once Count exceeds
      // one.
      Count = 1;
      Category = default(EMessageCategory);
    }

    public String ShortMessage
    {
      get
      {
        String msg;
        Int32 idx = Message.IndexOf('\n');
        if( idx >= 0 && idx < Message.Length )
        {
          msg = Message.Substring(0, idx);
        }
        else
        {
          msg = Message;
        }

        if (Count > 1)
        {
          msg += String.Format(" x{0}", Count.ToString());
        }
        return msg;
      }
    }
    public String FullMessage
    {
      get
      {
        // Message, a blank line, then Category and Count lines, then ExtraInfo; an empty ExtraInfo
        // leaves the text ending in a line break.
        return Message + Environment.NewLine + 
          Environment.NewLine + "Category: "  + Category + Environment.NewLine + 
          "Count: " + Count + Environment.NewLine + 
          ExtraInfo;
      }
    }


    public Brush TextColor
    {
      get
      {
        // Info and any type not listed fall back to InfoColor.
        switch( Type )
        {
          case EMessageType.Warning: return WarningColor;
          case EMessageType.Error: return ErrorColor;
          case EMessageType.System: return SystemColor;
          default: return InfoColor;
        }
      }
    }

    public Brush CategoryColor
    {
      get
      {
        // Any category not listed shares InfoColor with plain text.
        switch( Category )
        {
          case EMessageCategory.Code: return CodeColor;
          case EMessageCategory.Art: return ArtColor;
          case EMessageCategory.Design: return DesignColor;
          case EMessageCategory.Animation: return AnimColor;
          case EMessageCategory.Script: return ScriptColor;
          case EMessageCategory.Sound: return SoundColor;
          case EMessageCategory.Genome: return GenomeColor;
          default: return InfoColor;
        }
      }
    }

  }
}
