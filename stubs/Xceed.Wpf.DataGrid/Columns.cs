// Stand-in for the Xceed DataGrid columns (ColumnBase, Column, ColumnCollection, ColumnWidth, CellEditor, SortDirection).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Xceed.Wpf.DataGrid
{
    public enum SortDirection
    {
        None,
        Ascending,
        Descending
    }

    public enum ColumnWidthUnitType
    {
        Pixel,
        Star
    }

    /// <summary>A column width in pixels or, written "2*", a star share.</summary>
    [TypeConverter(typeof(ColumnWidthConverter))]
    public struct ColumnWidth : IEquatable<ColumnWidth>
    {
        public ColumnWidth(double value)
            : this(value, ColumnWidthUnitType.Pixel)
        {
        }

        public ColumnWidth(double value, ColumnWidthUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }

        public ColumnWidthUnitType UnitType { get; }

        public static implicit operator ColumnWidth(double value)
        {
            return new ColumnWidth(value);
        }

        public static explicit operator double(ColumnWidth width)
        {
            return width.Value;
        }

        public static bool operator ==(ColumnWidth a, ColumnWidth b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(ColumnWidth a, ColumnWidth b)
        {
            return !a.Equals(b);
        }

        public bool Equals(ColumnWidth other)
        {
            return Value.Equals(other.Value) && UnitType == other.UnitType;
        }

        public override bool Equals(object obj)
        {
            return obj is ColumnWidth && Equals((ColumnWidth)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ (int)UnitType;
        }

        public override string ToString()
        {
            var value = Value.ToString(CultureInfo.InvariantCulture);
            return UnitType == ColumnWidthUnitType.Star ? value + "*" : value;
        }
    }

    public class ColumnWidthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(double) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is double)
                return new ColumnWidth((double)value);
            var text = (value as string)?.Trim();
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                var share = text.Substring(0, text.Length - 1);
                return new ColumnWidth(share.Length == 0 ? 1d : double.Parse(share, CultureInfo.InvariantCulture), ColumnWidthUnitType.Star);
            }
            return new ColumnWidth(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The template a cell shows while it is edited.</summary>
    public class CellEditor : DependencyObject
    {
        public static readonly DependencyProperty EditTemplateProperty = DependencyProperty.Register(
            "EditTemplate", typeof(DataTemplate), typeof(CellEditor), new PropertyMetadata(null));

        public DataTemplate EditTemplate
        {
            get { return (DataTemplate)GetValue(EditTemplateProperty); }
            set { SetValue(EditTemplateProperty, value); }
        }
    }

    /// <summary>
    /// A column of a grid: its cells show the item's FieldName path through CellContentTemplate
    /// (CellEditor's template while edited), in VisiblePosition order, when Visible.
    /// </summary>
    public abstract class ColumnBase : DependencyObject
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(object), typeof(ColumnBase), new PropertyMetadata(null));

        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            "FieldName", typeof(string), typeof(ColumnBase), new PropertyMetadata(null, OnLayoutPropertyChanged));

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
            "Description", typeof(string), typeof(ColumnBase), new PropertyMetadata(null));

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            "Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true, OnLayoutPropertyChanged));

        public static readonly DependencyProperty VisiblePositionProperty = DependencyProperty.Register(
            "VisiblePosition", typeof(int), typeof(ColumnBase), new PropertyMetadata(-1, OnLayoutPropertyChanged));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            "Width", typeof(ColumnWidth), typeof(ColumnBase), new PropertyMetadata(new ColumnWidth(125d)));

        public static readonly DependencyProperty CellEditorProperty = DependencyProperty.Register(
            "CellEditor", typeof(CellEditor), typeof(ColumnBase), new PropertyMetadata(null));

        public static readonly DependencyProperty CellContentTemplateProperty = DependencyProperty.Register(
            "CellContentTemplate", typeof(DataTemplate), typeof(ColumnBase), new PropertyMetadata(null, OnLayoutPropertyChanged));

        public static readonly DependencyProperty IsMainColumnProperty = DependencyProperty.Register(
            "IsMainColumn", typeof(bool), typeof(ColumnBase), new PropertyMetadata(false));

        private static readonly DependencyPropertyKey SortDirectionPropertyKey = DependencyProperty.RegisterReadOnly(
            "SortDirection", typeof(SortDirection), typeof(ColumnBase), new PropertyMetadata(SortDirection.None));

        public static readonly DependencyProperty SortDirectionProperty = SortDirectionPropertyKey.DependencyProperty;

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>Place among the shown columns; a column added without one gets its index.</summary>
        public int VisiblePosition
        {
            get { return (int)GetValue(VisiblePositionProperty); }
            set { SetValue(VisiblePositionProperty, value); }
        }

        public ColumnWidth Width
        {
            get { return (ColumnWidth)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public CellEditor CellEditor
        {
            get { return (CellEditor)GetValue(CellEditorProperty); }
            set { SetValue(CellEditorProperty, value); }
        }

        public DataTemplate CellContentTemplate
        {
            get { return (DataTemplate)GetValue(CellContentTemplateProperty); }
            set { SetValue(CellContentTemplateProperty, value); }
        }

        public bool IsMainColumn
        {
            get { return (bool)GetValue(IsMainColumnProperty); }
            set { SetValue(IsMainColumnProperty, value); }
        }

        public SortDirection SortDirection
        {
            get { return (SortDirection)GetValue(SortDirectionProperty); }
        }

        /// <summary>Position in the grid's Columns, or -1.</summary>
        public int Index
        {
            get { return DataGridControl?.Columns.IndexOf(this) ?? -1; }
        }

        public DataGridControl DataGridControl { get; internal set; }

        /// <summary>
        /// Here SortDirection changes only when a subclass calls this method; in the Xceed grid it
        /// follows the sort descriptions applied to the grid's items.
        /// </summary>
        protected void SetSortDirection(SortDirection value)
        {
            SetValue(SortDirectionPropertyKey, value);
        }

        /// <summary>The widest desired width among this column's shown cells, or -1 when none is shown.</summary>
        public double GetFittedWidth()
        {
            if (DataGridControl == null)
                return -1.0;
            var widths = DataGridControl.RealizedRows()
                .Select(row => row.Cells[Index])
                .Where(cell => cell != null && cell.IsVisible)
                .Select(cell =>
                {
                    cell.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    return cell.DesiredSize.Width;
                })
                .ToList();
            return widths.Count > 0 ? widths.Max() : -1.0;
        }

        private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColumnBase)d).DataGridControl?.OnColumnsLayoutChanged();
        }
    }

    public class Column : ColumnBase
    {
    }

    /// <summary>The grid's columns; a column added here belongs to that grid.</summary>
    public class ColumnCollection : ObservableCollection<ColumnBase>
    {
        private readonly DataGridControl m_Owner;

        internal ColumnCollection(DataGridControl owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, ColumnBase item)
        {
            item.DataGridControl = m_Owner;
            if (item.ReadLocalValue(ColumnBase.VisiblePositionProperty) == DependencyProperty.UnsetValue)
                item.VisiblePosition = Count;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].DataGridControl = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var column in this)
                column.DataGridControl = null;
            base.ClearItems();
        }
    }
}
