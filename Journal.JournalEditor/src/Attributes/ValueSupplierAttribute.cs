/*
 * Attribute that records a supplier type as a Type object, stored as given with no check on what
 * it derives from.
 */
using System;

using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.Suppliers;

namespace Journal.JournalEditor.Attributes
{
  public sealed class ValueSupplierAttribute : Attribute
  {
    public Type ValueSupplierType { get; }

    public ValueSupplierAttribute(Type valueSupplierType)
    {
      ValueSupplierType = valueSupplierType;
    }
  }
}
