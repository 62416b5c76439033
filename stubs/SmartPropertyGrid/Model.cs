// Stand-in for VisualHint SmartPropertyGrid: the property model (Property, PropertyEnumerator,
// PropertyValue). Written from the editor's callers; only the members they use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>One row of the grid: a category (no Value) or a property of the selected objects.</summary>
    public class Property
    {
        internal readonly List<Property> Children = new List<Property>();
        internal Property ParentProperty;
        internal int SortOrder;

        internal Property(PropertyGrid grid, Property parent, string name, string displayName)
        {
            ParentGrid = grid;
            ParentProperty = parent;
            Name = name;
            DisplayName = displayName;
        }

        public PropertyGrid ParentGrid { get; }
        public string Name { get; }
        public string DisplayName { get; set; }
        internal string Comment { get; set; }
        public PropertyValue Value { get; internal set; }
        public int HeightMultiplier { get; set; } = 1;
        public bool Enabled { get; set; } = true;
        internal bool Visible { get; set; } = true;
        internal bool Expanded { get; set; }
        public IInPlaceControl InPlaceCtrlInAction { get; set; }

        /// <summary>Colour and font of the label cell; empty/null use the grid's.</summary>
        public Color BackColor { get; set; } = Color.Empty;
        public Font Font { get; set; }

        /// <summary>The value under a key; this grid keeps a single value per property.</summary>
        public PropertyValue GetValue(object key)
        {
            return Value;
        }

        public override string ToString() => DisplayName;
    }

    /// <summary>
    /// Cursor over the grid's rows in display order (depth first). RightBound is the position past
    /// the last row. The cursor holds its row, so rows re-created elsewhere do not move it.
    /// </summary>
    public class PropertyEnumerator : ICloneable
    {
        readonly PropertyGrid _grid;
        Property _property;

        internal PropertyEnumerator(PropertyGrid grid, Property property)
        {
            _grid = grid;
            _property = property;
        }

        internal static PropertyEnumerator For(Property p) => p == null ? null : new PropertyEnumerator(p.ParentGrid, p);

        public Property Property => _property;

        public bool HasParent => _property?.ParentProperty != null;

        public PropertyEnumerator Parent => new PropertyEnumerator(_grid, _property?.ParentProperty);

        public PropertyEnumerator MoveNext()
        {
            if (_property != null)
            {
                List<Property> rows = _grid.Rows;
                int i = rows.IndexOf(_property);
                _property = i >= 0 && i + 1 < rows.Count ? rows[i + 1] : null;
            }
            return this;
        }

        public object Clone() => new PropertyEnumerator(_grid, _property);

        public override bool Equals(object obj)
        {
            PropertyEnumerator o = obj as PropertyEnumerator;
            return !(o is null) && o._grid == _grid && o._property == _property;
        }

        public override int GetHashCode() => _property?.GetHashCode() ?? 0;

        public static bool operator ==(PropertyEnumerator a, PropertyEnumerator b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(PropertyEnumerator a, PropertyEnumerator b) => !(a == b);
    }

    /// <summary>The value part of a property: reads and writes it on the selected objects.</summary>
    public class PropertyValue
    {
        public enum DrawValueIn
        {
            Grid,
            Editbox,
            InPlaceControl,
            DropDown
        }

        public enum ValueValidationResult
        {
            Validated,
            Valid,
            ValidatorFailed,
            ValueConvertError,
            ExceptionByClient,
            PreviousValueRestored,
            TypeConverterFailed
        }

        /// <summary>True for the results that mean the value was not written.</summary>
        public static bool IsErrorCode(ValueValidationResult result)
        {
            return result == ValueValidationResult.ValidatorFailed || result == ValueValidationResult.ValueConvertError
                || result == ValueValidationResult.ExceptionByClient || result == ValueValidationResult.TypeConverterFailed;
        }

        internal object[] Targets;
        internal PropertyDescriptor Descriptor;
        PropertyLook _look;
        Font _font;

        internal PropertyValue(Property owner, PropertyDescriptor descriptor, object[] targets)
        {
            OwnerProperty = owner;
            Descriptor = descriptor;
            Targets = targets;
            BackColor = Color.Empty;
            ForeColor = Color.Empty;
        }

        internal Property OwnerProperty { get; }

        public PropertyGrid Grid => OwnerProperty.ParentGrid;

        public PropertyEnumerator OwnerEnumerator => PropertyEnumerator.For(OwnerProperty);

        /// <summary>The first selected object that holds this property.</summary>
        public object TargetInstance => Targets != null && Targets.Length > 0 ? Targets[0] : null;

        internal Type UnderlyingType => Descriptor.PropertyType;

        public Font Font
        {
            get => _font ?? Grid.Font;
            set { _font = value; Grid.InvalidateRows(); }
        }

        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }

        public PropertyGrid.ImageSources ImageSource { get; set; } = PropertyGrid.ImageSources.Grid;
        public int ImageIndex { get; set; } = -1;

        public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;

        public System.Windows.Forms.ImageList ImageList { get; set; }

        /// <summary>Left margin of the text in the edit box; -1 uses the grid's text margin.</summary>
        public int EditboxLeftMargin { get; set; } = -1;

        public bool UseAutoCompletion { get; set; } = true;

        /// <summary>The value before the last edit, kept by in-place controls.</summary>
        public object PreviousValue { get; set; }

        /// <summary>True when several objects are selected and their values show different texts.</summary>
        public bool HasMultipleTexts()
        {
            if (Targets == null || Targets.Length < 2)
                return false;
            string first = GetDisplayString(DescriptorFor(Targets[0]).GetValue(Targets[0]));
            for (int i = 1; i < Targets.Length; i++)
                if (first != GetDisplayString(DescriptorFor(Targets[i]).GetValue(Targets[i])))
                    return true;
            return false;
        }

        /// <summary>Where the value's text goes inside a value cell.</summary>
        public Rectangle GetStringValueRect(Graphics graphics, Rectangle valueRect, Point point)
        {
            int margin = EditboxLeftMargin != -1 ? EditboxLeftMargin : Grid.GlobalTextMargin;
            Rectangle r = valueRect;
            r.X += margin;
            r.Width = Math.Max(0, r.Width - margin);
            return r;
        }

        /// <summary>Draws a value text (or nothing for differing values of a multi-selection).</summary>
        public void DrawValue(Graphics graphics, Rectangle valueRect, Color textColor, PropertyEnumerator propEnum, string text, bool multipleValues, DrawValueIn drawIn)
        {
            if (multipleValues)
                return;
            Rectangle r = GetStringValueRect(graphics, valueRect, Point.Empty);
            System.Windows.Forms.TextRenderer.DrawText(graphics, text ?? DisplayString, Font, r, textColor,
                System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.NoPrefix
                | System.Windows.Forms.TextFormatFlags.SingleLine);
        }

        public Exception LastExceptionByClient { get; internal set; }

        public PropertyFeel Feel { get; set; }

        public PropertyLook Look
        {
            get => _look;
            set
            {
                _look = value;
                if (_look != null)
                    _look.Value = this;
            }
        }

        internal PropertyValidatorBase Validator { get; set; }

        internal object[] DisplayedValues;
        internal object[] DisplayedValuePairs;
        internal string[] DisplayedAs;

        public Attribute GetAttribute(Type attributeType) => Descriptor.Attributes[attributeType];

        internal TypeConverter TypeConverter => Descriptor.Converter;

        public bool ReadOnly => Descriptor.IsReadOnly || ReadOnlyByTypeConverter || GetAttribute(typeof(PropertyDisableAttribute)) != null;

        /// <summary>A reference-type value with no converter from string cannot be typed in.</summary>
        public bool ReadOnlyByTypeConverter
        {
            get
            {
                if (Descriptor.IsReadOnly)
                    return false;
                TypeConverter tc = Descriptor.Converter;
                return tc != null && !tc.CanConvertFrom(Context, typeof(string)) && Descriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) == null
                    && !(tc.GetStandardValuesSupported(Context));
            }
        }

        public bool IsReadOnly(PropertyEnumerator propEnum)
        {
            if (ReadOnly || !OwnerProperty.Enabled)
                return true;
            for (Property p = OwnerProperty.ParentProperty; p != null; p = p.ParentProperty)
                if (p.Value != null && p.Value.Descriptor.IsReadOnly && !p.Value.UnderlyingType.IsValueType)
                    return true;
            return false;
        }

        internal ITypeDescriptorContext Context => new PropertyTypeDescriptorContext(Descriptor, TargetInstance, OwnerProperty);

        /// <summary>True when several objects are selected and they do not all hold the same value.</summary>
        public bool HasMultipleValues
        {
            get
            {
                if (Targets == null || Targets.Length < 2)
                    return false;
                object first = Descriptor.GetValue(Targets[0]);
                for (int i = 1; i < Targets.Length; i++)
                    if (!Equals(first, DescriptorFor(Targets[i]).GetValue(Targets[i])))
                        return true;
                return false;
            }
        }

        internal PropertyDescriptor DescriptorFor(object target)
        {
            if (target == null || target == TargetInstance || Targets.Length < 2)
                return Descriptor;
            return TypeDescriptor.GetProperties(target)[Descriptor.Name] ?? Descriptor;
        }

        public object GetValue()
        {
            object target = TargetInstance;
            return target == null ? null : Descriptor.GetValue(target);
        }

        /// <summary>The value as the grid shows it.</summary>
        public string DisplayString
        {
            get
            {
                if (HasMultipleValues)
                    return "";
                return GetDisplayString(GetValue());
            }
        }

        internal string GetDisplayString(object value)
        {
            if (DisplayedValuePairs != null)
                for (int i = 0; i + 1 < DisplayedValuePairs.Length; i += 2)
                    if (Equals(DisplayedValuePairs[i], value))
                        return Convert.ToString(DisplayedValuePairs[i + 1], CultureInfo);
            if (DisplayedAs != null)
            {
                int i = IndexInStandardValues(value);
                if (i >= 0 && i < DisplayedAs.Length)
                    return DisplayedAs[i];
            }
            if (value == null)
                return "";
            try
            {
                return Descriptor.Converter.ConvertToString(Context, CultureInfo, value);
            }
            catch (Exception)
            {
                return value.ToString();
            }
        }

        int IndexInStandardValues(object value)
        {
            TypeConverter tc = Descriptor.Converter;
            if (tc == null || !tc.GetStandardValuesSupported(Context))
                return -1;
            int i = 0;
            foreach (object v in tc.GetStandardValues(Context))
            {
                if (Equals(v, value))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>The strings the user can pick from, or null when the value is free text.</summary>
        internal string[] GetDisplayedValues()
        {
            if (DisplayedValuePairs != null)
            {
                List<string> l = new List<string>();
                for (int i = 0; i + 1 < DisplayedValuePairs.Length; i += 2)
                    l.Add(Convert.ToString(DisplayedValuePairs[i + 1], CultureInfo));
                return l.ToArray();
            }
            if (DisplayedValues != null)
                return DisplayedValues.Select(v => v as string ?? GetDisplayString(v)).ToArray();
            TypeConverter tc = Descriptor.Converter;
            if (tc != null && tc.GetStandardValuesSupported(Context))
            {
                List<string> l = new List<string>();
                foreach (object v in tc.GetStandardValues(Context))
                    l.Add(GetDisplayString(v));
                return l.ToArray();
            }
            return null;
        }

        /// <summary>Turns a shown string back into a value of the property's type.</summary>
        internal object ConvertFromString(string text)
        {
            if (DisplayedValuePairs != null)
                for (int i = 0; i + 1 < DisplayedValuePairs.Length; i += 2)
                    if (Convert.ToString(DisplayedValuePairs[i + 1], CultureInfo) == text)
                        return DisplayedValuePairs[i];
            TypeConverter tc = Descriptor.Converter;
            if (DisplayedAs != null && tc != null && tc.GetStandardValuesSupported(Context))
            {
                int i = Array.IndexOf(DisplayedAs, text);
                if (i >= 0)
                {
                    int j = 0;
                    foreach (object v in tc.GetStandardValues(Context))
                        if (j++ == i)
                            return v;
                }
            }
            if (DisplayedValues != null)
                foreach (object v in DisplayedValues)
                    if (!(v is string) && GetDisplayString(v) == text)
                        return v;
            if (tc != null && tc.CanConvertFrom(Context, typeof(string)))
                return tc.ConvertFrom(Context, CultureInfo, text);
            return text;
        }

        public void SetValue(object value)
        {
            SetValueCore(value);
        }

        public ValueValidationResult SetValueFromInPlaceCtrl(object value, object valueKey)
        {
            return SetValueFromInPlaceCtrl(value, out _, valueKey);
        }

        /// <summary>
        /// Checks the value with the property's validator, then writes it to every selected object,
        /// raising PropertyChanging before and PropertyChanged after.
        /// </summary>
        public ValueValidationResult SetValueFromInPlaceCtrl(object value, out PropertyEnumerator invalidPropEnum, object valueKey)
        {
            invalidPropEnum = null;
            if (value is string s && (Descriptor.PropertyType != typeof(string) || Descriptor.Converter.GetType() != typeof(StringConverter)) && Descriptor.PropertyType != typeof(object))
            {
                try
                {
                    value = ConvertFromString(s);
                }
                catch (Exception)
                {
                    invalidPropEnum = OwnerEnumerator;
                    return ValueValidationResult.ValueConvertError;
                }
            }
            if (Validator != null)
            {
                Validator.Enumerator = OwnerEnumerator;
                if (!Validator.Check(value, false))
                {
                    invalidPropEnum = OwnerEnumerator;
                    return ValueValidationResult.ValidatorFailed;
                }
            }
            return SetValueCore(value);
        }

        internal ValueValidationResult SetValueCore(object value)
        {
            PropertyEnumerator pe = OwnerEnumerator;
            LastExceptionByClient = null;
            PropertyChangingEventArgs changing = new PropertyChangingEventArgs(pe, value);
            Grid.RaisePropertyChanging(changing);
            if (changing.Cancel)
                return ValueValidationResult.PreviousValueRestored;
            try
            {
                foreach (object target in Targets)
                    DescriptorFor(target).SetValue(target, value);
                // A changed value type is written back into the parent so structs update too.
                Property parent = OwnerProperty.ParentProperty;
                if (parent?.Value != null && parent.Value.UnderlyingType.IsValueType && TargetInstance != null)
                    parent.Value.SetValueCore(TargetInstance);
            }
            catch (Exception ex)
            {
                LastExceptionByClient = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                return ValueValidationResult.ExceptionByClient;
            }
            Grid.OnValueSet(this);
            Grid.RaisePropertyChanged(new PropertyChangedEventArgs(pe));
            return ValueValidationResult.Validated;
        }

        /// <summary>
        /// Finds the next string in <paramref name="values"/> after <paramref name="index"/> that
        /// starts with <paramref name="c"/>; returns it (and moves index) or null.
        /// </summary>
        public string IncrementalFind(char c, string[] values, ref int index)
        {
            if (values == null || values.Length == 0)
                return null;
            for (int n = 1; n <= values.Length; n++)
            {
                int i = (index + n + values.Length) % values.Length;
                if (values[i].Length > 0 && char.ToUpper(values[i][0], CultureInfo) == char.ToUpper(c, CultureInfo))
                {
                    index = i;
                    return values[i];
                }
            }
            return null;
        }
    }

    /// <summary>A value reached through an object that is not the grid's selected object.</summary>
    public class PropertyValueIndirect : PropertyValue
    {
        internal PropertyValueIndirect(Property owner, PropertyDescriptor descriptor, object[] targets)
            : base(owner, descriptor, targets)
        {
        }
    }

    /// <summary>Context handed to type converters and editors of a grid property.</summary>
    public class PropertyTypeDescriptorContext : ITypeDescriptorContext
    {
        readonly Property _property;

        public PropertyTypeDescriptorContext(PropertyDescriptor descriptor, object instance, Property property)
        {
            PropertyDescriptor = descriptor;
            Instance = instance;
            _property = property;
        }

        public IContainer Container => null;
        public object Instance { get; }
        public PropertyDescriptor PropertyDescriptor { get; }

        public object GetService(Type serviceType) => null;
        public void OnComponentChanged() { }
        public bool OnComponentChanging() => true;
    }
}
