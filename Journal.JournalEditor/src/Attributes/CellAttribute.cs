/*
 * Marks a class or property with two string keys, one naming cell content and one naming a cell
 * editor; the constructor stores both as given, nulls included.
 */
using System;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Attributes
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
  public sealed class CellAttribute : Attribute
  {
    public string CellContent { get; }
    public string CellEditor { get; }

    public CellAttribute(string cellContentKey, string cellEditorKey)
    {
      this.CellContent = cellContentKey;
      this.CellEditor = cellEditorKey;
    }
  }
}
