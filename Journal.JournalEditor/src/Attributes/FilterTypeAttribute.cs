/*
 * Attaches a Type to a class or property; the constructor stores it as given, without checking it.
 */
using System;

namespace Journal.JournalEditor.Attributes
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
  public sealed class FilterTypeAttribute : Attribute
  {
    public Type FilterType { get; }

    public FilterTypeAttribute(Type filterType)
    {
      this.FilterType = filterType;
    }
  }
}
