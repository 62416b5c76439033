/*
 * Gives a node class its default display name, storing an empty string when the name is null or
 * whitespace.
 */
using System;

namespace Genome.DataModel.Attributes
{
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  internal class DefaultNameAttribute : Attribute
  {
    public DefaultNameAttribute(string name)
    {
      DefaultName = string.IsNullOrWhiteSpace(name) ? string.Empty : name;
    }

    public string DefaultName { get; }
  }
}
