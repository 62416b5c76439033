/*
 * Exercises the effect editor through its shared singletons: the tool framework, the document
 * manager, the clipboard and the effect compiler. The constructor points EditorDataPath at a fresh
 * temp folder, copies the module and component definition XML files there and initializes the
 * plugin, which must happen before any document is made. Tests create documents through the
 * document manager and edit them with document commands, checking the undo and redo steps. They
 * also save, reload and compile effects, drive views and row editors inside a host Form, and open
 * the editor form. Dispose closes every document, empties the clipboard and deletes the folder.
 * The collection attribute keeps these tests from running in parallel over the same singletons.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AlnoTix;
using DortaLor;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor;
using QuaroDex.EngineLayer.EffectEditor.Controls;
using QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using Xunit;
using Component = QuaroDex.DataLayer.Component;
using Effect = QuaroDex.DataLayer.Effect;
using Module = QuaroDex.DataLayer.Module.Module;

namespace Editor.Tests
{
    /// <summary>
    /// The effect editor: documents made by its document manager, edited through the
    /// document's undoable commands, saved, loaded back and compiled through EffectCompiler.
    /// The definitions are the ones the data layer ships, loaded by the plugin from the editor data folder.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class EffectEditorTests : IDisposable
    {
        /// <summary>
        /// Temp folder for one test, ending in "/" so that framework paths built from it by
        /// concatenation stay inside it.
        /// </summary>
        private readonly string root;

        public EffectEditorTests()
        {
            // Each test instance gets its own GUID-named folder.
            root = Path.Combine(Path.GetTempPath(), "fx002-" + Guid.NewGuid().ToString("N")) + "/";
            ToolFramework.Instance.EditorDataPath = root;
            // The plugin reads <EditorDataPath>Mods\Shared\Assets\Effects; BelraLor's paths take
            // the backslashes as separators.
            string definitions = Path.GetDirectoryName(FrameworkPlugin.EffectEditorModuleDefinitionPath.Replace('\\', '/'));
            Directory.CreateDirectory(definitions);
            foreach (var name in new[] { "ModuleDefinitions.xml", "ComponentDefinitions.xml" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Effects", name), Path.Combine(definitions, name), true);
            Assert.True(new EffectEditorPlugin().InitializeEffectEditorParameters());
        }

        public void Dispose()
        {
            // ToList takes a copy first, because closing a document changes the Documents
            // collection that is being walked.
            EffectEditorDocumentManager.Instance.Documents.ToList().ForEach(d => EffectEditorDocumentManager.Instance.CloseDocument(d));
            // Cut and Copy leave content in the shared clipboard, so it is emptied before the next
            // test.
            ClipboardManager.Instance.ClearAllModulesStuff();
            ClipboardManager.Instance.ClearAllSavedTracksStuff();
            Directory.Delete(root, true);
        }

        private static EffectDocument NewDocument()
        {
            // The "lsefx" document type yields an EffectDocument; the cast throws if it does not.
            return (EffectDocument)EffectEditorDocumentManager.Instance.NewDocument("lsefx");
        }

        private static ComponentFactory Factory(Effect effect, string name)
        {
            return effect.PropertyDefinitionContainer.ComponentDefinition.ComponentFactories[name];
        }

        private static ModuleFactory ModuleFactory(Effect effect, string name)
        {
            // Single throws unless exactly one module definition carries the name.
            return effect.PropertyDefinitionContainer.ComponentDefinition.ModuleDefinition.Modules.Values.Single(m => m.Name == name);
        }

        [Fact]
        public void Components_tracks_and_modules_are_edited_with_undo_and_redo()
        {
            var document = NewDocument();
            var effect = document.VisualEffect;
            // A new effect starts with one track group of five tracks.
            Assert.Equal(5, effect.TrackGroups.Single().Tracks.Count);
            var track = effect.TrackGroups[0].Tracks[0];

            document.AddComponent(Factory(effect, "particlesystem"), track, 0.5f);
            // A component dropped before another is cut to end where the next one starts.
            document.AddComponent(Factory(effect, "particlesystem"), track, 0.2f);
            // Trace: the first drop at 0.5 gives 0.5 to 1.5, a 1 s component. The drop at 0.2 is
            // expected to start at 0 and be cut to end at 0.5.
            Assert.Equal(new[] { Tuple.Create(0f, 0.5f), Tuple.Create(0.5f, 1.5f) },
                track.Components.OrderBy(c => c.Start).Select(c => Tuple.Create(c.Start, c.End)));
            // A gap shorter than the 0.1 s minimum gets no component.
            document.AddComponent(Factory(effect, "particlesystem"), track, 1.55f);
            document.AddComponent(Factory(effect, "particlesystem"), track, 1.52f);
            // The drop at 1.55 is added after the 1.5 end. The one at 1.52 falls in the 0.05 s gap
            // left before it and adds nothing, so the count is 3.
            Assert.Equal(3, track.Components.Count);
            Assert.True(document.IsModified);

            // The component starting at 0.5, in start order.
            var component = track.Components.OrderBy(c => c.Start).ElementAt(1);
            document.SelectComponent(component, false);
            Assert.True(component.Selected);
            // Components begin with modules of their own, so the check is relative to this count.
            int modules = component.Modules.Modules.Count;
            document.AddModule(component, ModuleFactory(effect, "Movement"));
            Module movement = component.Modules.Modules.Single(m => m.Name == "Movement");
            Assert.Equal(modules + 1, component.Modules.Modules.Count);

            document.Commands.Undo();
            Assert.DoesNotContain(component.Modules.Modules, m => m.Name == "Movement");
            document.Commands.Redo();
            Assert.Contains(component.Modules.Modules, m => m.Name == "Movement");

            // A second module of the same type mutes the active one in its own undo step.
            document.AddModule(component, ModuleFactory(effect, "Movement"));
            // The first Movement is muted and exactly one Movement stays active.
            Assert.True(movement.IsMuted);
            Assert.Equal(1, component.Modules.Modules.Count(m => m.Name == "Movement" && !m.IsMuted));

            // A required module is not deleted.
            var required = component.Modules.Modules.First(m => m.ModuleFactory.Required);
            document.DeleteModule(required);
            Assert.Contains(required, component.Modules.Modules);

            // Deleting a module that is not last moves it to the end first; one undo restores
            // it at its place.
            var order = component.Modules.Modules.OrderBy(m => m.Index).ToList();
            var first = component.Modules.Modules.OrderBy(m => m.Index).First(m => !m.ModuleFactory.Required);
            document.DeleteModule(first);
            Assert.DoesNotContain(first, component.Modules.Modules);
            document.Commands.Undo();
            Assert.Equal(order, component.Modules.Modules.OrderBy(m => m.Index));

            // The assertion expects these two undo steps to reach back past the mute, leaving the
            // first Movement active.
            document.Commands.Undo();
            document.Commands.Undo();
            Assert.False(movement.IsMuted);

            document.AddNewTrackGroup();
            Assert.Equal(2, effect.TrackGroups.Count);
            // The added group must get an id of its own.
            Assert.NotEqual(effect.TrackGroups[0].Ids.Single(), effect.TrackGroups[1].Ids.Single());
            // Undoing everything returns the effect to its new state, and IsModified goes back to
            // false with it.
            document.Commands.UndoAll();
            Assert.Single(effect.TrackGroups);
            Assert.Empty(effect.Components);
            Assert.False(document.IsModified);
        }

        [Fact]
        public void Cut_copy_and_paste_place_components_in_free_time_with_undo()
        {
            var document = NewDocument();
            var effect = document.VisualEffect;
            var group = effect.TrackGroups[0];
            document.AddComponent(Factory(effect, "light"), group.Tracks[0], 0f);
            var light = effect.Components.Single();
            document.SelectComponent(light, false);

            Assert.True(document.CanCut);
            document.Cut();
            Assert.Empty(effect.Components);
            Assert.True(document.CanPaste);
            // A single component pastes around the given time into the given track.
            Assert.Equal(EffectDocument.PastedObject.Component, document.Paste(group.Tracks[2], 3f));
            var pasted = group.Tracks[2].Components.Single();
            // A paste at 3 is expected to start at 2.5, half a second before the given time.
            Assert.Equal(2.5f, pasted.Start);
            document.Commands.Undo();
            // The first undo takes back the paste and the second takes back the cut, returning the
            // same light object to track 0.
            document.Commands.Undo();
            Assert.Empty(group.Tracks[2].Components);
            Assert.Same(light, group.Tracks[0].Components.Single());

            // A copy pasted onto an occupied time lands in the nearest free gap of the track.
            document.SelectComponent(light, false);
            document.Copy();
            // The light holds 0 to 1 on track 0, so the copy pasted at 0.5 is expected to start at
            // 1.
            Assert.Equal(EffectDocument.PastedObject.Component, document.Paste(group.Tracks[0], 0.5f));
            Assert.Equal(new[] { 0f, 1f }, group.Tracks[0].Components.Select(c => c.Start).OrderBy(t => t));
            document.Commands.Undo();
            Assert.Single(group.Tracks[0].Components);
        }

        [Fact]
        public void A_saved_document_loads_back_and_compiles()
        {
            var document = NewDocument();
            var effect = document.VisualEffect;
            document.AddComponent(Factory(effect, "particlesystem"), effect.TrackGroups[0].Tracks[0], 0f);
            document.AddComponent(Factory(effect, "light"), effect.TrackGroups[0].Tracks[1], 1f);

            // The editor saves effects in the effect source folder.
            document.FileName = FrameworkPlugin.EffectEditorEffectsSourcePath + "Sparks.lsefx";
            // The folder must exist before Save, and the backslashes are replaced so that
            // GetDirectoryName can split the path.
            Directory.CreateDirectory(Path.GetDirectoryName(document.FileName.Replace('\\', '/')));
            Assert.True(document.Save());
            Assert.False(document.IsModified);
            // The name is kept before CloseDocument.
            string fileName = document.FileName;
            EffectEditorDocumentManager.Instance.CloseDocument(document);

            var loaded = (EffectDocument)EffectEditorDocumentManager.Instance.OpenDocument(fileName);
            Assert.NotNull(loaded);
            // Components load back in order, named from their definitions rather than the
            // lowercase factory keys.
            Assert.Equal(new[] { "ParticleSystem", "Light" }, loaded.VisualEffect.Components.Select(c => c.Name));
            // With the light placed at 1 s, the duration is expected to be 2 s.
            Assert.Equal(2f, loaded.VisualEffect.Duration);
            // Opening a file that is already open returns the open document.
            Assert.Same(loaded, EffectEditorDocumentManager.Instance.OpenDocument(fileName));

            string compiled = Path.Combine(root, "Sparks.lsfx");
            EffectCompiler.Instance.Compile(fileName, compiled);
            // The compiled file is XML. Each node with id EffectComponent must hold exactly one
            // attribute element with id Type, whose value is read.
            var types = XDocument.Load(compiled).Descendants("node")
                .Where(n => (string)n.Attribute("id") == "EffectComponent")
                .Select(n => (string)n.Elements("attribute").Single(a => (string)a.Attribute("id") == "Type").Attribute("value"));
            Assert.Equal(new[] { "ParticleSystem", "Light" }, types);
        }

        [Fact]
        public void Answering_no_to_the_save_prompt_reverts_to_the_saved_effect()
        {
            var document = NewDocument();
            var effect = document.VisualEffect;
            document.AddComponent(Factory(effect, "particlesystem"), effect.TrackGroups[0].Tracks[0], 0f);
            document.FileName = FrameworkPlugin.EffectEditorEffectsSourcePath + "Smoke.lsefx";
            Directory.CreateDirectory(Path.GetDirectoryName(document.FileName.Replace('\\', '/')));
            Assert.True(document.Save());
            // Two unsaved additions after the save, to be discarded.
            document.AddComponent(Factory(effect, "light"), effect.TrackGroups[0].Tracks[1], 0f);
            document.AddComponent(Factory(effect, "light"), effect.TrackGroups[0].Tracks[1], 1f);

            // The prompt is answered No. SuggestToSave must return true and leave the effect as
            // last saved, with one component and unmodified.
            ProjectPluginTests.Answering(box => box.DialogResult = DialogResult.No,
                () => Assert.True(EffectEditorDocumentManager.Instance.SuggestToSave(document, true)));

            Assert.Equal(new[] { "ParticleSystem" }, effect.Components.Select(c => c.Name));
            Assert.False(document.IsModified);
        }

        [Fact]
        public void The_view_follows_the_commands_of_its_document()
        {
            var document = NewDocument();
            using (var form = new Form())
            {
                var view = (QuaroDex.EngineLayer.EffectEditor.Views.EffectView)document.CreateView();
                // A Form can be placed in another control's Controls only when it is not
                // top-level.
                view.TopLevel = false;
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                var trackGroups = Find<TrackGroups>(view);
                int height = trackGroups.ContentSize.Height;

                document.AddNewTrack();
                // Adding a track must grow the content height, and undoing it must restore the
                // exact height.
                Assert.True(trackGroups.ContentSize.Height > height);
                document.Commands.Undo();
                Assert.Equal(height, trackGroups.ContentSize.Height);
            }
        }

        [Fact]
        public void Escaping_a_float_row_editor_keeps_a_value_with_many_decimals()
        {
            var document = NewDocument();
            var effect = document.VisualEffect;
            document.AddComponent(Factory(effect, "light"), effect.TrackGroups[0].Tracks[0], 0f);
            // Single requires exactly one attribute named Radius across all the light's modules.
            var radius = effect.Components.Single().Modules.Modules.SelectMany(m => m.ModuleAttributes.Values).Single(a => a.Name == "Radius");
            using (var form = new Form())
            {
                var view = (QuaroDex.EngineLayer.EffectEditor.Views.EffectView)document.CreateView();
                view.TopLevel = false;
                form.Controls.Add(view);
                var row = AttributeListItem.CreateItem(Find<AttributeList>(view), radius);

                // Clicking opens the row's editor; Return commits the typed text to the default
                // platform and level of detail.
                row.OnClick(Point.Empty);
                row.Control.Text = "0.0012345";
                Press(row.Control, Keys.Return);
                Assert.Equal(0.0012345f, ((FloatPropertyData)radius.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId)).Value);

                row.OnClick(Point.Empty);
                // Reopening and pressing Escape must leave the committed value as it was.
                Press(row.Control, Keys.Escape);
                Assert.Equal(0.0012345f, ((FloatPropertyData)radius.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId)).Value);
            }
        }

        private static void Press(Control control, Keys key)
        {
            // Builds a message with the control's handle and the key, and passes it through
            // PreProcessControlMessage, the path WinForms uses for keys before the control's own
            // handlers. Reading Handle creates the handle if it does not exist yet.
            var message = System.Windows.Forms.Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            control.PreProcessControlMessage(ref message);
        }

        [Fact]
        public void The_editor_form_opens_documents_in_tabs_and_closes_them_with_it()
        {
            // Reuses the framework's service manager if one is set, and adds a TickService only
            // when none is registered.
            var services = ToolFramework.Instance.ServiceManagerInstance ?? (ToolFramework.Instance.ServiceManagerInstance = new ServiceManager());
            if (services.GetService<TickService>() == null)
                services.AddService(new TickService());
            // The effect browser lists the effect source folder.
            Directory.CreateDirectory(FrameworkPlugin.EffectEditorEffectsSourcePath.Replace('\\', '/'));

            var form = new EffectEditorForm();
            form.Show();
            // Opening creates exactly one EffectDocument, and the form shows its track groups.
            form.OpenEffectDocument();
            Assert.IsType<EffectDocument>(EffectEditorDocumentManager.Instance.Documents.Single());
            Assert.NotNull(Find<TrackGroups>(form));

            // Closing the form must close its documents and dispose the form.
            form.Close();
            Assert.Empty(EffectEditorDocumentManager.Instance.Documents);
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// Depth-first search through Controls, in child order; returns the first control of type
        /// T, or null when none is found.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                    return found;
                var inner = Find<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
