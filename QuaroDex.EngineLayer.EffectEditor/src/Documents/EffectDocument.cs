/*
 * Holds a single Effect and edits it for the editor view and shell. The effect is created once in
 * the constructor with a default track group. Load fills it from an XML file and Save writes it
 * back. Edits to track groups, tracks, components, modules and selections are run through the
 * document's Commands stack. Selection is read from flags on the model objects, and most methods
 * clear other selections in a fixed order before selecting. Cut, copy and paste share the
 * ClipboardManager singleton: copying stores clones, and pasting clones again, so one clipboard
 * entry can be pasted any number of times.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Views;
using BelraLor;
using BelraLor.Helpers;
using DortaLor;
using Component = QuaroDex.DataLayer.Component;
using Module = QuaroDex.DataLayer.Module.Module;
using ModuleAttribute = QuaroDex.DataLayer.Module.ModuleAttribute;
using ModuleAttributeParameter = QuaroDex.DataLayer.Module.ModuleAttributeParameter;
using Effect = QuaroDex.DataLayer.Effect;
using AlnoTix;
using UiLibrary;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;
using UiLibrary.Documents;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectEditor.Documents
{
    /// <summary>
    /// Actual document that gets used by both the view and the shell.
    /// Wraps the Effect class and its required commands.
    /// </summary>
    public class EffectDocument : Document
    {
        #region Factory

        /// <summary>
        /// Implementation of the Document.Factory class for effects
        /// </summary>
        public class Factory : Document.Factory
        {
            public override string Extension
            {
                get
                {
                    // The same literal is repeated in FileDescription below, so both must change
                    // together.
                    return "lsefx";
                }
            }

            public override string FileDescription
            {
                get { return string.Format("Effect Files (*.{0})", "lsefx"); }
            }

            public override string DefaultName
            {
                get
                {
                    return "Untitled Effect";
                }
            }

            public override string Name
            {
                get { return "Effect"; }
            }

            /// <summary>
            /// The EffectDocument constructor is private, so this factory method is the way the
            /// document manager obtains new effect documents.
            /// </summary>
            public override Document CreateDocument(DocumentManager manager)
            {
                return new EffectDocument(manager);
            }
        }

        #endregion  // Factory

        #region Constants

        /// <summary>
        /// The smallest interval a component may occupy. AddComponent refuses shorter slots, and
        /// PasteCopiedComponent drops gaps shorter than this before choosing where to paste.
        /// </summary>
        public const float MinComponentDuration = 0.1f;
        /// <summary>
        /// The length given to a component added through AddComponent before it is shortened to fit
        /// between neighbours on its track.
        /// </summary>
        private const float StandardComponentDuration = 1f;

        #endregion  // Constants

        #region Private Members

        /// <summary>
        /// Readonly and created in the constructor, so Load fills this same instance rather than
        /// replacing it, and every command built from VisualEffect targets it.
        /// </summary>
        private readonly Effect effect;

        #endregion  // Private Members

        #region Properties

        /// <summary>
        /// Only allow one instance of the active document
        /// </summary>
        public override bool AllowMultipleInstances
        {
            // The shell may keep only one instance of this document open.
            get { return false; }
        }

        /// <summary>
        /// Gets the effect associated with this document
        /// </summary>
        public Effect VisualEffect
        {
            get { return effect; }
        }

        /// <summary>
        /// Gets a value indicating if this document is read-only
        /// </summary>
        public bool IsReadOnly
        {
            // A document is read-only only when both tests fail: the user has no developer
            // permissions and the file path does not contain the effects source path. With
            // developer permissions, any file is writable. Without them, only files under that
            // source path are writable.
            get { return !AlnoTix.FileAccess.Instance.HasDeveloperPermissions() && !FileName.Contains(FrameworkPlugin.EffectEditorEffectsSourcePath); }
        }

        #endregion  // Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the EffectDocument class
        /// </summary>
        private EffectDocument(DocumentManager manager)
            : base(manager)
        {
            // The effect is built from the property definitions and module definition of
            // ComponentInstance.Definition.
            effect = new Effect(ComponentInstance.Definition.PropertyDefinitionContainer, ComponentInstance.Definition.ModuleDefinition);
            // A new, unloaded document starts with one track group named "New Track Group" that
            // holds five tracks, each named "Track".
            var trackGroup = new TrackGroup(effect) { Name = "New Track Group" };
            trackGroup.Tracks.Add(new Track(trackGroup) { Name = "Track" });
            trackGroup.Tracks.Add(new Track(trackGroup) { Name = "Track" });
            trackGroup.Tracks.Add(new Track(trackGroup) { Name = "Track" });
            trackGroup.Tracks.Add(new Track(trackGroup) { Name = "Track" });
            trackGroup.Tracks.Add(new Track(trackGroup) { Name = "Track" });
            // The group takes the id the effect reports as free. This happens before the group is
            // added to TrackGroups on the next line.
            trackGroup.Ids.Add(effect.FreeTrackGroupId);
            effect.TrackGroups.Add(trackGroup);
        }

        #endregion  // Constructors

        #region Document Overrides

        /// <summary>
        /// Loads the contents of the document from the specified file
        /// </summary>
        /// <param name="filePath">The filename of the file to load</param>
        /// <returns>True on success</returns>
        public override bool Load(string filePath)
        {
            // A null or empty path throws before the try block, so this case is not turned into an
            // error message and a false result like other load failures.
            if (String.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            try
            {
                // The file is opened for reading only, through the BelraLor file API, with the
                // string cast to its Path type.
                using (FileStream stream = BelraLor.IO.File.Open((BelraLor.Path)filePath, FileMode.Open, System.IO.FileAccess.Read))
                {
                    var document = XDocument.Load(stream);
                    // The root element is loaded into the existing effect, and the format
                    // conversion then runs on the loaded data. It must come after Load because it
                    // works on the effect's current content.
                    VisualEffect.Load(document.Root);
                    EffectTransformer.ToNewFormat(VisualEffect);
                    // The file name is set only after loading and conversion succeed, so a failed
                    // load leaves the earlier FileName in place.
                    fileName = filePath;
                    // Clearing the history after loading keeps undo from stepping back into the
                    // content that existed before the load.
                    Commands.Clear();
                    return true;
                }
            }
            catch (Exception exception)
            {
                // Any exception while opening, parsing or converting is reported through the
                // message service when one exists, and Load then returns false. The
                // null-conditional call means no message is posted when there is no service.
                ToolFramework.Instance.MessageService?.PostErrorMessage(String.Format("[QuaroDex] Can not load document. Detailed error message: {0}\nStack trace:\n{1}", exception.Message, exception.StackTrace));
            }

            return false;
        }


        /// <summary>
        /// Saves the contents of the document to the file specified in FileName
        /// </summary>
        /// <returns>True on success</returns>
        public override bool Save()
        {
            // Nothing is written and false is returned, with no message, when the document has no
            // valid file name or IsReadOnly holds.
            if (HasValidFileName && !IsReadOnly)
            {
                try
                {
                    // FileMode.Create truncates an existing file, so the whole effect is rewritten
                    // every time.
                    using (var stream = new StreamWriter(BelraLor.IO.File.Open((BelraLor.Path)fileName, FileMode.Create, System.IO.FileAccess.Write)))
                    {
                        // The effect serializes itself to XML, which is written to the stream. The
                        // history is marked clean only after this write returns without an
                        // exception.
                        VisualEffect.Save().Save(stream);
                        Commands.MarkAsClean();
                        return true;
                    }
                }
                catch (Exception exception)
                {
                    // Errors during writing are reported here and give false. The history stays
                    // dirty, so the document still counts as modified.
                    ToolFramework.Instance.MessageService?.PostErrorMessage(String.Format("[QuaroDex] Can not save file. Detailed error message: {0}\nStack trace:\n{1}", exception.Message, exception.StackTrace));
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a new view to display the document
        /// </summary>
        /// <returns>New instance of EffectView</returns>
        public override DocumentView CreateView()
        {
            return new EffectView(this);
        }
        #endregion // Document Overrides

        #region Add and delete track groups and tracks

        public void AddNewTrackGroup()
        {
            // Goes through the command stack so the new group can be undone.
            Commands.Do(new CreateTrackGroupCommand(VisualEffect));
        }

        /// <summary>
        /// Add new track to the selected track group,
        /// or to the track group of the selected track,
        /// or, if there are none selected, to the first track group
        /// </summary>
        public void AddNewTrack()
        {
            // Does nothing when the effect has no track groups. Otherwise the target is, in order:
            // a selected group, the group owning a selected track, or the first group.
            if (VisualEffect.TrackGroups.Count > 0)
            {
                var selectedTrackGroup = VisualEffect.TrackGroups.FirstOrDefault(item => item.Selected);
                if(selectedTrackGroup != null)
                {
                    Commands.Do(new CreateTrackCommand(selectedTrackGroup));
                }
                else
                {
                    var selectedTrack = VisualEffect.TrackGroups.SelectMany(tg => tg.Tracks).FirstOrDefault(item => item.Selected);
                    // FindTrackGroup resolves the owner of the selected track. When no track is
                    // selected either, the first group in TrackGroups receives the new track.
                    Commands.Do(selectedTrack != null ? new CreateTrackCommand(VisualEffect.FindTrackGroup(selectedTrack)) : new CreateTrackCommand(VisualEffect.TrackGroups.First()));
                }                
            }
        }

        public void DeleteSelectedTrack()
        {
            // A selected track group takes priority and is deleted as a whole, tracks included. A
            // selected track is looked at only when no group is selected.
            var selectedTrackGroup = VisualEffect.TrackGroups.FirstOrDefault(item => item.Selected);
            if (selectedTrackGroup != null)
            {
                Commands.Do(new DeleteTrackGroupCommand(VisualEffect, selectedTrackGroup));
            }
            else
            {
                // When neither a group nor a track is selected, nothing is deleted. Only the first
                // selected item found is deleted.
                var selectedTrack = VisualEffect.TrackGroups.SelectMany(tg => tg.Tracks).FirstOrDefault(item => item.Selected);
                if (selectedTrack != null)
                    Commands.Do(new DeleteTrackCommand(VisualEffect.FindTrackGroup(selectedTrack), selectedTrack));
            }
        }

        #endregion // Add and delete track groups and tracks

        #region Methods

        /// <summary>
        /// Creates a factory command from the arguments and adds it to the undoRedo stack
        /// </summary>
        public void AddComponent(ComponentFactory componentFactory, Track track, float desiredStartTime)
        {
            // track existing component in the way of new component
            float startTime = desiredStartTime;
            // The candidate slot is [desiredStartTime, desiredStartTime + 1]. A component on the
            // same track counts as in the way only if its start lies strictly inside that slot.
            float endTime = startTime + StandardComponentDuration;
            var nextComponent = VisualEffect.Components
                .Where((c) => c.Track == track && c.Start > startTime && c.Start < endTime)
                .OrderBy((c) => c.Start)
                .FirstOrDefault();

            // if component is in the way, check gap
            if (null != nextComponent)
            {
                // set interval for new effect
                endTime = nextComponent.Start;
                // The slot is moved to end where the blocking component starts, and clamped at 0.
                // For example, desired 2.0 with a blocker at 2.5 gives [1.5, 2.5], and desired 0.3
                // with a blocker at 0.6 gives [0, 0.6].
                startTime = Math.Max(0, endTime - StandardComponentDuration);

                // check if other component is in the way
                var prevComponent = VisualEffect.Components
                    .Where((c) => c.Track == track && c.End > startTime && c.End < endTime)
                    .OrderByDescending((c) => c.End)
                    .FirstOrDefault();
                // If a component ends strictly inside the moved slot, the slot starts at the
                // latest such end instead. Continuing the first example, a component ending at 1.8
                // gives [1.8, 2.5].
                if (null != prevComponent)
                {
                    startTime = prevComponent.End;
                }
            }
            // Slots shorter than MinComponentDuration are dropped without a message. For example,
            // a blocker at 2.5 and a previous end at 2.45 give 0.05, so nothing is added.
            if (endTime - startTime >= MinComponentDuration)
            {
                Commands.Do(new CreateComponentCommand(track, componentFactory, startTime, endTime));
            }
        }

        public void DeselectComponents()
        {
            // All selected components are passed in one array. The factory may return null, and a
            // null result is skipped below so no empty command enters the history.
            Command cmd = DeselectComponentCommand.CreateDeselectCommand(VisualEffect.Components.Where(c => c.Selected).ToArray());

            if (null != cmd)
            {
                Commands.Do(cmd);
            }
        }

        public void DeselectPhases()
        {
            // Only the first selected phase is passed to the factory.
            Command cmd = DeselectPhaseCommand.CreateCommand(VisualEffect.Phases.FirstOrDefault(p => p.IsSelected));

            if (null != cmd)
            {
                Commands.Do(cmd);
            }
        }
        public void DeselectTracks()
        {
            // A selected track group is deselected first. Tracks are looked at only when no group
            // command was created, and then only the first selected track is deselected.
            Command cmd = DeselectTrackGroupCommand.CreateCommand(VisualEffect.TrackGroups.FirstOrDefault(g => g.Selected));

            if (null != cmd)
            {
                Commands.Do(cmd);
            }
            else
            {
                // Reached only when the group factory returned null.
                cmd = DeselectTrackCommand.CreateCommand(VisualEffect.TrackGroups.SelectMany(tg => tg.Tracks).FirstOrDefault(t => t.Selected));
                if (null != cmd)
                {
                    Commands.Do(cmd);
                }
            }
        }

        /// <summary>
        /// mute all modules with the same module factory (with the same type name)
        /// and create a new one
        /// </summary>
        public void AddModule(Component targetComponent, ModuleFactory moduleFactory)
        {
            // disable all active modules with same type
            var modulesFactoriesWithSameTypeName = 
                targetComponent.Modules.Modules
                    .Where(module => !module.IsMuted && module.TypeName == moduleFactory.TypeName);

            if (modulesFactoriesWithSameTypeName.Any())
                Commands.Do(modulesFactoriesWithSameTypeName
                    .Select(module => new MuteModuleCommand(module)).ToArray());

            // Creation is a separate Do call from the muting, and it runs whether or not any
            // module was muted.
            Commands.Do(new CreateModuleCommand(targetComponent, moduleFactory));
        }

        public void DeleteModule(Module module)
        {
            // A required module only triggers an error message here and is not deleted.
            if(module.ModuleFactory.Required)
            {
                // Required modules are never deleted here. The request only posts an error and
                // returns.
                MacrosHelper.GetMessageService().PostErrorMessage("Trying to delete required module");
                return;
            }
            // The last module in the container is deleted directly. Any other module is first
            // moved to LastIndex and then deleted from there, so deletion always happens at the
            // end of the queue.
            if (module.ModuleContainer.LastIndex == module.Index)
            {
                Commands.Do(new DeleteModuleCommand(module));
            }
            else
            {
                // if the module is not the last, move it to the end of the queue and delete it from there
                var cmd = new Command("Delete module");
                cmd.Commands.Add(new MoveModuleCommand(module, module.ModuleContainer.LastIndex));
                cmd.Commands.Add(new DeleteModuleCommand(module));
                Commands.Do(cmd);
            }
        }
        /// <summary>
		/// delete selected modules from the targetComponent
		/// </summary>
		public void DeleteAllSelectedModules(Component targetComponent)
        {
            // Only selected modules that are not required are handled. When none qualify, no
            // command is issued.
            if (targetComponent.Modules.Modules.Any(module => module.IsSelected && !module.ModuleFactory.Required))
            {
                // The sub-commands below are only collected and run together in Do at the end, so
                // Index and LastIndex are read before any of them takes effect. numberOfDeleted
                // shifts the target slot down by one for each module that was moved.
                int numberOfDeleted = 0;
                var complexCommand = new Command("Delete all modules");
                targetComponent.Modules.Modules.Where(module => module.IsSelected && !module.ModuleFactory.Required).ToList()
                    .ForEach(moduleForDelete =>
                    {
                        // if the module is not the last, move it to the end of the queue and delete it from there
                        if (moduleForDelete.Index == moduleForDelete.ModuleContainer.LastIndex - numberOfDeleted)
                        {
                            complexCommand.Commands.Add(new DeleteModuleCommand(moduleForDelete));
                            return;
                        }
                        complexCommand.Commands.Add(new MoveModuleCommand(moduleForDelete, moduleForDelete.ModuleContainer.LastIndex - numberOfDeleted));
                        complexCommand.Commands.Add(new DeleteModuleCommand(moduleForDelete));
                        numberOfDeleted++;
                    });
                // All moves and deletes run as a single "Delete all modules" command.
                Commands.Do(complexCommand);
            }
        }

        /// <summary>
		/// clear all dependent selections and processing current module (SelectModuleCommand)
		/// </summary>
		public void SelectModule(Module module, bool multipleSelection)
        {
            // The component is taken from the module's container, so all the clearing below
            // applies only to that component's module stack.
            var component = module.ModuleContainer.Component;

            // if the module has not been selected yet
            if (!module.IsSelected)
            {
                //first deselect all attributes and attribute parameters (clear selection tree) and select current module
                DeselectModuleAttributeParameters(component);
                DeselectModuleAttributes(component);

                if (!multipleSelection)
                    DeselectModules(component);

                // select module
                Commands.Do(new SelectModuleCommand(module));
            }
            else
            {
                // if the destination module has been selected first deselect selected modules (except destination module) than deselect selected module attributes and attribute parameters if any exist
                if (!multipleSelection)
                {
                    // The module itself is selected here, so a count other than 1 means other
                    // modules are selected too. All of them, this one included, are cleared, and
                    // then this one is selected again. With multipleSelection, clicking an already
                    // selected module changes nothing.
                    var numberOfSelectedModules = component.Modules.Modules.Count(m => m.IsSelected);
                    if (numberOfSelectedModules != 1)
                    {
                        DeselectModules(component);

                        Commands.Do(new SelectModuleCommand(module));
                    }
                }
            }
        }

        ///<summary>
        /// clear all parameter and module selections if any and select current module attribute (SelectModuleAttributeCommand)
        ///</summary>
        public void SelectModuleAttribute(ModuleAttribute moduleAttribute)
        {
            // Does nothing when the attribute is already selected. Otherwise modules, attributes
            // and parameters on the owning component are cleared first, so the new attribute is
            // the only selection in that module stack.
            if (!moduleAttribute.IsSelected)
            {
                var component = moduleAttribute.Owner.ModuleContainer.Component;

                // clear selections if any exists
                DeselectAllInModuleStack(component);

                // select module attribute
                Commands.Do(new SelectModuleAttributeCommand(moduleAttribute));
            }
        }

        ///<summary>
        /// clear all selections (modules, attributes and parameters) if any and select current module attribute parameter (SelectModuleAttributeParameterCommand)
        ///</summary>
        public void SelectModuleAttributeParameter(ModuleAttributeParameter moduleAttributeParameter)
        {
            // Does nothing when the parameter is already selected. The owning component is reached
            // through the parameter's attribute, that attribute's owner module and the module's
            // container.
            if (!moduleAttributeParameter.IsSelected)
            {
                var component = (moduleAttributeParameter).ModuleAttribute.Owner.ModuleContainer.Component;

                // clear selections if any exists
    	        DeselectAllInModuleStack(component);

                // select module attribute parameter
                Commands.Do(new SelectModuleAttributeParameterCommand(moduleAttributeParameter));
            }
        }
    
        /// <summary>
        /// reverse selection procedure:
        /// deselect first found attribute
        /// </summary>
        private void DeselectModuleAttributes(ComponentBase targetComponent)
        {
            // Only the first selected attribute found is deselected, one command per call. The
            // Select methods clear attribute selections before selecting, which keeps the count at
            // one or zero on that path.
            if (targetComponent.Modules.Modules.Any(module => module.ModuleAttributes.Values.Any(attribute => attribute.IsSelected)))
            {
                Commands.Do(new DeselectModuleAttributeCommand(
                    targetComponent.Modules.Modules
                        .First(module => module.ModuleAttributes.Values.Any(attribute => attribute.IsSelected))
                        .ModuleAttributes.Values.First(attribute => attribute.IsSelected)
                ));
            }
        }


        /// <summary>
        /// deselect all module factories
        /// </summary>
        private void DeselectModules(ComponentBase targetComponent)
        {
            if (targetComponent.Modules.Modules.Any(module => module.IsSelected))
            {
                // One command groups a deselect for every selected module, as opposed to the
                // single-item deselect used for attributes and parameters.
                var cmd = new InsignificantCommand("Deselect all modules");
                cmd.Commands.AddRange(targetComponent.Modules.Modules.Where(module => module.IsSelected).Select(module => new DeselectModuleCommand(module)));
                Commands.Do(cmd);
            }
        }

        /// <summary>
        /// reverse selection procedure:
        /// deselect selected parameter
        /// </summary>
        private void DeselectModuleAttributeParameters(ComponentBase targetComponent)
        {
            // The Any lambda below assigns each parameter it visits to this variable. Any stops at
            // the first selected one, so when Any returns true the variable holds that parameter.
            ModuleAttributeParameter selectedParameter = null;

            if (targetComponent.Modules.Modules.Any(module => module.ModuleAttributes.Values.Any(attribute => attribute.Parameters.Any(parameter => (selectedParameter = parameter).IsSelected))))
            {
                if (selectedParameter != null)
                {
                    Commands.Do(new DeselectModuleAttributeParameterCommand(selectedParameter));
                }
                else
                {
                    MacrosHelper.GetMessageService().PostErrorMessage("EffectDocument.DeselectModuleAttributeParameters: There is no selected parameter");
                }
            }
        }

        /// <summary>
		/// clear all dependent module selections
		/// </summary>
		private void DeselectAllInModuleStack(ComponentBase targetComponent)
        {
            // Clears modules, then attributes, then parameters of the given component, each
            // through its own command when something is selected.
            DeselectModules(targetComponent);
            DeselectModuleAttributes(targetComponent);
            DeselectModuleAttributeParameters(targetComponent);
        }


        /// <summary>
        /// clear all other dependent selections
        /// create SelectComponentCommand
        /// find component module (if original component has module and new one has this module)
        /// </summary>
        public Module SelectComponent(Component component, bool multipleSelection)
        {
            // The selected module's factory is captured before any selection changes, because
            // DeselectComponents changes what GetSelectedModule would find.
            var selectableModule = GetSelectedModule();
            
            // Phases and tracks are always cleared. Other components are cleared only for single
            // selection, and then the new component is selected.
            DeselectPhases();
            DeselectTracks();
            if (!multipleSelection)
            {
                DeselectComponents();
            }

            Commands.Do(new SelectComponentCommand(component));

            // Looks for a module in the newly selected component that comes from the same factory
            // as the one that was selected before. The module is only returned, not selected here.
            // When none is found, the component's module stack is cleared.
            var moduleForSelection = RestoreSelectedModule(component, selectableModule);
            if (moduleForSelection == null)
                DeselectAllInModuleStack(component);

            return moduleForSelection;
        }
        
        private ModuleFactory GetSelectedModule()
        {
            // A factory is returned only when exactly one component is selected and exactly one
            // module in it is selected. For example, two selected components, or two selected
            // modules in one component, give null.
            var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();

            if (selectedComponents.Count == 1)
            {
                var selectedModules = selectedComponents[0].Modules.Modules.Where(m => m.IsSelected).ToList();
                if (selectedModules.Count == 1)
                {
                    return selectedModules[0].ModuleFactory;
                }
            }

            return null;
        }

        private Module RestoreSelectedModule(Component component, ModuleFactory module)
        {
            if (module == null)
                return null;

            // Modules are matched by factory Id. Among the matches, the first unmuted one is
            // preferred, and if all are muted the first match is used.
            var foundModules = component.Modules.Modules.Where(m => m.ModuleFactory.Id == module.Id).ToList();
            if (foundModules.Count == 0)
                return null;

            return foundModules.FirstOrDefault(m => !m.IsMuted) ?? foundModules[0];
        }

        /// <summary>
        /// cut op for selected module
        /// </summary>
        private bool CutAllSelectedModule(Component targetComponent)
        {
            // Same ordering as DeleteAllSelectedModules, under the name "Cut all modules". Returns
            // true only when a command was issued.
            if (targetComponent.Modules.Modules.Any(module => module.IsSelected && !module.ModuleFactory.Required))
            {
                int numberOfDeleted = 0;
                var complexCommand = new Command("Cut all modules");
                targetComponent.Modules.Modules.Where(module => module.IsSelected && !module.ModuleFactory.Required).ToList()
                    .ForEach(moduleForDelete =>
                    {
                        if (moduleForDelete.Index == moduleForDelete.ModuleContainer.LastIndex - numberOfDeleted)
                        {
                            complexCommand.Commands.Add(new DeleteModuleCommand(moduleForDelete));
                            return;
                        }
                        complexCommand.Commands.Add(new MoveModuleCommand(moduleForDelete, moduleForDelete.ModuleContainer.LastIndex - numberOfDeleted));
                        complexCommand.Commands.Add(new DeleteModuleCommand(moduleForDelete));
                        numberOfDeleted++;
                    });
                Commands.Do(complexCommand);
                return true;
            }
            return false;
        }


        /// <summary>
        /// copy operation for selected object (modules, attributes and parameters)
        /// </summary>
        public bool CopySelectedObject(Component targetComponent)
        {
            // Only one kind is copied, in priority order: selected non-required modules, then a
            // selected attribute, then a selected parameter. If only required modules are
            // selected, the attribute and parameter checks still run.
            bool isSelected = false;

            //check modules
            if (targetComponent.Modules.Modules.Any(module => module.IsSelected && !module.ModuleFactory.Required))
            {
                // The module part of the clipboard is cleared before the clones are added, so
                // earlier clipboard modules are not mixed in.
                ClipboardManager.Instance.ClearAllModulesStuff();
                ClipboardManager.Instance.Modules.AddRange(targetComponent.Modules.Modules.Where(m => m.IsSelected && !m.ModuleFactory.Required).Select(m => m.Clone(null)));
                isSelected = true;
            }

            // check if attribute selected
            else if (targetComponent.Modules.Modules.Any(module => module.ModuleAttributes.Any(attribute => attribute.Value.IsSelected)))
            {
                ClipboardManager.Instance.ClearAllModulesStuff();
                // Only the first selected attribute across all modules is cloned.
                ClipboardManager.Instance.ModuleAttribute = targetComponent.Modules.Modules.SelectMany(module => module.ModuleAttributes.Values.ToList()).First(attribute => attribute.IsSelected).Clone(null);
                // When the attribute has exactly one parameter, that cloned parameter is also
                // stored, so a later parameter paste can use it.
                if (ClipboardManager.Instance.ModuleAttribute.Parameters.Count == 1) ClipboardManager.Instance.ModuleAttributeParameter = ClipboardManager.Instance.ModuleAttribute.Parameters.First();
                isSelected = true;
            }

            // check if parameter selected
            else if (targetComponent.Modules.Modules.Any(module => module.ModuleAttributes.Any(attribute => attribute.Value.Parameters.Any(parameter => parameter.IsSelected))))
            {
                ClipboardManager.Instance.ClearAllModulesStuff();
                ClipboardManager.Instance.ModuleAttributeParameter =
                targetComponent.Modules.Modules.SelectMany(module => module.ModuleAttributes.Values.ToList()).SelectMany(attribute => attribute.Parameters).First(parameter => parameter.IsSelected).Clone();
                isSelected = true;
            }
            
            // False means nothing qualified and the clipboard was left untouched.
            return isSelected;
        }

        /// <summary>
        /// cut operation for selected object
        /// </summary>
        public bool CutSelectedObject(Component targetComponent)
        {   
            // Only modules can be cut: a selected attribute or parameter gives false without
            // copying. Because of &&, the modules are removed only after CopySelectedObject
            // succeeds. With the first check passed, CopySelectedObject takes its module branch.
            return targetComponent.Modules.Modules.Any(module => module.IsSelected && !module.ModuleFactory.Required)
                   && (CopySelectedObject(targetComponent) && CutAllSelectedModule(targetComponent));
        }

        /// <summary>
        /// Serves both as the result of paste operations and as the kind of the current selection
        /// reported by SelectedObjectType.
        /// </summary>
        public enum PastedObject
        {
            None,
            Module,
            ModuleAttribute,
            ModuleAttributeParameter,
            Component,
            Components,
            Track,
            TrackGroup
        }

        /// <summary>
        /// paste operation for copied or cutted object
        /// </summary>
        public PastedObject PasteCopiedObject(Component targetComponent)
        {
            // Clipboard modules take priority. When modules are present but the component names
            // differ, the attribute and parameter branches are skipped and the result is None.
            if (ClipboardManager.Instance.HasAvailableModule)
            {
                // to paste a module - same components required
                if (targetComponent.Name == ClipboardManager.Instance.ComponentOfModule.Name)
                {
                    var complexCommand = new Command("Paste all modules");
                    // The pasted modules are numbered after the current last index, in clipboard
                    // order. LastIndex is read before any paste runs, so with LastIndex 3 and two
                    // modules the new indices are 4 and 5.
                    int index = 0;
                    ClipboardManager.Instance.Modules.ForEach(module =>
                        {
                            var pastedModule = module.Clone(targetComponent.Modules);
                            // correct indexes - from the end of the curent module queue
                            pastedModule.Index = targetComponent.Modules.LastIndex + 1 + index++;
                            // Before an unmuted pasted module is added, the first unmuted module
                            // of the same TypeName already on the target is muted. This is the
                            // same rule AddModule applies.
                            if (!pastedModule.IsMuted)
                            {
                                // find active module with the same type
                                var activeModuleFactoryWithSameTypeName =
                                    targetComponent.Modules.Modules
                                        .FirstOrDefault(m => !m.IsMuted && m.TypeName == pastedModule.TypeName);

                                if (activeModuleFactoryWithSameTypeName != null)
                                    complexCommand.Commands.Add(new MuteModuleCommand(activeModuleFactoryWithSameTypeName));
                            }
                            complexCommand.Commands.Add(new PasteModuleCommand(targetComponent, pastedModule));
                        });
                    Commands.Do(complexCommand);
                    return PastedObject.Module;
                }
            }

            else
            {
                // Set whenever a selected attribute exists. Once set, the parameter branch below
                // is skipped even if the attribute paste was refused because the type or parameter
                // count did not match.
                bool isSelected = false;

                // to paste an attribute - types must match and attribute parameters quantity must match
                if (ClipboardManager.Instance.HasAvailableModuleAttribute)
                {
                    // find selected attribute if any
                    var selectedAttribute = targetComponent.Modules.Modules.SelectMany(module => module.ModuleAttributes.Values.ToList()).FirstOrDefault(attribute => attribute.IsSelected);
                    
                    if (selectedAttribute != null)
                    {
                        isSelected = true;

                    
                        // check selected and copied UnderlyingTypes and Parameters count
                        if (selectedAttribute.UnderlyingType == ClipboardManager.Instance.ModuleAttribute.UnderlyingType &&
                            selectedAttribute.Parameters.Count == ClipboardManager.Instance.ModuleAttribute.Parameters.Count)
                        {
                            // forbid the pasting of start and end times
                            if (selectedAttribute.Property.Id == ComponentFactory.LocationId) // Skip start / end properties
                            {
                                MessageBox.Show("Start / End time can't be pasted", "Invalid operation");
                                return PastedObject.None;
                            }

                            Commands.Do(new PasteModuleAttributeCommand(ClipboardManager.Instance.ModuleAttribute, selectedAttribute));

                            return PastedObject.ModuleAttribute;
                        }
                    }
                }

                // A parameter paste is tried only when no attribute is selected.
                if (ClipboardManager.Instance.HasAvailableModuleAttributeParameter && !isSelected)
                {
                    var selectedAttributeParameter = targetComponent.Modules.Modules.SelectMany(module => module.ModuleAttributes.Values.ToList())
                            .SelectMany(attribute => attribute.Parameters).FirstOrDefault(parameter => parameter.IsSelected);

                    // When no parameter is selected but a selected attribute has exactly one
                    // parameter, that parameter becomes the target. This mirrors the
                    // single-parameter case in CopySelectedObject.
                    if (selectedAttributeParameter == null)
                    {
                        var selectedAttribute = targetComponent.Modules.Modules.SelectMany(module => module.ModuleAttributes.Values.ToList()).FirstOrDefault(attribute => attribute.IsSelected);

                        // to avoid possible exception if no attribute has been selected
                        if (selectedAttribute != null && selectedAttribute.Parameters.Count == 1) selectedAttributeParameter = selectedAttribute.Parameters.First();
                    }


                    // if there is no selected attribute parameter then we cannot do the paste operation
                    if (selectedAttributeParameter != null && selectedAttributeParameter.ModuleAttribute.UnderlyingType ==
                         ClipboardManager.Instance.ModuleAttributeParameter.ModuleAttribute.UnderlyingType)
                    {
                        Commands.Do(new PasteModuleAttributeParameterCommand(ClipboardManager.Instance.ModuleAttributeParameter, selectedAttributeParameter));
                        return PastedObject.ModuleAttributeParameter;
                    }
                }
            }

            return PastedObject.None;
        }


        public void CopySelectedComponentsOrTrack()
        {
            // Selected components take priority. Track groups and tracks are copied only when no
            // component is selected.
            var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
            if (selectedComponents.Count > 0)
            {
                ClipboardManager.Instance.ClearAllSavedTracksStuff();
                ClipboardManager.Instance.Components.AddRange(selectedComponents.Select(sc => sc.Clone()));
            }
            else
            {
               CopySelectedTrackItem();
            }
        }

        /// <summary>
        /// paste copied components in empty gap
        /// </summary>
        public int PasteCopiedComponents(Track track, float medianTime)
        {
            if (ClipboardManager.Instance.HasAvailableComponent)
            {
                // A single component with a usable track, meaning not null and not locked, goes
                // through gap search around medianTime and counts as 1. Several components, or a
                // missing or locked track, are pasted together with PasteComponentsCommand.
                if (ClipboardManager.Instance.Components.Count == 1 && track != null && !track.Locked)
                {
                    PasteCopiedComponent(ClipboardManager.Instance.Components[0].Clone(), track, medianTime);
                    return 1;
                }
                // Clones are passed so the clipboard copies stay unchanged for later pastes.
                Commands.Do(new PasteComponentsCommand(VisualEffect, ClipboardManager.Instance.Components.Select(c => c.Clone()).ToArray()));
                return ClipboardManager.Instance.Components.Count;
            }

            return 0;
        }

        private void CopySelectedTrackItem()
        {
            // A selected track group is copied in preference to a selected track. With neither
            // selected, nothing is copied and the clipboard stays as it was.
            var selectedTrackGroup = VisualEffect.TrackGroups.FirstOrDefault(tg => tg.Selected);
            if (selectedTrackGroup != null)
            {
                CopySelectedTrackGroup(selectedTrackGroup);
                return;
            }
            var selectedTrack = VisualEffect.TrackGroups.SelectMany(tg => tg.Tracks).FirstOrDefault(t => t.Selected);
            if (selectedTrack != null)
            {
                CopySelectedTrack(selectedTrack);
            }
        }


        private void CutSelectedTrackItem()
        {
            var selectedTrackGroup = VisualEffect.TrackGroups.FirstOrDefault(tg => tg.Selected);
            if (selectedTrackGroup != null)
            {
                CopySelectedTrackGroup(selectedTrackGroup);
                // The group is copied before it is removed, so the clipboard holds its content.
                // Removal goes through a delete command wrapped in a "Cut track group" command.
                Commands.Do(new Command("Cut track group", true, new DeleteTrackGroupCommand(VisualEffect, selectedTrackGroup)));
                return;
            }
            var selectedTrack = VisualEffect.TrackGroups.SelectMany(tg => tg.Tracks).FirstOrDefault(t => t.Selected);
            if (selectedTrack != null)
            {
                CopySelectedTrack(selectedTrack);
                // The owner here comes from the track's Parent rather than FindTrackGroup.
                Commands.Do(new Command("Cut track", true, new DeleteTrackCommand(selectedTrack.Parent, selectedTrack)));
            }
        }


        /// <summary>
        /// paste copied track/track group
        /// </summary>
        public bool PasteCopiedTrackItem()
        {
            // True only when a new track group was created in the effect. Pasting a track into a
            // selected group returns false, and Paste then reports None for that case.
            bool trackGroupPasted = false;
            // A copied track takes priority over a copied track group.
            if (ClipboardManager.Instance.HasAvailableTrack)
            {
                var selectedTrackGroup = VisualEffect.TrackGroups.FirstOrDefault(tg => tg.Selected);

                if (selectedTrackGroup != null)
                { // if there is selected track group paste into it
                    // Pasting a clone leaves the clipboard track reusable.
                    Commands.Do(new PasteTrackCommand(ClipboardManager.Instance.Track.Clone(), selectedTrackGroup));
                }
                else
                {  // else add new track group with pasted track
                    Commands.Do(new PasteTrackCommand(ClipboardManager.Instance.Track.Clone(), VisualEffect));
                    trackGroupPasted = true;
                }
            }
            else if (ClipboardManager.Instance.HasAvailableTrackGroup)
            {
                Commands.Do(new PasteTrackGroupCommand(ClipboardManager.Instance.TrackGroup.Clone(), VisualEffect));
                trackGroupPasted = true;
            }
            return trackGroupPasted;
        }

        private void CopySelectedTrack(Track track)
        {
            // The track-related clipboard content is cleared first, then a clone is stored, so
            // later edits to the track do not change the clipboard.
            ClipboardManager.Instance.ClearAllSavedTracksStuff();
            ClipboardManager.Instance.Track = track.Clone();
        }



        private void CopySelectedTrackGroup(TrackGroup trackGroup)
        {
            ClipboardManager.Instance.ClearAllSavedTracksStuff();
            // Same pattern as CopySelectedTrack, storing the group instead.
            ClipboardManager.Instance.TrackGroup = trackGroup.Clone();
        }

        /// <summary>
        /// Tries to paste a component into the track
        /// 1. pastes around the median time, if no components in the target track
        /// 2. otherwise finds a gap in the track and pastes the copied one there
        /// </summary>
        private void PasteCopiedComponent(Component componentForPasting, Track track, float medianTime)
        {
            // The duration is kept, and the start is centred on medianTime and clamped at 0. For
            // example, duration 2 and median 5 give [4, 6]. On an empty track this placement is
            // used as is.
            float duration = componentForPasting.Duration;

            componentForPasting.Start = Math.Max(0, medianTime - duration / 2);
            componentForPasting.End = componentForPasting.Start + duration;


            if (track.Components.Count > 0)
            {
                // The gaps are taken from the start time 0, between neighbours sorted by start,
                // and up to 3600 after the last component. For example, components [1, 3] and [7,
                // 8] give [0, 1], [3, 7] and [8, 3600].
                var orderedComponents = track.Components.OrderBy((c) => c.Start).ToList();


                // gaps between components
                var possibleGaps = new List<TimelineHelper.TimeInterval>(orderedComponents.Count + 1);

                // add first gap
                possibleGaps.Add(new TimelineHelper.TimeInterval(0, orderedComponents[0].Start));

                // add internal gaps
                for (int i = 0; i < orderedComponents.Count - 1; i++)
                {
                    // Each gap runs from a component's end to the next component's start.
                    possibleGaps.Add(new TimelineHelper.TimeInterval(orderedComponents[i].End, orderedComponents[i + 1].Start));
                }

                // add last gap
                possibleGaps.Add(new TimelineHelper.TimeInterval(orderedComponents[orderedComponents.Count - 1].End, 3600));

                // remove too small gaps
                possibleGaps.RemoveAll(ti => ti.Duration < MinComponentDuration);

                // there is gap that includes the median time?
                var selectedGap = possibleGaps.Any(gap => gap.Start <= medianTime && gap.End >= medianTime)
                    ? possibleGaps.First(gap => gap.Start <= medianTime && gap.End >= medianTime) // if there is - use it
                    : possibleGaps.OrderBy(gap => Math.Min(Math.Abs(gap.End - medianTime), Math.Abs(gap.Start - medianTime))).FirstOrDefault(); // if there is not - find the nearest gap

                // if the gap is smaller than the copied component 
                if (selectedGap.Duration <= duration)
                {
                    // paste the copied component in the full gap
                    componentForPasting.Start = selectedGap.Start;
                    // A gap no longer than the duration is filled completely, which shortens the
                    // component. For example, gap [0, 1] with duration 2 gives [0, 1].
                    componentForPasting.End = selectedGap.End;
                }
                // if the gap is larger than the component and component should be in the left of median time
                else if (selectedGap.Start >= medianTime - duration / 2)
                {
                    // Paste it in the left of the gap
                    componentForPasting.Start = selectedGap.Start;
                    // When the centred start would fall before the gap, the component is aligned
                    // to the gap start. For example, median 3.5 and duration 2 in [3, 7] give [3,
                    // 5].
                    componentForPasting.End = componentForPasting.Start + duration;
                }
                // if the gap is larger than the component and component should be in the right of median time
                else if (selectedGap.End <= medianTime + duration / 2)
                {
                    // Paste it in the right of the gap
                    componentForPasting.End = selectedGap.End;
                    // When the centred end would pass the gap end, the component is aligned to the
                    // gap end. If neither case holds, the centred placement from above is kept,
                    // for example [4, 6] in [3, 7].
                    componentForPasting.Start = componentForPasting.End - duration;
                }
            }

            Commands.Do(new PasteComponentCommand(componentForPasting, track));
        }

        public PastedObject SelectedObjectType
        {
            get
            {
                // Components are checked first, by count. Then comes the first selected track
                // group, then the first selected track. This property returns only Component,
                // Components, TrackGroup, Track or None.
                var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
                if (selectedComponents.Count == 1)
                {
                    return PastedObject.Component;
                }
                if (selectedComponents.Count > 1)
                {
                    return PastedObject.Components;
                }
                var selectedTrackGroup = VisualEffect.TrackGroups.FirstOrDefault(tg => tg.Selected);
                if (selectedTrackGroup != null)
                {
                    return PastedObject.TrackGroup;
                }
                var selectedTrack = VisualEffect.TrackGroups.SelectMany(tg => tg.Tracks).FirstOrDefault(t => t.Selected);
                if (selectedTrack != null)
                {
                    return PastedObject.Track;
                }
                return PastedObject.None;
            }
        }

        public bool CanCut
        {
            get
            {
                // Since SelectedObjectType returns only these four values or None, CanCut gives
                // the same answer as CanCopy.
                switch (SelectedObjectType)
                {
                    case PastedObject.Component:
                    case PastedObject.Components:
                    case PastedObject.Track:
                    case PastedObject.TrackGroup:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool CanCopy
        {
            get { return SelectedObjectType != PastedObject.None; }
        }

        public bool CanPaste
        {
            // Any clipboard content counts, including modules, attributes or parameters. Paste
            // handles only components and tracks, so it can still return None when this is true.
            get { return !ClipboardManager.Instance.IsEmpty; }
        }

        public void Cut()
        {
            var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
            if (selectedComponents.Count > 0)
            {
                // The track-related clipboard content is cleared, and then the selected components
                // are copied before being deleted.
                ClipboardManager.Instance.ClearAllSavedTracksStuff();
                CopySelectedComponentsOrTrack();
                string cmdName = "Cut component" + (selectedComponents.Count > 1 ? "s" : string.Empty);
                // All selected components are removed under one command, named in the singular or
                // plural to match the count.
                Commands.Do(new Command(cmdName, true, selectedComponents.Select(sc => (Command)new DeleteComponentCommand(sc)).ToArray()));
            }
            else
            {
                CutSelectedTrackItem();
            }
        }

        public void Copy()
        {
            var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
            if (selectedComponents.Count > 0)
            {
                ClipboardManager.Instance.ClearAllSavedTracksStuff();
                ClipboardManager.Instance.Components.AddRange(selectedComponents.Select(sc => sc.Clone()));
            }
            else
            {
                // Same flow as CopySelectedComponentsOrTrack: components take priority over track
                // items.
                CopySelectedTrackItem();
            }
        }

        public PastedObject Paste(Track track, float time)
        {
            // Components take priority. When PasteCopiedComponents returns 0, the track and track
            // group check below still runs.
            if (ClipboardManager.Instance.HasAvailableComponent)
            {
                var componentsPasted = PasteCopiedComponents(track, time);
                if (componentsPasted == 1)
                {
                    return PastedObject.Component;
                }
                if (componentsPasted > 1)
                {
                    return PastedObject.Components;
                }
            }
            if (ClipboardManager.Instance.HasAvailableTrack || ClipboardManager.Instance.HasAvailableTrackGroup)
            {
                // Both a pasted track and a pasted track group are reported as Track.
                if (PasteCopiedTrackItem())
                {
                    return PastedObject.Track;
                }
            }

            return PastedObject.None;
        }

        public void CutModules()
        {
            var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
            // Module cut, copy and paste act only when exactly one component is selected.
            // Otherwise they do nothing.
            if (selectedComponents.Count == 1)
            {
                CutSelectedObject(selectedComponents.First());
            }
        }

        public void CopyModules()
        {
            var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
            if (selectedComponents.Count == 1)
            {
                CopySelectedObject(selectedComponents.First());
            }
        }

        public PastedObject PasteModules()
        {
            // Only attempted when the clipboard holds modules, an attribute or a parameter.
            // Otherwise None is returned.
            if (ClipboardManager.Instance.HasAvailableModule ||
                ClipboardManager.Instance.HasAvailableModuleAttribute ||
                ClipboardManager.Instance.HasAvailableModuleAttributeParameter)
            {
                var selectedComponents = VisualEffect.Components.Where(c => c.Selected).ToList();
                if (selectedComponents.Count == 1)
                {
                    var selectedComponent = selectedComponents.First();
                    // Delegates to PasteCopiedObject, where the component-name, type and
                    // parameter-count rules decide what is pasted.
                    return PasteCopiedObject(selectedComponent);
                }
            }

            return PastedObject.None;
        }
        #endregion // Methods
    }
}
