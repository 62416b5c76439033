/*
 * Helpers for the plugin's WPF views and property grid. ElementToBoolConverter turns any non-null
 * value into true. HighlightTextConverter builds a TextBlock in which the case-insensitive matches
 * of a search term are bold on yellow. ExtensionMethods adds removal by predicate for
 * ObservableCollection and equality tests that tolerate null. It also has CheckDefaultValue, which
 * compares a grid property's current value with its DefaultValueAttribute and styles the row with
 * a regular or bold font on one of two background colours.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Security;
using System.Drawing;
using VisualHint.SmartPropertyGrid;

namespace EoCPluginCSharp
{
    [ValueConversion(typeof(object), typeof(bool))]
    public class ElementToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null;
        }

        /// <summary>
        /// Returns null, so the converter only works one way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public static class ExtensionMethods
    {
        public static int RemoveAll<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // The matches are copied into a list first, because removing items while the Where
            // query is still enumerating the collection would throw.
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            // Counts the matches, not the successful removals.
            return itemsToRemove.Count;
        }
        /// <summary>
        /// Null and empty count as the same: "" against null is true, and "a" against null is
        /// false. Non-empty strings compare ordinally and case-sensitively.
        /// </summary>
        public static bool StringsAreNullOrEmptyOrEqual(this String x, String y)
        {
            if (String.IsNullOrEmpty(x))
            {
                return String.IsNullOrEmpty(y);
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Not an extension method, because it has no this parameter; the type's own Equals
        /// override decides equality.
        /// </summary>
        public static bool ObjectsAreNullOrEqual(Object x, Object y)
        {
            if (x == null)
            {
                return y == null;
            }

            return x.Equals(y);
        }

        public static void CheckDefaultValue(this PropertyEnumerator propEnum)
        {
            // A row with no value object is left exactly as it is.
            if (propEnum.Property.Value == null)
            {
                return;
            }

            var defaultValue = propEnum.Property.Value.GetAttribute(typeof(System.ComponentModel.DefaultValueAttribute)) as System.ComponentModel.DefaultValueAttribute;
            // Properties that have no DefaultValueAttribute keep whatever style they already have.
            if (defaultValue != null)
            {
                var description = defaultValue.Value;
                var currentValue = propEnum.Property.Value.GetValue();
                // Non-null values use Equals, so boxed value types compare by value, such as 0
                // against 0.
                if (description != null && currentValue != null && description.Equals(currentValue))
                {
                    SetDefaultValueStyle(propEnum);
                }
                else if (description == null && currentValue == null)
                {
                    SetDefaultValueStyle(propEnum);
                }
                else
                {
                    ICollection collection;
                    if (description == null)
                    {
                        // With a default of null, an empty collection still counts as default:
                        // DefaultValue(null) with an empty list gets the regular style, while one
                        // with items gets the bold style.
                        collection = currentValue as ICollection;
                        if (collection != null && collection.Count == 0)
                        {
                            SetDefaultValueStyle(propEnum);
                        }
                        else
                        {
                            SetNonDefaultValueStyle(propEnum);
                        }
                    }
                    else
                    {
                        collection = description as ICollection;
                        if (collection != null && collection.Count == 0)
                        {
                            SetDefaultValueStyle(propEnum);
                        }
                        else
                        {
                            SetNonDefaultValueStyle(propEnum);
                        }
                    }
                }
            }
        }

        private static void SetDefaultValueStyle(PropertyEnumerator propEnum)
        {
            // The Font(Font, FontStyle) constructor keeps the family and size and changes only the
            // style.
            propEnum.Property.Value.Font = new Font(propEnum.Property.Value.Font, System.Drawing.FontStyle.Regular);
            propEnum.Property.Value.BackColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
        }

        private static void SetNonDefaultValueStyle(PropertyEnumerator propEnum)
        {
            propEnum.Property.Value.BackColor = System.Drawing.Color.FromArgb(255, 57, 88, 47);
            propEnum.Property.Value.Font = new Font(propEnum.Property.Value.Font, System.Drawing.FontStyle.Bold);
        }
    }

    [ValueConversion(typeof(string), typeof(object))]
    public class HighlightTextConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects exactly two values, the text and the search term; any other count yields
            // null.
            if (value.Length == 2)
            {
                String data = value[0] as String;
                String search = value[1] as String;

                // If either value is not a string, null is returned and nothing is shown.
                if (data != null && search != null)
                {
                    TextBlock block = new TextBlock();
                    block.TextWrapping = System.Windows.TextWrapping.Wrap;
                    // Matching runs on the raw text, so the shown runs contain the original
                    // characters.
                    string dataLeft = data;
                    // An empty search term skips the loop. IndexOf with "" always returns 0, so
                    // the loop would never end.
                    if (search.Length > 0)
                    {
                        // For "Goblin goblins" and "gob", this produces the runs "", bold "Gob",
                        // "lin ", bold "gob" and "lins". A match at index 0 adds an empty leading
                        // run.
                        int foundIndex = dataLeft.IndexOf(search, StringComparison.OrdinalIgnoreCase);
                        while (foundIndex != -1)
                        {
                            block.Inlines.Add(new Run(dataLeft.Substring(0, foundIndex)));

                            block.Inlines.Add(new Run(dataLeft.Substring(foundIndex, search.Length))
                            {
                                FontWeight = FontWeights.Bold,
                                Background = System.Windows.Media.Brushes.Yellow
                            });

                            // Searching again only after the whole match means matches never
                            // overlap: in "aaa", the search "aa" highlights just the first two
                            // characters.
                            dataLeft = dataLeft.Substring(foundIndex + search.Length);
                            foundIndex = dataLeft.IndexOf(search, StringComparison.OrdinalIgnoreCase);
                        }
                    }

                    // Adds the tail after the last match, or the whole text when nothing matched.
                    if (dataLeft.Length > 0)
                    {
                        block.Inlines.Add(new Run(dataLeft));
                    }
                    return block;
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null, so the converter only works one way.
            return null;
        }
    }
}
