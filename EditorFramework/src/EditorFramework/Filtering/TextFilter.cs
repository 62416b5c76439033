/*
 * Matches text against a space-separated list of words, comparing ordinally and ignoring case.
 * Each plain word must appear somewhere in the text, and each word prefixed with '!' must not
 * appear. Setting FilterText re-splits it into a set of Word values, which Filter then checks one
 * by one.
 */
namespace EditorFramework.Filtering
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class TextFilter
  {
    private struct Word
    {
      public string Text { get; }

      public bool Exclude { get; }

      public Word(string text)
      {
        // Every leading '!' is stripped, so "!!foo" becomes an excluded "foo". Exclude is set
        // whenever anything was stripped.
        Text = text.TrimStart('!');
        Exclude = Text.Length != text.Length;
      }

      public Word(Word other)
      {
        this.Text = other.Text;
        this.Exclude = other.Exclude;
      }

      public static implicit operator Word(string text)
      {
        return new Word(text);
      }

      public override int GetHashCode()
      {
        return Text.GetHashCode() + (Exclude ? 1 : 0);
      }

      public override bool Equals(object obj)
      {
        if (!(obj is Word))
          return false;

        Word other = (Word)obj;

        if (other.Text.Equals(this.Text))
          return other.Exclude.Equals(this.Exclude);
        return false;
      }
    }

    public string FilterText
    {
      get { return m_FilterText; }
      set
      {
        m_FilterText = value;
        UpdateWords();
      }
    }

    private string m_FilterText;
    private HashSet<Word> m_SubWords;

    public TextFilter(string filterText)
    {
      this.FilterText = filterText;
    }

    public TextFilter()
      : this(string.Empty)
    {
    }

    private void UpdateWords()
    {
      // Duplicate words collapse into one entry in the set. An empty or all-space filter leaves
      // the set empty, so Filter accepts any text.
      m_SubWords = new HashSet<Word>(FilterText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(str => new Word(str)));
    }

    public bool Filter(string text)
    {
      foreach (Word word in m_SubWords)
      {
        int index = text.IndexOf(word.Text, StringComparison.OrdinalIgnoreCase);
        // A lone "!" gives an excluded empty word. IndexOf of an empty string returns 0, so every
        // text is rejected.
        if ((index == -1 && !word.Exclude) || (index != -1 && word.Exclude))
          return false;
      }

      return true;
    }
  }
}
