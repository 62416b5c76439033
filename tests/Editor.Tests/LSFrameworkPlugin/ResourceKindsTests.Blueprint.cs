using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DortaLor;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Forms;
using Genome.DataModel;
using Genome.DataModel.AnimGraph.Nodes;
using UiLibrary.Documents;
using Xunit;

namespace Editor.Tests
{
    public unsafe partial class ResourceKindsTests
    {
        /// <summary>
        /// The blueprint editor's document of the resource, opened as GenomeEditorForm.OpenDocument
        /// opens it (its view and the form's WPF resources don't load under Mono).
        /// </summary>
        private static AnimationBlueprintResourceDocument OpenBlueprint(AnimationBlueprintResource resource)
        {
            DocumentManager documents = (DocumentManager)typeof(GenomeEditorForm).Assembly.GetType("Genome.AnimEditor.Documents.GenomeEditorDocumentManager").GetProperty("Instance").GetValue(null);
            var document = (AnimationBlueprintResourceDocument)new AnimationBlueprintResourceDocument.AnimationBlueprintResourceFactory().CreateDocument(documents);
            document.AnimationBlueprintResource = resource;
            Assert.True(document.Load(resource.FileName));
            documents.Documents.Add(document);
            return document;
        }

        /// <summary>
        /// A blueprint resource of the game data, double-clicked in the browser: the blueprint
        /// editor opens it before the assignment panel looks for its open document; an animation
        /// assigned there is one undo step, saved with the resource and back in a new process.
        /// </summary>
        [Fact]
        public void ABlueprintIsOpenForItsAssignmentPanel_AndItsAnimationComesBackInANewProcess()
        {
            AnimationBlueprintTests.LoadShortNames();
            var blueprint = new AnimationBlueprint();
            new PlayAnimationNode { Owner = blueprint.Graphs.First }.Sequence.DefaultValue = blueprint.AnimationSequences.AnimationSequences.Values.Single(s => s.ShortName.Name == "Idle").ShortName;
            string source = Path.Combine(m_DataPath, "Hero.lsabp");
            new XDocument(blueprint.Save()).Save(source);
            ls.Globals.ResourceManager_AddResource(ResourceManager.Instance.GetManager(), ls.EResourceType.ANIMATIONBLUEPRINT, source, m_Package, "Hero", false);
            ResourceManager.Instance.ResourceBank.GetPackage(m_Package).Dirty = true;
            ResourceManager.Instance.Save();
            ResourceManager.Instance.FlagResourcesUpdated();
            OpenResourcesDialog().Browser.SelectPackage(m_Package);

            // What the plugin's handlers do with a blueprint: its editor opens it, and its panel
            // shows the resource's open document.
            AnimationBlueprintResourceDocument shown = null;
            Browser.OpenInEditorRequested += (s, e) => OpenBlueprint((AnimationBlueprintResource)e.Resource);
            Browser.AnimationBlueprintResourceOpening += (s, e) => shown = GenomeEditorForm.GetDocument(e.AnimationBlueprintResource);
            Open(Browser, "Hero");
            Assert.Equal("[Hero]", shown?.Name);

            // The panel's pick of an animation for the sequence.
            var idle = shown.AnimationBlueprint.AnimationSequences.AnimationSequences.Values.Single(s => s.ShortName.Name == "Idle");
            shown.SetAnimationLongName(idle, Imported("Walk").GUID);
            Assert.Equal("Walk", shown.GetAnimationLongName(idle));
            shown.Commands.Undo();
            Assert.Equal(string.Empty, shown.GetAnimationLongName(idle));
            Assert.False(shown.Commands.CanUndo);
            shown.Commands.Redo();
            Assert.True(shown.Save());
            shown.Manager.CloseAll(false);

            // A new process: the engine keeps no resource, and the module's load reads the banks.
            ((System.Collections.IList)typeof(ls.Globals).GetField("s_Resources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            m_Resources.OnModuleLoaded(null, EventArgs.Empty);
            AnimationBlueprintResourceDocument reopened = OpenBlueprint((AnimationBlueprintResource)Imported("Hero"));
            Assert.Equal("Walk", reopened.GetAnimationLongName(reopened.AnimationBlueprint.AnimationSequences.AnimationSequences[idle.Id]));
            reopened.Manager.CloseAll(false);
        }
    }
}
