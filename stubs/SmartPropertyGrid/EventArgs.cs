// Stand-in for VisualHint SmartPropertyGrid: event arguments of the grid's events. Written from
// the callers.
using System;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    public class PropertyEventArgs : EventArgs
    {
        public PropertyEventArgs(PropertyEnumerator propEnum)
        {
            PropertyEnum = propEnum;
        }

        public PropertyEnumerator PropertyEnum { get; }
    }

    public class PropertyChangedEventArgs : PropertyEventArgs
    {
        public PropertyChangedEventArgs(PropertyEnumerator propEnum) : base(propEnum)
        {
        }
    }

    public class PropertyChangingEventArgs : PropertyEventArgs
    {
        public PropertyChangingEventArgs(PropertyEnumerator propEnum, object newValue) : base(propEnum)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
        public bool Cancel { get; set; }
    }

    public class PropertyButtonClickedEventArgs : PropertyEventArgs
    {
        public PropertyButtonClickedEventArgs(PropertyEnumerator propEnum) : base(propEnum)
        {
        }
    }

    public class PropertyCreatedEventArgs : PropertyEventArgs
    {
        public PropertyCreatedEventArgs(PropertyEnumerator propEnum) : base(propEnum)
        {
        }
    }

    public class PropertySelectedEventArgs : PropertyEventArgs
    {
        public PropertySelectedEventArgs(PropertyEnumerator propEnum) : base(propEnum)
        {
        }
    }

    /// <summary>
    /// Asks for the values a property offers: DisplayedValues (values or strings) or
    /// DisplayedValuePairs (value, text, value, text, ...).
    /// </summary>
    public class DisplayedValuesNeededEventArgs : PropertyEventArgs
    {
        public DisplayedValuesNeededEventArgs(PropertyEnumerator propEnum) : base(propEnum)
        {
        }

        public object[] DisplayedValues { get; set; }
        public object[] DisplayedValuePairs { get; set; }
    }

    public class SelectedObjectChangedEventArgs : EventArgs
    {
    }

    public class InPlaceCtrlVisibleEventArgs : PropertyEventArgs
    {
        public InPlaceCtrlVisibleEventArgs(PropertyEnumerator propEnum, Control inPlaceCtrl) : base(propEnum)
        {
            InPlaceCtrl = inPlaceCtrl;
        }

        public Control InPlaceCtrl { get; }
    }

    public class ValueValidationEventArgs : PropertyEventArgs
    {
        public ValueValidationEventArgs(PropertyEnumerator propEnum, PropertyEnumerator invalidPropEnum, object value, PropertyValue.ValueValidationResult result)
            : this(propEnum, invalidPropEnum, value, result, null)
        {
        }

        public ValueValidationEventArgs(PropertyEnumerator propEnum, PropertyEnumerator invalidPropEnum, object value, PropertyValue.ValueValidationResult result, Exception exception)
            : base(propEnum)
        {
            InvalidPropertyEnum = invalidPropEnum;
            Value = value;
            ValueValidationResult = result;
            Exception = exception;
        }

        public PropertyEnumerator InvalidPropertyEnum { get; }
        public object Value { get; }
        public PropertyValue.ValueValidationResult ValueValidationResult { get; }
        public Exception Exception { get; }
    }

    /// <summary>Brackets a value commit made by an in-place control.</summary>
    public class CommitChangesEventArgs : PropertyEventArgs
    {
        public CommitChangesEventArgs(PropertyEnumerator propEnum, object value, bool multipleChanges) : base(propEnum)
        {
        }
    }
}
