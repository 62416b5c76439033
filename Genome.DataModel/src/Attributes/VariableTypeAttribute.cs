/*
 * Associates a class with a Type value; the attribute is not passed on to derived classes.
 */
using System;

namespace Genome.DataModel.Attributes
{
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public class VariableTypeAttribute : Attribute
  {
    public VariableTypeAttribute(Type type)
    {
      Type = type;
    }

    public Type Type { get; }
  }
}
