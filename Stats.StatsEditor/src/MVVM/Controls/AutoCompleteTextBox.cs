/*
 * Completes typed text inline from a bound list of candidate strings. When the caret is at the end
 * of the text, each text change finds the first candidate that starts with the typed text,
 * ignoring case. The remaining characters of that candidate are appended and selected, so the next
 * keystroke replaces them. One flag turns suggesting off while the handler edits Text itself,
 * while a context menu is open, and from a Delete, Backspace or Ctrl-only key press until key-up.
 * On losing focus, new text is added to the list and the list is re-sorted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraLor;
using Xceed.Wpf.Toolkit;

namespace Stats.StatsEditor.MVVM.Controls
{
	public class AutoCompleteTextBox: AutoSelectTextBox
	{
		#region Public properties

		/// <summary>
		/// The list is used by reference: OnLostFocus adds to it directly, so the bound list itself
		/// grows. With the default null, GetFirstMatchSring returns the text unchanged and nothing
		/// is completed.
		/// </summary>
		public static readonly DependencyProperty AutoCompletionValuesProperty = DependencyProperty.Register(nameof(AutoCompletionValues), typeof(List<string>), typeof(AutoCompleteTextBox), new PropertyMetadata(null));

		public List<string> AutoCompletionValues
		{
			get => (List<string>)GetValue(AutoCompletionValuesProperty);
			set => SetValue(AutoCompletionValuesProperty, value);
		}

		#endregion

		/// <summary>
		/// When true, OnTextChanged returns at once; it is set around the handler's own edits and
		/// during deletion, Ctrl shortcuts and context-menu use.
		/// </summary>
		private bool isTextSuggestingDisabled;
		#region Constructor(s)

		public AutoCompleteTextBox(): base()
		{
			TextChanged += OnTextChanged;
		    this.KeyDown += OnKeyDown;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
		    if (e.Key == Key.Return || e.Key == Key.Tab)
		    {
		        // On Return or Tab, text that equals a candidate apart from case takes that
		        // candidate's casing, e.g. with candidates ["Sword"] typed "sword" becomes
		        // "Sword"; a mere prefix such as "sw" is left as it is.
		        string firstMatchSring = GetFirstMatchSring(Text);
		        if (string.Equals(firstMatchSring, Text, System.StringComparison.CurrentCultureIgnoreCase))
		        {
		            Text = firstMatchSring;
		        }
		    }
        }

		#endregion

		protected override void OnContextMenuOpening(ContextMenuEventArgs e)
		{
			// Suggestions stay off while the menu is open, so edits made from it are not
			// completed.
			isTextSuggestingDisabled = true;
			base.OnContextMenuOpening(e);
		}

		protected override void OnContextMenuClosing(ContextMenuEventArgs e)
		{
			base.OnContextMenuClosing(e);
			isTextSuggestingDisabled = false;
		}

		#region Event handler(s)
		private void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			if (isTextSuggestingDisabled) return;
			// Only typing at the end is completed; edits in the middle of the text are left alone.
			if (SelectionStart != Text.Length) return;

			// Assigning Text below raises TextChanged again; the flag makes that nested call
			// return instead of recursing.
			isTextSuggestingDisabled = true;

			string firstMatchSring = GetFirstMatchSring(Text) ?? Text;
			int length = Text.Length;
			int firstMatchStringLength = firstMatchSring.Length;
			if (length > 0)
			{
				// Keeps the user's typed prefix and appends the rest of the match: with
				// ["Strength"] and "str", Text becomes "strength", SelectionStart 3,
				// SelectionLength 5 (the "ength" part).
				Text += firstMatchSring.Substring(length);
			}
			else
			{
				// Empty text matches every candidate under StartsWith, so the first list entry is
				// filled in and selected from position 0.
				Text = firstMatchSring;
			}

			SelectionStart = length;
			// With no match the fallback equals Text, so the count is 0 and nothing is selected.
			int cnt = firstMatchStringLength - length;
			SelectionLength = cnt;

			isTextSuggestingDisabled = false;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs args)
		{
			// Without this, deleting a selected suggestion would re-trigger completion and put it
			// straight back; the flag is cleared on key-up.
			if (args.Key == Key.Delete || args.Key == Key.Back || Keyboard.Modifiers == ModifierKeys.Control)
			{
				isTextSuggestingDisabled = true;
			}

			base.OnPreviewKeyDown(args);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// Re-enables suggesting after every key release, ending the suppression set in
			// OnPreviewKeyDown.
			isTextSuggestingDisabled = false;
		}

		/// <summary>
		/// Returns the first candidate in list order that starts with text under an ordinal
		/// case-insensitive comparison, or text itself when there is no list or no match.
		/// </summary>
		private string GetFirstMatchSring(string text)
		{
			return AutoCompletionValues?.FirstOrDefault(str => str.StartsWith(text, System.StringComparison.OrdinalIgnoreCase))
				?? text;
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			// Adds only non-empty text not already present (invariant culture, ignoring case),
			// then re-orders the list; list order decides which candidate GetFirstMatchSring
			// returns first.
			if (!string.IsNullOrEmpty(Text) && AutoCompletionValues != null && !AutoCompletionValues.Contains(Text, StringComparer.Create(CultureInfo.InvariantCulture, true)))
			{
				AutoCompletionValues.Add(Text);
				AutoCompletionValues.SortBy(string.Compare);
			}
		}

		#endregion
	}
}
