// Stand-in for VisualHint SmartPropertyGrid: the bridge that shows the grid's own rows in the
// standard WinForms PropertyGrid (one descriptor per row, categories from the rows' parents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>The object the internal grid shows: the visible root rows of the grid.</summary>
    internal sealed class GridView : ICustomTypeDescriptor
    {
        public GridView(PropertyGrid grid)
        {
            Grid = grid;
        }

        public PropertyGrid Grid { get; }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            int count = Grid.RootProperties.Count;
            for (int i = 0; i < count; i++)
            {
                Property cat = Grid.RootProperties[i];
                if (!cat.Visible)
                    continue;
                if (cat.Value != null)
                {
                    list.Add(new RowDescriptor(cat, null));
                    continue;
                }
                // The internal grid sorts categories by name; leading zero-width spaces (more for
                // earlier categories, not drawn) keep the grid's own category order. Every category
                // has one, as the internal grid drops a category named like one of its rows.
                string category = new string('\u200B', count - i) + cat.DisplayName;
                foreach (Property p in cat.Children)
                    if (p.Visible)
                        list.Add(new RowDescriptor(p, category));
            }
            return new PropertyDescriptorCollection(list.ToArray());
        }

        public PropertyDescriptorCollection GetProperties() => GetProperties(null);
        public AttributeCollection GetAttributes() => AttributeCollection.Empty;
        public string GetClassName() => null;
        public string GetComponentName() => null;
        public TypeConverter GetConverter() => new TypeConverter();
        public EventDescriptor GetDefaultEvent() => null;
        public PropertyDescriptor GetDefaultProperty() => null;
        public object GetEditor(Type editorBaseType) => null;
        public EventDescriptorCollection GetEvents() => EventDescriptorCollection.Empty;
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => EventDescriptorCollection.Empty;
        public object GetPropertyOwner(PropertyDescriptor pd) => this;
    }

    /// <summary>One grid row as the internal grid sees it.</summary>
    internal sealed class RowDescriptor : PropertyDescriptor
    {
        readonly string _category;

        public RowDescriptor(Property row, string category)
            : base(row.Name, FilterAttributes(row.Value.Descriptor))
        {
            Row = row;
            _category = category;
        }

        static Attribute[] FilterAttributes(PropertyDescriptor d)
        {
            return d.Attributes.Cast<Attribute>()
                .Where(a => !(a is CategoryAttribute) && !(a is ReadOnlyAttribute) && !(a is EditorAttribute) && !(a is TypeConverterAttribute) && !(a is RefreshPropertiesAttribute))
                .ToArray();
        }

        public Property Row { get; }

        PropertyValue V => Row.Value;

        public override string Category => _category ?? base.Category;
        public override string DisplayName => Row.DisplayName;
        public override string Description => Row.Comment;
        public override bool IsBrowsable => Row.Visible;
        public override Type ComponentType => typeof(GridView);
        public override Type PropertyType => V.Descriptor.PropertyType;

        public override bool IsReadOnly
        {
            get
            {
                if (!Row.Enabled || !Row.ParentGrid.Enabled)
                    return true;
                if (Row.Value.Feel is PropertyFeel f && f.GetType() != typeof(PropertyFeel))
                    return false;
                return V.IsReadOnly(null) && !IsButton;
            }
        }

        bool IsButton => V.GetAttribute(typeof(PropertyFeelAttribute)) is PropertyFeelAttribute f
                         && string.Equals(f.FeelName, PropertyFeel.FeelButton, StringComparison.OrdinalIgnoreCase);

        public override TypeConverter Converter => new RowConverter(Row);

        public override object GetEditor(Type editorBaseType)
        {
            if (editorBaseType == typeof(UITypeEditor))
            {
                if (IsButton)
                    return new ButtonEditor(Row);
                if (V.Feel != null)
                    return new FeelEditor(Row);
            }
            object editor = V.Descriptor.GetEditor(editorBaseType);
            return editor is UITypeEditor inner ? new RowEditor(Row, inner) : editor;
        }

        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) => false;

        public override object GetValue(object component)
        {
            try
            {
                return V.HasMultipleValues ? null : V.GetValue();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Writes through the grid's value, which validates and raises the events.</summary>
        public override void SetValue(object component, object value)
        {
            PropertyGrid grid = Row.ParentGrid;
            grid.EnterSet();
            try
            {
                PropertyValue.ValueValidationResult result = V.SetValueFromInPlaceCtrl(value, out PropertyEnumerator invalid, null);
                if (result != PropertyValue.ValueValidationResult.Validated)
                {
                    ValueValidationEventArgs e = new ValueValidationEventArgs(V.OwnerEnumerator, invalid, value, result, V.LastExceptionByClient);
                    grid.NotifyValueValidation(e);
                    string message = V.LastExceptionByClient?.Message
                        ?? (result == PropertyValue.ValueValidationResult.ValidatorFailed ? PropertyValidatorBase.Message : null);
                    if (grid.ValueNotValidBehaviorMode != PropertyGrid.ValueNotValidBehaviorModes.IgnoreAndRestore || V.LastExceptionByClient != null)
                        throw new ArgumentException(string.IsNullOrEmpty(message) ? "The value is not valid." : message);
                }
            }
            finally
            {
                grid.LeaveSet();
            }
        }
    }

    /// <summary>
    /// Converter of a row: shows the values the grid offers (displayed values, texts of
    /// PropertyValueDisplayedAs, standard values) and exposes the row's child rows.
    /// </summary>
    internal sealed class RowConverter : TypeConverter
    {
        readonly Property _row;

        public RowConverter(Property row)
        {
            _row = row;
        }

        PropertyValue V => _row.Value;
        TypeConverter Inner => V.Descriptor.Converter;

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            => destinationType == typeof(string) || Inner.CanConvertTo(V.Context, destinationType);

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return V.HasMultipleValues && value == null ? "" : V.GetDisplayString(value);
            return Inner.ConvertTo(V.Context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => (sourceType == typeof(string) && V.GetDisplayedValues() != null) || Inner.CanConvertFrom(V.Context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
                return V.ConvertFromString(s);
            return Inner.ConvertFrom(V.Context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => V.GetDisplayedValues() != null;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            => V.DisplayedValuePairs != null || V.DisplayedValues != null || Inner.GetStandardValuesExclusive(V.Context);

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<object> values = new List<object>();
            if (V.DisplayedValuePairs != null)
            {
                for (int i = 0; i + 1 < V.DisplayedValuePairs.Length; i += 2)
                    values.Add(V.DisplayedValuePairs[i]);
            }
            else if (V.DisplayedValues != null)
            {
                foreach (object o in V.DisplayedValues)
                    values.Add(o is string s && V.UnderlyingType != typeof(string) ? SafeConvert(s) : o);
            }
            else if (Inner.GetStandardValuesSupported(V.Context))
            {
                foreach (object o in Inner.GetStandardValues(V.Context))
                    values.Add(o);
            }
            return new StandardValuesCollection(values);
        }

        object SafeConvert(string s)
        {
            try
            {
                return V.ConvertFromString(s);
            }
            catch (Exception)
            {
                return s;
            }
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context) => _row.Children.Count > 0;

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(_row.Children.Where(c => c.Visible).Select(c => (PropertyDescriptor)new RowDescriptor(c, null)).ToArray());
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => false;
    }

    /// <summary>The property's own editor, handed the grid's context of the row (the selected objects and its property).</summary>
    internal sealed class RowEditor : UITypeEditor
    {
        readonly Property _row;
        readonly UITypeEditor _inner;

        public RowEditor(Property row, UITypeEditor inner)
        {
            _row = row;
            _inner = inner;
        }

        /// <summary>With several objects selected the instance is the array of them.</summary>
        ITypeDescriptorContext Context => _row.Value.Targets?.Length > 1 ? new PropertyTypeDescriptorContext(_row.Value.Descriptor, _row.Value.Targets, _row) : _row.Value.Context;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => _inner.GetEditStyle(Context);
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) => _inner.EditValue(Context, provider, value);
        public override bool GetPaintValueSupported(ITypeDescriptorContext context) => _inner.GetPaintValueSupported(Context);
        public override void PaintValue(PaintValueEventArgs e) => _inner.PaintValue(e);
        public override bool IsDropDownResizable => _inner.IsDropDownResizable;
    }

    /// <summary>The "button" feel: the ellipsis button raises PropertyButtonClicked.</summary>
    internal sealed class ButtonEditor : UITypeEditor
    {
        readonly Property _row;

        public ButtonEditor(Property row)
        {
            _row = row;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _row.ParentGrid.RaisePropertyButtonClicked(_row);
            return _row.Value.GetValue();
        }
    }

    /// <summary>A registered feel: its in-place control is dropped down under the row.</summary>
    internal sealed class FeelEditor : UITypeEditor
    {
        readonly Property _row;

        public FeelEditor(Property row)
        {
            _row = row;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;

        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            PropertyGrid grid = _row.ParentGrid;
            PropertyFeel feel = _row.Value.Feel;
            if (service == null || feel == null)
                return value;
            PropertyEnumerator pe = PropertyEnumerator.For(_row);
            int width = Math.Max(200, grid.InternalGrid.Width / 2);
            Rectangle rect = new Rectangle(0, 0, width, grid.BasicPropertyHeight);
            Control ctrl = feel.ShowControl(rect, pe);
            if (ctrl == null)
                return value;
            _row.Value.Look?.ControlHeightMultiplier();
            ctrl.Size = new Size(width, Math.Max(1, _row.HeightMultiplier) * grid.BasicPropertyHeight);
            ctrl.Parent = null;
            service.DropDownControl(ctrl);
            ctrl.Visible = false;
            ctrl.Parent = grid.InPlaceHost;
            feel.HideControl();
            return _row.Value.GetValue();
        }
    }
}
