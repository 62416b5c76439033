/*
 * Builds an effect with the effect editor, compiles it, imports it as an effect resource and
 * checks it in the previewer: playback, undoable edits saved into the compiled effect, Save As,
 * the reference search, and the view's layout. The constructor sets up shared framework state:
 * data paths in a fresh temporary folder, the effect definition files, services, a loaded main
 * module and an empty effects package. Each test then makes its own effects through the effect
 * editor and opens them in the previewer. Dispose closes the previewer's documents, deletes the
 * folder and reloads the resource manager.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using QuaroDex.EngineLayer.EffectEditor;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Documents;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Views;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The effect previewer: an effect made and compiled by the effect editor, imported as an
    /// effect resource, is opened in an instance document as the previewer's form does, played by
    /// its view, and its exposed parameter is edited with undo and saved into the compiled effect, or
    /// saved as a new effect resource.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class EffectPreviewerTests : IDisposable
    {
        /// <summary>
        /// Temporary folder that holds all data for one test instance. It is deleted in Dispose.
        /// </summary>
        private readonly string root;

        public unsafe EffectPreviewerTests()
        {
            // A new GUID in the folder name keeps parallel or repeated runs from sharing files.
            root = Path.Combine(Path.GetTempPath(), "fx003-" + Guid.NewGuid().ToString("N"));
            // Editor and game data both point at the temporary folder. The trailing slash is there
            // because other paths are appended to it as text.
            ToolFramework.Instance.EditorDataPath = ToolFramework.Instance.GameDataPath = root + "/";
            // The folder of the module definition path, with backslashes turned into forward
            // slashes before the directory part is taken.
            string definitions = Path.GetDirectoryName(FrameworkPlugin.EffectEditorModuleDefinitionPath.Replace('\\', '/'));
            Directory.CreateDirectory(definitions);
            // Copies the two definition files from the test output's Assets/Effects folder. The
            // true argument overwrites copies left from an earlier run.
            foreach (var name in new[] { "ModuleDefinitions.xml", "ComponentDefinitions.xml" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Effects", name), Path.Combine(definitions, name), true);
            // Effect editor parameters must load from the copied definitions before any effect
            // document or component factory is used.
            Assert.True(new EffectEditorPlugin().InitializeEffectEditorParameters());

            // The main module with an effects package; the resource manager listens to its files.
            var services = ToolFramework.Instance.ServiceManagerInstance ?? (ToolFramework.Instance.ServiceManagerInstance = new ServiceManager());
            // FileEventService is added only once, so a second test instance does not register a
            // duplicate.
            if (services.GetService<FileEventService>() == null)
                services.AddService(new FileEventService());
            // The framework plugin must initialize before the module manager can create a module.
            Assert.True(new FrameworkPlugin().Init());
            // A fresh module GUID, which the assertion below uses to check that the module is
            // active after loading.
            string guid = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Main", "Adventure", guid);
            ((ToolFramework.Instance.Game as EoCPlugin.EoCPluginClass) ?? new EoCPlugin.EoCPluginClass()).LoadModule(guid);
            Assert.Equal(guid, FrameworkPlugin.MModManager.ActiveMod.GUID.ToString());
            // The effects package folder inside the main module's content. AddEffect(...,
            // "Effects", ...) in the tests refers to this package.
            string package = Path.Combine(root, "Public", "Main", "Content", "[PAK]_Effects");
            Directory.CreateDirectory(package);
            // An empty package file, so the package exists before any effect is added to it.
            File.WriteAllBytes(Path.Combine(package, "Effects.lsb"), new byte[0]);
        }

        /// <summary>
        /// Runs after each test and undoes the constructor's work in reverse.
        /// </summary>
        public void Dispose()
        {
            // Walks a copy of the document list, so the loop still works if CloseDocument removes
            // entries from Documents.
            EffectPreviewerDocumentManager.Instance.Documents.ToList().ForEach(d => EffectPreviewerDocumentManager.Instance.CloseDocument(d));
            Directory.Delete(root, true);
            // Reloads once the folder is gone, so effects added by this test are not read from
            // disk again.
            ResourceManager.Instance.Load();
        }

        /// <summary>
        /// Covers the full previewer path: compile, import, play, edit, save, undo, and Save As.
        /// </summary>
        [Fact]
        public void An_effect_resource_plays_and_its_exposed_parameter_is_edited_with_undo()
        {
            // A light whose radius is exposed, saved and compiled by the effect editor.
            var source = (EffectDocument)EffectEditorDocumentManager.Instance.NewDocument("lsefx");
            // The effect being authored; the component and the exposed flag are set on it before
            // saving.
            var visualEffect = source.VisualEffect;
            // Adds a light component at time 0 on the first track of the first track group.
            source.AddComponent(visualEffect.PropertyDefinitionContainer.ComponentDefinition.ComponentFactories["light"], visualEffect.TrackGroups[0].Tracks[0], 0f);
            // Single throws unless exactly one attribute across the light's modules is named
            // Radius.
            visualEffect.Components.Single().Modules.Modules.SelectMany(m => m.ModuleAttributes.Values).Single(a => a.Name == "Radius").IsExposed = true;
            source.FileName = Path.Combine(root, "Glow.lsefx");
            Assert.True(source.Save());
            EffectEditorDocumentManager.Instance.CloseDocument(source);
            string compiled = Path.Combine(root, "Glow.lsfx");
            // Compiles the saved source file into the .lsfx file that gets imported.
            EffectCompiler.Instance.Compile(Path.Combine(root, "Glow.lsefx"), compiled);

            ResourceManager.Instance.AddEffect(compiled, "Effects", false);
            ResourceManager.Instance.Load();
            // The resource name comes from the file name without its extension, so Glow.lsfx
            // becomes Glow.
            var resource = ResourceManager.Instance.GetResources().Values.OfType<EffectResource>().Single(r => r.Name == "Glow");

            var document = (EffectInstanceDocument)EffectPreviewerDocumentManager.Instance.NewDocument("fxi");
            // Setting the resource is what gives the document its Effect, so it must come before
            // document.Effect is read.
            document.EffectResourceInstance = resource;
            var effect = document.Effect;
            // The exposed Radius shows up as exactly one parameter. Its starting value is 1.
            var parameter = effect.Components.Single().Modules.Single().Attributes.Single(a => a.Name == "Radius").Parameters.Single();
            Assert.Equal(1f, parameter.Value);

            using (var form = new Form())
            {
                // The view is made inside the form's using block, so it is disposed along with the
                // form.
                var view = (EffectInstanceView)document.CreateView();
                // A Form-derived view has to stop being top-level before WinForms lets it be added
                // as a child control.
                view.TopLevel = false;
                // Its render frame, made once the view is placed, plays the effect, round again
                // after its end.
                form.Controls.Add(view);
                // Steps playback through one whole duration and then 0.25 more. The asserted time
                // of 0.25 shows that playback wrapped back to the start.
                view.Update(0, effect.EffectDuration);
                view.Update(0, 0.25f);
                Assert.True(view.IsPlaying);
                Assert.Equal(0.25f, effect.CurrentPlayingTime);

                // Running the edit through document.Commands puts it on the undo stack.
                document.Commands.Do(new ModifyModuleAttributeParameterValueCommand(parameter, 2f));
                Assert.Equal(2f, parameter.Value);
                Assert.True(document.Save());
                document.Commands.Undo();
                Assert.Equal(1f, parameter.Value);
            }

            // The saved value is the one the effect resource gives now.
            Func<EffectResource, float> saved = r =>
            {
                // Opens a new Effect from the resource to read what was saved, separate from the
                // document's edited copy.
                using (var reopened = new DortaLor.Effect(r))
                    return reopened.Components.Single().Modules.Single().Attributes.Single().Parameters.Single().Value;
            };
            Assert.Equal(2f, saved(resource));

            // Save As after an edit makes a new resource that holds the edit; the original keeps its
            // name and value.
            document.Commands.Do(new ModifyModuleAttributeParameterValueCommand(parameter, 3f));
            // Save As after setting 3: the new resource must hold 3, while the original keeps the
            // 2 saved earlier.
            Assert.True(document.SaveAs("Glow_000"));
            var copy = ResourceManager.Instance.GetResources().Values.OfType<EffectResource>().Single(r => r.Name == "Glow_000");
            Assert.Equal("Glow", resource.Name);
            // The copy is a separate resource with its own GUID, not a renamed original.
            Assert.NotEqual(resource.GUID, copy.GUID);
            Assert.Equal(2f, saved(resource));
            Assert.Equal(3f, saved(copy));
        }

        /// <summary>
        /// An attribute without parameters is edited through its value directly.
        /// </summary>
        [Fact]
        public void An_edited_fixed_function_attribute_is_saved_into_the_effect()
        {
            // A light whose intensity, a fixed function of time (a ramp from 1 to 1), is exposed.
            var source = (EffectDocument)EffectEditorDocumentManager.Instance.NewDocument("lsefx");
            var visualEffect = source.VisualEffect;
            source.AddComponent(visualEffect.PropertyDefinitionContainer.ComponentDefinition.ComponentFactories["light"], visualEffect.TrackGroups[0].Tracks[0], 0f);
            // Intensity is exposed, but, as the assertion below shows, it has no parameters.
            visualEffect.Components.Single().Modules.Modules.SelectMany(m => m.ModuleAttributes.Values).Single(a => a.Name == "Intensity").IsExposed = true;
            source.FileName = Path.Combine(root, "Flicker.lsefx");
            Assert.True(source.Save());
            EffectEditorDocumentManager.Instance.CloseDocument(source);
            string compiled = Path.Combine(root, "Flicker.lsfx");
            EffectCompiler.Instance.Compile(Path.Combine(root, "Flicker.lsefx"), compiled);
            ResourceManager.Instance.AddEffect(compiled, "Effects", false);
            ResourceManager.Instance.Load();
            var resource = ResourceManager.Instance.GetResources().Values.OfType<EffectResource>().Single(r => r.Name == "Flicker");

            var document = (EffectInstanceDocument)EffectPreviewerDocumentManager.Instance.NewDocument("fxi");
            document.EffectResourceInstance = resource;
            var attribute = document.Effect.Components.Single().Modules.Single().Attributes.Single(a => a.Name == "Intensity");
            // With no parameters, the edit uses ModifyModuleAttributeValueCommand instead of the
            // parameter command.
            Assert.False(attribute.HasParameters);
            // Its value is where the ramp starts.
            Assert.Equal(1f, attribute.Value);

            document.Commands.Do(new ModifyModuleAttributeValueCommand(attribute, 0.5f));
            Assert.True(document.Save());

            // Reads the compiled effect back through the resource to check that 0.5 was written
            // into it.
            using (var reopened = new DortaLor.Effect(resource))
                Assert.Equal(0.5f, reopened.Components.Single().Modules.Single().Attributes.Single().Value);
        }

        /// <summary>
        /// The reference search must match the searched resource to open documents, not just list
        /// every open document.
        /// </summary>
        [Fact]
        public void A_reference_search_finds_only_the_instance_documents_of_the_searched_effect()
        {
            // Two compiled effects, each a light.
            foreach (var name in new[] { "Ember", "Spark" })
            {
                var source = (EffectDocument)EffectEditorDocumentManager.Instance.NewDocument("lsefx");
                source.AddComponent(source.VisualEffect.PropertyDefinitionContainer.ComponentDefinition.ComponentFactories["light"], source.VisualEffect.TrackGroups[0].Tracks[0], 0f);
                source.FileName = Path.Combine(root, name + ".lsefx");
                Assert.True(source.Save());
                EffectEditorDocumentManager.Instance.CloseDocument(source);
                // Each source file is compiled and added on its own turn of the loop. Load runs
                // once for both afterwards.
                EffectCompiler.Instance.Compile(Path.Combine(root, name + ".lsefx"), Path.Combine(root, name + ".lsfx"));
                ResourceManager.Instance.AddEffect(Path.Combine(root, name + ".lsfx"), "Effects", false);
            }
            ResourceManager.Instance.Load();
            var effects = ResourceManager.Instance.GetResources().Values.OfType<EffectResource>().ToList();
            var ember = effects.Single(r => r.Name == "Ember");
            var spark = effects.Single(r => r.Name == "Spark");

            // Only Ember is open in the previewer.
            var document = (EffectInstanceDocument)EffectPreviewerDocumentManager.Instance.NewDocument("fxi");
            document.EffectResourceInstance = ember;
            // A plugin service holding only the previewer plugin, so every reference found comes
            // from it.
            var plugins = new PluginService();
            plugins.AddPlugin(new QuaroDex.EngineLayer.EffectPreviewerPlugin.EffectPreviewerPlugin());

            var references = new System.Collections.Generic.List<IReference>();
            // The same list is passed by ref to both calls. The first call must leave it empty, so
            // the single entry after the second call is Ember's document.
            plugins.FindResourceReferences(spark, ref references);
            Assert.Empty(references);
            plugins.FindResourceReferences(ember, ref references);
            Assert.Single(references);
        }

        [Fact]
        public void The_timeline_sits_above_the_dock_panel_of_an_instance_view()
        {
            var document = (EffectInstanceDocument)EffectPreviewerDocumentManager.Instance.NewDocument("fxi");
            using (var view = (EffectInstanceView)document.CreateView())
            {
                // Forces docking layout, so the bounds below reflect the view's arrangement.
                view.PerformLayout();
                var timeline = view.Controls.OfType<UiLibrary.Controls.Timeline>().Single();
                var dockPanel = view.Controls.OfType<WeifenLuo.WinFormsUI.Docking.DockPanel>().Single();
                // Timeline: anchored at the top, full client width, at its own height.
                Assert.Equal(new System.Drawing.Rectangle(0, 0, view.ClientSize.Width, timeline.Height), timeline.Bounds);
                // The dock panel takes everything below the timeline's bottom edge.
                Assert.Equal(System.Drawing.Rectangle.FromLTRB(0, timeline.Bottom, view.ClientSize.Width, view.ClientSize.Height), dockPanel.Bounds);
            }
        }
    }
}
