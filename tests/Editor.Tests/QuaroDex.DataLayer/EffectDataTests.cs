/*
 * Loads the effect definitions copied beside the test binaries, loads Data/Sparks.lsfx against
 * them, edits property data, saves and reloads the effect, and compiles it with Compiler into an
 * XML document whose nodes the tests search. The helpers form one path. LoadDefinitions fills the
 * ModuleDefinition the component definition was built with, then loads the components. LoadEffect
 * builds an Effect over those definitions, and Data reads a property's live data for the default
 * platform and level of detail. Property, Value and Float find a compiled property node by
 * FullName and read its attributes in the invariant culture. Each test loads its own effect, so
 * edits never carry between tests.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.ProcessingLayer.EffectCompiler;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Effect data layer and effect compiler: the definition files shipped with the data layer,
    /// an effect file made for these tests (Data/Sparks.lsfx), edits through the data layer and
    /// the compiled XML.
    /// </summary>
    public class EffectDataTests
    {
        /// <summary>
        /// These are property ids from the shipped component definitions, used as keys by Data.
        /// </summary>
        static readonly Guid EmissionRateId = new Guid("1dfc94fd-6a6e-4303-8d83-64b9f907e03a");
        static readonly Guid ColorId = new Guid("73ceea83-32ba-4135-9f04-8e3fe05771c2");
        static readonly Guid IntensityId = new Guid("f2230e9f-c531-427c-a310-ac435ca627b6");
        /// <summary>
        /// Kept as a string because it is compared with compiled attribute text.
        /// </summary>
        const string TextureId = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so test data is read
        /// from the Data folder beside the source rather than from the output folder.
        /// </summary>
        static string DataFile(string name, [CallerFilePath] string source = null)
        {
            return Path.Combine(Path.GetDirectoryName(source), "Data", name);
        }

        static ComponentDefinition LoadDefinitions()
        {
            // The shipped definitions are read from Assets/Effects under the test run's base
            // directory.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Effects");
            var definition = new ComponentDefinition(new ModuleDefinition());
            definition.ModuleDefinition.Load(Path.Combine(folder, "ModuleDefinitions.xml"));
            // The module definitions must be loaded first, and the helper returns whatever Load
            // returns as the definition to use.
            return definition.Load(Path.Combine(folder, "ComponentDefinitions.xml"));
        }

        static Effect LoadEffect(ComponentDefinition definition, XElement root)
        {
            return new Effect(definition.PropertyDefinitionContainer, definition.ModuleDefinition).Load(root);
        }

        static T Data<T>(Component component, Guid propertyId) where T : PropertyData
        {
            // Properties are keyed by id, and GetData picks the value stored for one platform and
            // level of detail, here the defaults. The cast throws if the stored data is of another
            // type.
            return (T)component.Properties.Properties[propertyId].GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId);
        }

        static XElement Property(XContainer compiled, string fullName)
        {
            // Compiled properties are "node" elements with the id "Property"; Single requires
            // exactly one match per FullName.
            return compiled.Descendants("node").Single(n => (string)n.Attribute("id") == "Property" && Value(n, "FullName") == fullName);
        }

        static string Value(XElement node, string attributeId)
        {
            // Returns null when the attribute is missing, because ?. yields null and a null
            // XAttribute casts to a null string.
            return (string)node.Elements("attribute").FirstOrDefault(a => (string)a.Attribute("id") == attributeId)?.Attribute("value");
        }

        static float Float(XElement node, string attributeId)
        {
            // Compiled numbers are written with a decimal point in any culture, as the comma test
            // checks, so they are parsed invariantly.
            return float.Parse(Value(node, attributeId), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Definitions_load_from_the_shipped_files_and_save_to_xml_that_loads_back_the_same()
        {
            var definition = LoadDefinitions();

            // Assert.Equal compares sequences in order, so this also fixes the order in which
            // factories and phases are listed.
            Assert.Equal(new[] { "particlesystem", "light" }, definition.ComponentFactories.Keys);
            Assert.Equal(new[] { "Lead In", "Loop", "Lead Out" }, definition.PhaseDefinitions.Select(p => p.Name));
            Assert.Equal(Input.TargetVisualId, definition.Inputs.Single().Id);
            var particles = definition.ComponentFactories["particlesystem"];
            Assert.Equal("Appearance.Color", particles.Properties.Properties[ColorId].FullName);
            Assert.Equal(new[] { "Particle" }, particles.Modules.Modules.Select(m => m.Name));

            // The loaded definitions are saved, then loaded into a fresh pair, modules first.
            // Equal XML text on a second save shows the round trip lost nothing.
            var components = definition.Save();
            var modules = definition.ModuleDefinition.Save();
            var reloaded = new ComponentDefinition(new ModuleDefinition());
            reloaded.ModuleDefinition.Load(modules);
            reloaded.Load(components);

            Assert.Equal(modules.ToString(), reloaded.ModuleDefinition.Save().ToString());
            Assert.Equal(components.ToString(), reloaded.Save().ToString());
        }

        [Fact]
        public void An_effect_file_is_loaded_edited_saved_and_compiled()
        {
            var definition = LoadDefinitions();
            var effect = LoadEffect(definition, XDocument.Load(DataFile("Sparks.lsfx")).Root);
            var sparks = effect.Components.Single(c => c.Name == "ParticleSystem");
            // Sparks.lsfx sets the emission rate to 25.
            Assert.Equal(25f, Data<FloatPropertyData>(sparks, EmissionRateId).Value);

            // Edits through the data layer, then a save and a fresh load.
            Data<FloatPropertyData>(sparks, EmissionRateId).Value = 40;
            // Data returns the live data objects, so these edits reach effect.Save without any
            // further step.
            sparks.End = 4;
            // The new key goes in at index 1, making three frames. Its Value of 51 compiles to an
            // alpha of 51 / 255 = 0.2.
            Data<ColorRampPropertyData>(sparks, ColorId).Channels[0].KeyFrames.Insert(1,
                new ColorKeyFrame { Time = 0.5f, ValueColor = Color.Red, Value = 51 });
            // GetTempFileName creates the file, and the finally block deletes it even if saving or
            // loading throws.
            var file = Path.GetTempFileName();
            try
            {
                new XDocument(effect.Save()).Save(file);
                effect = LoadEffect(definition, XDocument.Load(file).Root);
            }
            finally
            {
                File.Delete(file);
            }
            sparks = effect.Components.Single(c => c.Name == "ParticleSystem");
            Assert.Equal(40f, Data<FloatPropertyData>(sparks, EmissionRateId).Value);
            Assert.Equal(4f, sparks.End);

            var compiled = new Compiler().Compile(effect);

            // The first node of the "Effect" region holds the effect's own attributes. After End
            // was set to 4, its Duration reads 4; the unedited file gives 3.5 in the culture test
            // below.
            var effectRoot = compiled.Root.Elements("region").Single(r => (string)r.Attribute("id") == "Effect").Element("node");
            Assert.Equal(4f, Float(effectRoot, "Duration"));
            // Phase nodes are read in document order, giving one PlayCount per phase.
            Assert.Equal(new[] { "1", "3" }, compiled.Descendants("node").Where(n => (string)n.Attribute("id") == "Phase").Select(n => Value(n, "PlayCount")));
            // The muted track's light is left out of the full compile.
            Assert.Equal(new[] { "ParticleSystem" }, compiled.Descendants("node").Where(n => (string)n.Attribute("id") == "EffectComponent").Select(n => Value(n, "Name")));
            Assert.Equal(40f, Float(Property(compiled, "Emission Rate"), "Value"));
            // The Offset property is bound to the effect input named "Target".
            Assert.Equal("Target", Value(Property(compiled, "Offset"), "Input"));
            Assert.Equal("1", Value(compiled.Descendants("node").Single(n => (string)n.Attribute("id") == "Input"), "Type"));

            var frames = Property(compiled, "Appearance.Color").Descendants("node").Where(n => (string)n.Attribute("id") == "Frame").ToList();
            Assert.Equal(3, frames.Count);
            // The middle key compiles to a float4: Color.Red gives x = 1, y = 0, z = 0, and alpha
            // 51 gives w = 0.2 once rounded to 3 places.
            var middle = frames[1].Descendants("float4").Single();
            Assert.Equal(0.5f, Float(frames[1], "Time"));
            Assert.Equal(new[] { 1f, 0f, 0f, 0.2f }, new[] { "x", "y", "z", "w" }.Select(a => (float)Math.Round((float)middle.Attribute(a), 3)));

            // The texture reference compiles to its id, and becomes the effect's only dependency.
            Assert.Equal(TextureId, Value(Property(compiled, "Appearance.Texture"), "Value"));
            var dependency = compiled.Descendants("node").Single(n => (string)n.Attribute("id") == "DependentResource");
            Assert.Equal(TextureId, Value(dependency, "Object"));

            // The exposed colour attribute names its property and gets one parameter per channel
            // of the colour, each 1 for a multiplying attribute.
            var module = compiled.Descendants("node").Single(n => (string)n.Attribute("id") == "Module");
            Assert.Equal("Particle", Value(module, "Name"));
            Assert.Equal("Appearance.Color", Value(module.Descendants("node").Single(), "Object"));
            // Only direct children of the colour property count, not nodes nested deeper.
            var parameters = Property(compiled, "Appearance.Color").Element("children").Elements("node").Where(n => (string)n.Attribute("id") == "Parameter");
            Assert.Equal(new[] { "R", "G", "B", "A" }, parameters.Select(p => Value(p, "Name")));
            Assert.All(parameters, p => Assert.Equal(1f, Float(p, "Value")));
        }

        [Fact]
        public void An_effect_compiled_where_the_decimal_separator_is_a_comma_writes_a_point()
        {
            var effect = LoadEffect(LoadDefinitions(), XDocument.Load(DataFile("Sparks.lsfx")).Root);
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE formats 3.5 as "3,5", so this catches any number written in the thread's
            // culture. The finally block restores the culture for later tests on the thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var compiled = new Compiler().Compile(effect);
                var effectRoot = compiled.Root.Elements("region").Single(r => (string)r.Attribute("id") == "Effect").Element("node");
                // The phases last 1 s and 2.5 s.
                Assert.Equal("3.5", Value(effectRoot, "Duration"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Preview_compile_follows_the_mute_state_overrides_of_the_tracks()
        {
            var effect = LoadEffect(LoadDefinitions(), XDocument.Load(DataFile("Sparks.lsfx")).Root);
            // Reads the Type attribute of every compiled component, in document order.
            Func<XDocument, string[]> names = d => d.Descendants("node").Where(n => (string)n.Attribute("id") == "EffectComponent").Select(n => Value(n, "Type")).ToArray();

            var preview = new Compiler().CompileForPreview(effect);

            // A preview compile writes no Dependencies region.
            Assert.Empty(preview.Root.Elements("region").Where(r => (string)r.Attribute("id") == "Dependencies"));
            // With the file's override states, the preview includes the Light that the full
            // compile leaves out.
            Assert.Equal(new[] { "ParticleSystem", "Light" }, names(preview));

            effect.TrackGroups[0].Tracks[0].MuteStateOverride = MuteStateOverride.Muted;
            effect.TrackGroups[0].Tracks[1].MuteStateOverride = MuteStateOverride.Normal;
            // Muting the first track drops the particle system, and setting the second track to
            // Normal leaves its light out too, so no component remains.
            Assert.Empty(names(new Compiler().CompileForPreview(effect)));
        }

        [Fact]
        public void Spline_ramps_compile_to_cubic_segments_that_join_the_keys()
        {
            var effect = LoadEffect(LoadDefinitions(), XDocument.Load(DataFile("Sparks.lsfx")).Root);
            var sparks = effect.Components.Single(c => c.Name == "ParticleSystem");
            // The lifespan's first channel is reset to two keys, (0, 0) and (1, 2).
            var channel = Data<FloatRampPropertyData>(sparks, ComponentFactory.LifespanId).Channels[0];
            channel.KeyFrames.Clear();
            channel.KeyFrames.Add(new FloatKeyFrame { Time = 0, Value = 0 });
            channel.KeyFrames.Add(new FloatKeyFrame { Time = 1, Value = 2 });

            // The same channel is compiled twice, first as Spline and then as FreeTangentSpline.
            // It is changed in place, so the second pass starts from the first pass's state.
            foreach (var type in new[] { RampChannelType.Spline, RampChannelType.FreeTangentSpline })
            {
                channel.Type = type;
                if (type == RampChannelType.FreeTangentSpline)
                {
                    // Conversion turns the two keys into four key frames.
                    channel.ConvertToFreeTangentCurve();
                    Assert.Equal(4, channel.KeyFrames.Count);
                }

                var lifespan = Property(new Compiler().Compile(effect), "Lifespan");
                // FrameType is written as the enum's integer value.
                Assert.Equal(((int)type).ToString(), Value(lifespan.Descendants("node").Single(n => (string)n.Attribute("id") == "Frames"), "FrameType"));
                var segments = lifespan.Descendants("node").Where(n => (string)n.Attribute("id") == "Frame").ToList();
                Assert.NotEmpty(segments);
                // Each segment is a*t^3 + b*t^2 + c*t + d in time since its start; the first
                // starts at the first key and the last ends at the second key.
                Assert.Equal(0f, Float(segments[0], "D"), 3);
                Assert.Equal(1f, Float(segments.Last(), "Time"), 3);
                // Evaluates each cubic at its own length using Horner's rule. Each segment's D
                // must equal the value where the previous segment ended, to 2 places, and the
                // final value must be 2, the second key. For example, a single segment from 0 to 1
                // with D = 0 needs A + B + C = 2.
                float start = 0, value = 0;
                foreach (var segment in segments)
                {
                    Assert.Equal(value, Float(segment, "D"), 2);
                    // Time is each segment's end, so its length is that end minus the previous
                    // end, and the first segment starts at 0.
                    float t = Float(segment, "Time") - start;
                    value = ((Float(segment, "A") * t + Float(segment, "B")) * t + Float(segment, "C")) * t + Float(segment, "D");
                    start = Float(segment, "Time");
                }
                Assert.Equal(2f, value, 2);
            }
        }

        [Fact]
        public void Fixed_functions_compile_the_coefficients_of_their_control_points()
        {
            var effect = LoadEffect(LoadDefinitions(), XDocument.Load(DataFile("Sparks.lsfx")).Root);
            // The light's track is muted in the file, and unmuting it brings the Light and its
            // Intensity into the full compile.
            effect.TrackGroups[0].Tracks[1].Muted = false;
            var data = Data<FixedFunctionPropertyData>(effect.Components.Single(c => c.Name == "Light"), IntensityId);

            // Points (0,0), (0.5,1), (1,0) over 0..2 give -8t^2 + 8t.
            data.FunctionType = FixedFunctionType.Quadratic;
            // Maximum 2 raises the peak to 2: at t = 0.5, -8·0.25 + 8·0.5 = 2, while t = 0 and t =
            // 1 both give 0.
            data.Maximum = 2;
            var intensity = Property(new Compiler().Compile(effect), "Intensity");
            Assert.Equal("1", Value(intensity, "FunctionType"));
            // A, B and C are the coefficients of t², t and 1, rounded to 4 places.
            Assert.Equal(new[] { -8f, 8f, 0f }, new[] { "A", "B", "C" }.Select(a => (float)Math.Round(Float(intensity, a), 4)));

            // Points (0,0) and (0.5,1): period 0.5, swing 2 around 1.
            data.FunctionType = FixedFunctionType.Sinusoidal;
            // The phase of 0.25 becomes the C term of the sine.
            data.Phase = 0.25f;
            intensity = Property(new Compiler().Compile(effect), "Intensity");
            // B is 2π / 0.5 = 4π for the 0.5 period, C is 2π·0.25 = π/2 from the phase, and D is
            // the centre value 1, all compared to 3 places.
            Assert.Equal(new[] { 2, Math.Round(4 * Math.PI, 3), Math.Round(Math.PI / 2, 3), 1 },
                new[] { "A", "B", "C", "D" }.Select(a => Math.Round(Float(intensity, a), 3)));
        }
    }
}
