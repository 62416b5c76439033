/*
 * Marks which graph types a node class may appear in, as GraphTypes flags combined with |, such as
 * AnimationGraph | State.
 */
using System;

namespace Genome.DataModel.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public class GraphItemUsageAttribute : Attribute
  {
    public GraphItemUsageAttribute(GraphTypes context)
    {
      ApplicableContext = context;
    }

    public GraphTypes ApplicableContext { get; }
  }
}
