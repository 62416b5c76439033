/*
 * Writes one component as an element holding its name, instance id, factory type name, track
 * index, and start and end times, followed by an optional children list. The children list gets a
 * modules node when the component exposes modules, and a properties node when it has properties
 * marked for compilation. The list is added only if at least one of these was written.
 */
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using System;
using System.Linq;
using System.Xml.Linq;
using PropertyCompiler =
    QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class ComponentCompiler : BaseCompiler
  {
    private const string TrackAttributeName = "Track";
    private const string StartTimeAttributeName = "StartTime";
    private const string EndTimeAttributeName = "EndTime";

    private readonly Component component;
    private readonly Effect effect;
    private readonly Platform platform = new Win32Platform();

    public ComponentCompiler(Effect effect, Component component)
      : base("EffectComponent")
    {
      if (null == component)
      {
        throw new ArgumentNullException("component");
      }

      this.component = component;
      this.effect = effect;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();

      element.Add(CreateLsStringDataElement(NameAttributeName, component.Name));
      element.Add(CreateGuidDataElement(IdAttributeName, component.InstanceName));
      element.Add(CreateLsStringDataElement(TypeAttributeName,
                                            component.ComponentFactory.Name));
      // The track is written as a position, not a name: the component's track is resolved to its
      // track group, and that group's index in the effect's TrackGroups list is used, so a
      // component in the third group gets 2.
      element.Add(CreateUInt32DataElement(TrackAttributeName,
                                          effect.TrackGroups.IndexOf(effect.
                                              FindTrackGroup(component.Track))));
      element.Add(CreateFloatDataElement(StartTimeAttributeName, component.Start));
      element.Add(CreateFloatDataElement(EndTimeAttributeName, component.End));

      XElement childrenElement = new XElement(ChildrenTag);

      var modules = component.ExposedModules;
      if (modules.Any()) childrenElement.Add(new ModulesCompiler(modules).Compile());

      // PropertiesForCompilation is keyed; only its values are passed on, copied into a list in
      // enumeration order.
      var properties = component.Properties.PropertiesForCompilation.Values.ToList();
      if (properties.Any())
        childrenElement.Add(new PropertyCompiler.PropertiesCompiler(component, properties).
            Compile());

      if (childrenElement.HasElements) element.Add(childrenElement);
      return element;
    }
  }
}
