/*
 * Builds the children list of default parameter values for one exposed module attribute, or
 * returns null when there is nothing to write. Each parameter becomes a Parameter node with a name
 * and a float value, and every value is the same default chosen from the attribute's operation.
 * Names come from the attribute's own exposed parameters when it has any; otherwise they come from
 * a fixed scheme based on the parameter count.
 */
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class ParametersCompiler : BaseCompiler
  {
    private const string ParameterNodeName = "Parameter";
    private const string DefaultParameterName = "default";

    private ModuleAttribute exposedAttribute;

    public ParametersCompiler(ModuleAttribute exposedAttribute)
      : base("parameters")
    {
      this.exposedAttribute = exposedAttribute;
    }

    public override XElement Compile()
    {
      // An attribute whose definition declares no parameters never produces output, even if
      // exposed parameters are attached to it.
      if (exposedAttribute.AttributeDefinition.NumberOfParameters > 0)
      {
        XElement childrenElement = new XElement(ChildrenTag);

        // Multiply operations get 1 for every parameter, all other operations get 0; the same
        // value is used for each parameter.
        float defaultValue = exposedAttribute.AttributeDefinition.Operation == ExposingParametersOperations.Multiply ? 1 : 0;

        // Exposed parameter overrides take priority: each override gets one node named after it,
        // so the number of nodes follows the overrides rather than NumberOfParameters.
        if (exposedAttribute.HasExposedParameters)
        {
          foreach (ModuleAttributeParameter parameterOverride in exposedAttribute.ExposedParameters)
          {
            XElement parameterElem = new XElement(Tag, new XAttribute(IdTag, ParameterNodeName));

            parameterElem.Add(CreateLsStringDataElement(NameAttributeName, parameterOverride.Name));
            parameterElem.Add(CreateFloatDataElement(ValueAttributeName, defaultValue));

            childrenElement.Add(parameterElem);
          }
        }
        else if (exposedAttribute.IsExposed && exposedAttribute.AttributeDefinition.NumberOfParameters > 0)
        {
          // Reached only when the attribute is exposed and has no overrides. Names then come from
          // the count, so 3 parameters give X, Y and Z, each with the default value.
          List<String> parametersNames = GetParametersNames(exposedAttribute.AttributeDefinition);
          for (int iparam = 0; iparam < exposedAttribute.AttributeDefinition.NumberOfParameters; ++iparam)
          {
            XElement parameterElem = new XElement(Tag, new XAttribute(IdTag, ParameterNodeName));

            parameterElem.Add(CreateLsStringDataElement(NameAttributeName, parametersNames[iparam]));
            parameterElem.Add(CreateFloatDataElement(ValueAttributeName, defaultValue));

            childrenElement.Add(parameterElem);
          }
        }

        // If the overrides list was empty, the children list stays empty and the method falls
        // through to return null.
        if (childrenElement.HasElements) return childrenElement;
      }
      return null;
    }

    /// <summary>
    /// Maps a parameter count to names: 1 gives "default", 3 gives X, Y, Z, and 4 gives R, G, B, A.
    /// A count of 2 or above 4 throws ApplicationException. The loop in Compile can therefore index
    /// the result up to NumberOfParameters.
    /// </summary>
    private List<String> GetParametersNames(ModuleAttributeDefinition attributeDefinition)
    {
      if (null == attributeDefinition)
      {
        throw new ArgumentNullException("attributeDefinition");
      }

      if (attributeDefinition.NumberOfParameters == 2)
      {
        throw new System.ApplicationException("ModuleAttributeDefinition " +
            attributeDefinition.Name + " has 2 parameters. This is an invalid case.");
      }

      if (attributeDefinition.NumberOfParameters > 4)
      {
        throw new System.ApplicationException("ModuleAttributeDefinition " +
            attributeDefinition.Name + " has " +
            attributeDefinition.NumberOfParameters +
            " parameters. This is an invalid case.");
      }

      List<String> parametersNames = new List<String>();

      if (attributeDefinition.NumberOfParameters == 1)
      {
        parametersNames.Add(DefaultParameterName);
      }
      if (attributeDefinition.NumberOfParameters == 3)
      {
        parametersNames.Add("X");
        parametersNames.Add("Y");
        parametersNames.Add("Z");
      }
      if (attributeDefinition.NumberOfParameters == 4)
      {
        parametersNames.Add("R");
        parametersNames.Add("G");
        parametersNames.Add("B");
        parametersNames.Add("A");
      }

      return parametersNames;
    }
  }
}
