/*
 * Writes one effect input as a byte type code followed by its name. The code is looked up from the
 * property type the input is declared with.
 */
using QuaroDex.DataLayer;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class InputCompiler : BaseCompiler
  {
    /// <summary>
    /// Values run Float 0, Vector3 1, ColorRamp 2 and FixedString 3; Guid shares 3 with
    /// FixedString, so Count comes next as 4.
    /// </summary>
    internal enum InputType
    {
      eInputType_Float,
      eInputType_Vector3,
      eInputType_ColorRamp,
      eInputType_FixedString,
      eInputType_Guid = eInputType_FixedString,
      eInputType_Count
    }

    /// <summary>
    /// Both fixed-string and guid properties map to code 3. A property type not listed here makes
    /// the lookup in Compile throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<Type, InputType> inputTypes = new Dictionary<Type, InputType>
    {
      { typeof(DataLayer.Property.Types.FloatProperty), InputType.eInputType_Float },
      { typeof(DataLayer.Property.Types.Vector3Property), InputType.eInputType_Vector3 },
      { typeof(DataLayer.Property.Types.ColorRampProperty), InputType.eInputType_ColorRamp },
      { typeof(DataLayer.Property.Types.FixedStringProperty), InputType.eInputType_FixedString },
      { typeof(DataLayer.Property.Types.GuidProperty), InputType.eInputType_FixedString }
    };

    private readonly Input input;

    public InputCompiler(Input input)
      : base("Input")
    {
      if (null == input)
      {
        throw new ArgumentNullException("input");
      }
      this.input = input;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();

      element.Add(CreateUint8DataElement(TypeAttributeName, (byte)inputTypes[input.InputType]));
      element.Add(CreateFixedStringDataElement(NameAttributeName, input.Name));

      return element;
    }
  }
}
