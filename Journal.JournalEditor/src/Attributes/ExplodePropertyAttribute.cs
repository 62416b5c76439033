/*
 * Parameterless marker attribute for classes or properties; only its presence carries meaning.
 */
using System;

namespace Journal.JournalEditor.Attributes
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
  public sealed class ExplodePropertyAttribute : Attribute
  {
    public ExplodePropertyAttribute()
    {
    }
  }
}
