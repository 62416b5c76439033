/*
 * Gives a list of action data a readable summary, an order-sensitive element-wise equality and a
 * deep copy that clones each item. A separate type converter reports that it can convert to string
 * and passes string values through unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EoCPlugin {

    [DefaultMember("Item")]
    public class MActionDataList
        : List<MActionData> {

        /// <summary>
        /// Joins each item's text with semicolons after a bracketed count, so items "a" and "b"
        /// give "[2] a;b" and an empty list gives "[0] ".
        /// </summary>
        public override string ToString() {
            string text = "";
            MActionData data;
            {
                List<MActionData>.Enumerator enumerator = GetEnumerator();
                if (enumerator.MoveNext()) {
                    do {
                        data = enumerator.Current;
                        if (string.IsNullOrEmpty(text)) {
                            text = data.ToString();
                        } else {
                            text = text + ";" + data.ToString();
                        }
                    } while (enumerator.MoveNext());
                }
            }
            return $"[{Count}] " + text;
        }

        /// <summary>
        /// Equal only to another list of this type with the same count whose items match position
        /// by position; every pair is compared and the results are combined with AND.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj) {
            int i;
            bool result = true;
            MActionDataList list = obj as MActionDataList;
            if (list != null && list.Count == Count) {
                for (i = 0; i < list.Count; i++) {
                    result &= list[i].Equals(this[i]);
                }
                return result;
            }
            return false;
        }

        /// <summary>
        /// Each item's own Clone result is added in the same order, so the new list does not share
        /// item references with this one.
        /// </summary>
        public virtual MActionDataList Clone() {
            MActionDataList list = new MActionDataList();
            MActionData data;
            {
                List<MActionData>.Enumerator enumerator = GetEnumerator();
                if (enumerator.MoveNext()) {
                    do {
                        data = enumerator.Current;
                        list.Add(data.Clone());
                    } while (enumerator.MoveNext());
                }
            }
            return list;
        }

    }

    public class ActionDataListConverter
        : TypeConverter {

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            if (destType == typeof(string)) {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			// Only a value that is itself a string is returned as is; every other value, including
			// a list, goes to the base converter.
			if (destinationType == typeof(string) && value != null && value.GetType() == typeof(string)) {
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

	}

}
