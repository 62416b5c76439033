/*
 * Presents an animation blueprint resource as an editor document. The resource object must be
 * assigned to the public field before calling Load. Load reads the resource's source file as XML
 * into the inherited blueprint, marks the blueprint read-only, optionally loads a preview visual,
 * then loads the instance from the resource GUID. Animation long names are read and assigned
 * through the resource's animation-sequence variables, matched by UUID against the sequence's
 * short-name id. Save applies the resource's pending changes and marks the command history clean.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Views;
using Genome.DataModel.AnimationSequences;
using BelraLor;
using DortaLor;
using AlnoTix;
using UiLibrary.Documents;
using UiLibrary.Views;

namespace Genome.AnimEditor.Documents
{
    public sealed class AnimationBlueprintResourceDocument
        : BaseAnimationBlueprintDocument
    {
        /// <summary>
        /// Must be set before Load, GetAnimationLongName or SetAnimationLongName, which throw
        /// ApplicationException while it is null; Name falls back to the default name instead.
        /// </summary>
        public AnimationBlueprintResource AnimationBlueprintResource;

        /// <summary>
        /// Private, so the nested factory's CreateDocument is how instances are made.
        /// </summary>
        private AnimationBlueprintResourceDocument(DocumentManager manager)
            : base(manager)
        {
        }

        public override string Name
        {
            get 
            { 
                if (AnimationBlueprintResource == null ||
                    string.IsNullOrEmpty(AnimationBlueprintResource.Name))
                    return DocumentFactory.DefaultName;

                // Brackets mark a resource-backed document, e.g. a resource named Walk shows as
                // "[Walk]".
                return "[" + AnimationBlueprintResource.Name + "]";
            }
        }

        public override string GetAnimationLongName(Genome.DataModel.AnimationSequences.AnimationSequence sequence)
        {
            if (AnimationBlueprintResource == null)
                throw new ApplicationException("Animation blueprint resource not set");

            // Only the first variable whose UUID equals the sequence's short-name id is used.
            var animationSequenceVariable = 
                AnimationBlueprintResource.Variables.OfType<AnimationBlueprintAnimationSequenceVariable>().
                           FirstOrDefault(item => item.UUID == sequence.ShortName.Id);
            // A sequence with no matching variable yields an empty string rather than an error.
            if (animationSequenceVariable == null)
                return string.Empty;
            return animationSequenceVariable.FullAnimationName;
        }

        public override void SetAnimationLongName(Genome.DataModel.AnimationSequences.AnimationSequence sequence, Guid resourceId)
        {
            if (AnimationBlueprintResource== null)
                throw new ApplicationException("Animation blueprint resource not set");
            // Failures in lookup or command execution are posted as error messages, not rethrown;
            // with no message service they are silently dropped.
            try
            {
                var animationSequenceVariable =
                    AnimationBlueprintResource.Variables.OfType<AnimationBlueprintAnimationSequenceVariable>().
                               FirstOrDefault(item => item.UUID == sequence.ShortName.Id);

                // No matching variable means nothing is assigned and nothing is reported.
                if (animationSequenceVariable != null)
                    Commands.Do(new AssignAnimationResourceCommand(animationSequenceVariable, resourceId));
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(
                    string.Format(
                        "[Genome] Can't assign animation to blueprint resource node.\nDetailed error message:\n{0}" +
                        "\nStackTrace:\n{1}", e.Message, e.StackTrace));
            }
        }

        public override bool Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            if(AnimationBlueprintResource== null)
                throw new ApplicationException("Resource should be set to AnimationBlueprintResourceDocument instance before calling the method");

            // History is reset first so commands from earlier content cannot be undone or redone
            // against the newly loaded blueprint.
            Commands.Clear();
            Commands.MarkAsClean();
            // Only recorded here; the content itself is read from the resource's SourceFile, not
            // from filePath.
            fileName = filePath;

            try
            {
                // The true argument lets the reader detect the encoding from a byte order mark.
                using (var reader = new StreamReader(BelraLor.IO.File.Open(AnimationBlueprintResource.SourceFile, FileMode.Open, System.IO.FileAccess.Read), true))
                {
                    var doc = XDocument.Load(reader);
                    AnimationBlueprint.Load(doc.Root);
                    AnimationBlueprint.IsReadOnly = true;
                    // An empty GUID means no preview visual, so LoadVisual is skipped.
                    if(AnimationBlueprintResource.PreviewVisualResourceId != Guid.Empty)
                        AnimationBlueprintInstance.LoadVisual(AnimationBlueprintResource.PreviewVisualResourceId);

                    AnimationBlueprintInstance.LoadFromResource(AnimationBlueprintResource.GUID);
                    return true;
                }
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(
                    string.Format("[Genome] Can not load document.\nDetailed error message: {0}.\nStack trace:{1}",
                    e.Message, e.StackTrace));
            }
            // Reached only when loading threw; fileName and the cleared history remain as set
            // above.
            return false;
        }

        public override bool Save()
        {
            try
            {
                // If ApplyChanges throws, MarkAsClean is skipped, so the document stays dirty and
                // false is returned.
                AnimationBlueprintResource.ApplyChanges();
                Commands.MarkAsClean();
                return true;
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(
                    string.Format("[Genome] Can not save resource. Detailed error message: {0}\nStack trace:\n{1}",
                    e.Message, e.StackTrace));
            }
            return false;
        }
 
        public override DocumentView CreateView()
        {
            return new AnimationBlueprintResourceView(this);
        }
        
        public class AnimationBlueprintResourceFactory : Document.Factory
        {
            /// <summary>
            /// Stored without a leading dot.
            /// </summary>
            public static readonly string FileExtension = "lsf";

            public override string Extension { get { return FileExtension; } }
            public override string FileDescription{ get { return "AnimationBlueprint Resource Files(*.lsf)" ;} }
            public override string DefaultName { get { return "Untitled AnimationBlueprint Resource"; } }
            public override string Name { get { return "AnimationBlueprint Resource"; } }
            public override Document CreateDocument(DocumentManager manager)
            {
                return new AnimationBlueprintResourceDocument(manager);
            }
        }
    }
}
