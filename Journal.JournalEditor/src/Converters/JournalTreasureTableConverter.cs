/*
 * Converts a list of treasure table names to and from a single comma-separated string for property
 * editing. Writing joins the names with ", ". Reading splits on ", ", drops empty pieces, keeps
 * only names reported by MTreasureTableManager and removes duplicates.
 */
using EoCPlugin;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Journal.JournalEditor.Converters
{
    public sealed class JournalTreasureTableConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                ICollection<string> treasureTableNames = value as ICollection<string>;
                if (treasureTableNames != null)
                {
                    return String.Join(", ", treasureTableNames);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The list of known tables is fetched on every call, before the value's type is
            // checked.
            List<string> existingTreasureTables = new List<string>();
            MTreasureTableManager.FetchTreasureTables(existingTreasureTables);

            string valueStr = value as string;
            if (valueStr != null)
            {
                // Example: with known tables A and B, "A, X, A" yields a collection holding A
                // once; X is dropped because it is not a known table.
                return new ObservableCollection<string>(
                    new HashSet<string>(valueStr.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList().Where(tableName => existingTreasureTables.Contains(tableName)))
                );

            }

            // Input that is not a string is handed to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
