/*
 * Wraps a list of inputs in one element with a children list and compiles each input with
 * InputCompiler in list order. The children list is present even when empty, although
 * BaseEffectCompiler only calls this when there is at least one input.
 */
using QuaroDex.DataLayer;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class InputsCompiler : BaseCompiler
  {
    private readonly List<Input> inputList;

    public InputsCompiler(List<Input> inputList)
      : base("Inputs")
    {
      if (null == inputList)
      {
        throw new ArgumentNullException("inputList");
      }
      this.inputList = inputList;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();
      XElement childrenItem = new XElement(ChildrenTag);
      element.Add(childrenItem);

      inputList.ForEach(input => childrenItem.Add(new InputCompiler(input).Compile()));

      return element;
    }
  }
}
