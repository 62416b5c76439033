/*
 * Keeps a tree outline of the loaded level in step with the editor's entity managers and its
 * selection manager. Start builds the document manager and registers the View menu item, toolbar
 * button, outline panel, Edit menu undo/redo, the per-tick update and the context-menu hook.
 * OnLevelStarted opens a document for the new level and then calls Subscribe, and OnLevelUnloaded
 * reverses this. Manager events for add, remove, convert, select and deselect become undoable
 * commands on the first document, and document modifications push the outline's selection back to
 * SelectionManager. A shared set of blocked-operation bits stops these two directions from echoing
 * into each other, and entities added while level templates explode are held back until the last
 * explosion ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using BelraLor;
using BelraLor.Controls;
using EoCPlugin;
using DortaLor;
using AlnoTix;
using UiLibrary;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;
using UiLibrary.Documents;
using WeifenLuo.WinFormsUI.Docking;
using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.LSFrameworkPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.WorldOutliner.Commands;
using WorldOutlinerPlugin.WorldOutliner.Documents;
using WorldOutlinerPlugin.WorldOutliner.Panels;
using Entity = AlnoTix.Entity;

namespace WorldOutlinerPlugin.WorldOutliner
{
    /// <summary>
    /// Every handler here works on the first document of levelDocumentManager, so one level outline
    /// is driven at a time. When there is no document, handlers return early or do nothing through
    /// null-conditional calls.
    /// </summary>
    public sealed class WOPlugin : IPlugin, IUpdateable
    {
        #region IPlugin

        /// <summary>
        /// Created in Start. The other members read it without a null check, so they assume Start
        /// has already run.
        /// </summary>
        private LevelDocumentManager levelDocumentManager = null;
        /// <summary>
        /// Created once by RegisterLevelOutlinePanel, and only when a PanelService exists. While it
        /// is null, OnLevelStarted still creates a document but shows no view and never calls
        /// Subscribe.
        /// </summary>
        private LevelOutlinePanel levelOutlinePanel = null;
        
        /// <summary>
        /// Set only when RegisterEditMenu finds a MenuBarService. Update retitles both items on
        /// every tick.
        /// </summary>
        private ToolStripMenuItem undoMenuItem = null;
        private ToolStripMenuItem redoMenuItem = null;

        /// <summary>
        /// Does nothing; all setup happens in Start.
        /// </summary>
        public override bool Init()
        {
            return true;
        }

        /// <summary>
        /// Returns false when TickService or RightClickService is missing, or when setup throws.
        /// The order matters: the flags and lists are reset before any registration, so the
        /// handlers start from a clean state.
        /// </summary>
        public override bool Start()
        {
            try
            {
                // Clears every blocked-operation bit, so no handler starts out suppressed.
                blockedOperationFlags = 0;
                levelDocumentManager = new LevelDocumentManager();
                // Both lists must exist before any manager event arrives, because OnEntityAdded
                // reads explodingLevelTemplates.Count on every add.
                explodingLevelTemplates = new List<Guid>();
                cachedEntities = new List<Entity>();

                // Runs after levelDocumentManager is constructed, because the panel is built
                // around that manager.
                RegisterLevelOutlinePanel();
                RegisterEditMenu();
                
                // Registering with the tick service is what makes Update run repeatedly. Without
                // it the plugin reports failure.
                TickService tickService = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
                if(tickService != null)
                    tickService.AddUpdateableObject(this);
                else
                    return false;
            }
            catch(Exception e)
            {
                // Setup errors are shown to the user, and Start returns false instead of
                // propagating the exception.
                System.Windows.Forms.MessageBox.Show(e.Message, "Error in World Outliner");
                return false;
            }

            // This hookup sits outside the try block, so exceptions raised here are not caught by
            // Start.
            RightClickService rightClickService = ToolFramework.Instance.ServiceManagerInstance.GetService<RightClickService>();
            if (rightClickService != null)
                rightClickService.ContextMenuOpening += AddMenuItems;
            else
                return false;

            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Opens a document of type "lslvl" and, when the sender is the EoC plugin and the panel
        /// exists, builds the outline model from the current level. It then shows a view of it as a
        /// tabbed document in the panel and finally subscribes to the editor events.
        /// </summary>
        public override void OnLevelStarted(Object sender, EventArgs eventArgs)
        {
            base.OnLevelStarted(sender, eventArgs);

            // The as cast yields null if the manager returns some other Document type, and in that
            // case the level is left without an outline.
            LevelDocument document = levelDocumentManager.NewDocument("lslvl") as LevelDocument;
            if (document != null)
            {
                EoCPluginClass eocPlugin = sender as EoCPluginClass;
                if (eocPlugin != null && levelOutlinePanel != null)
                {
                    document.Level = LevelService.CreateLevel(eocPlugin.CurrentLevel);
                    var treeView = document.CreateView();
                    // The view is docked as a Document inside the panel's own dock manager and is
                    // also recorded in its Views list.
                    treeView.Show(levelOutlinePanel.LevelViewManager, DockState.Document);
                    levelOutlinePanel.LevelViewManager.Views.Add(treeView);

                    // Must run after the document exists, because Subscribe attaches
                    // LevelWasModified to the first document's command stack.
                    Subscribe();
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only when an active level has empty layers and the error service
        /// is enabled. It returns false only when the user answers something other than Yes.
        /// </summary>
        public override bool CanLevelUnload()
        {
            if (MLevelManager.Instance.HasActiveLevel() && MLayerManager.Instance.HasEmptyLayers())
            {
                ErrorService errorService = ToolFramework.Instance.ServiceManagerInstance.GetService<ErrorService>();
                if (errorService != null && errorService.Enabled)
                {
                    if (System.Windows.Forms.MessageBox.Show("There are still empty layers. Names and layer hierarchy of empty layers can't be stored. They'll be reverted to children of the main level layer on the next load. Do you want to proceed with unloading the level?", "Warning", MessageBoxButtons.YesNo) != DialogResult.Yes)
                        return false;
                }
            }
            
            return true;
        }

        public override void OnLevelUnloaded(Object sender, EventArgs eventArgs)
        {
            // Runs before CloseAll so that the first document, whose ModifiedStatusChanged was
            // hooked in Subscribe, can still be found and detached.
            Unsubscribe();

            levelDocumentManager.CloseAll(false);

            base.OnLevelUnloaded(sender, eventArgs);
        }
        #endregion

        #region IUpdateable
        /// <summary>
        /// Rebuilds the undo and redo labels from the first document's command stack on each tick.
        /// For example, if the undo name is "Select Entities", the label becomes "Undo Select
        /// Entities". With no document, the null-conditional yields null and the label is just
        /// "Undo " with a trailing space.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            if (undoMenuItem != null)
            {
                // Name is rewritten along with Text, so code that looks up these items by name
                // sees a value that changes with the command stack.
                undoMenuItem.Name = "Undo " + (levelDocumentManager.Documents.FirstOrDefault()?.Commands.UndoCommandName);
                undoMenuItem.Text = "Undo " + (levelDocumentManager.Documents.FirstOrDefault()?.Commands.UndoCommandName);
            }

            if (redoMenuItem != null)
            {
                redoMenuItem.Name = "Redo " + (levelDocumentManager.Documents.FirstOrDefault()?.Commands.RedoCommandName);
                redoMenuItem.Text = "Redo " + (levelDocumentManager.Documents.FirstOrDefault()?.Commands.RedoCommandName);
            }
        }
        #endregion
        
        #region RightClickService
        /// <summary>
        /// Adds the two move-to-layer entries to the context menu only when the outline holds
        /// selected game entities and at least one of them belongs to the current level.
        /// </summary>
        public void AddMenuItems(object sender, RightClickEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            List<ToolStripItem> list = new List<ToolStripItem>();

            LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
            if (document != null)
            {
                // Scans every descendant of the level, not just the top layer, so selected
                // entities nested inside layers are counted too.
                List<GameEntity> selectedEntities = document.Level.Descendants.OfType<GameEntity>().Where(e => e.IsSelected).ToList();
                // The LevelName comparison excludes selections made entirely of entities from
                // another level. For example, two selected entities whose LevelName differs from
                // the level's name produce no menu entries.
                if (selectedEntities?.Count > 0 && selectedEntities.Any(e => e.LevelName == document.Level.Name))
                {
                    ToolStripMenuItem moveSelectionToActiveLayerMenuItem = new ToolStripMenuItem();
                    moveSelectionToActiveLayerMenuItem.Size = new System.Drawing.Size(152, 22);
                    moveSelectionToActiveLayerMenuItem.Text = "Move selected object(s) to active layer...";
                    moveSelectionToActiveLayerMenuItem.Name = "moveSelectionToActiveLayer";
                    moveSelectionToActiveLayerMenuItem.Image = Resources.Icons.Layer_Active_Black;
                    list.Add(moveSelectionToActiveLayerMenuItem);

                    ToolStripMenuItem moveSelectionToNewLayerMenuItem = new ToolStripMenuItem();
                    moveSelectionToNewLayerMenuItem.Size = new System.Drawing.Size(152, 22);
                    moveSelectionToNewLayerMenuItem.Text = "Move selected object(s) to new layer...";
                    moveSelectionToNewLayerMenuItem.Name = "moveSelectionToNewLayer";
                    moveSelectionToNewLayerMenuItem.Image = Resources.Icons.Layer_Black;
                    list.Add(moveSelectionToNewLayerMenuItem);

                    // New items and handlers are created each time the menu opens, so nothing
                    // carries over from earlier menus.
                    moveSelectionToActiveLayerMenuItem.Click += MoveSelectionToActiveLayerClicked;
                    moveSelectionToNewLayerMenuItem.Click += MoveSelectionToNewLayerClicked;
                }

                // Nothing is passed on when the list is empty, so the menu gains no empty entries.
                if (list.Count > 0)
                    args.AddMenuItems(list);
            }
        }
        /// <summary>
        /// Does nothing unless the first document is a LevelDocument.
        /// </summary>
        public void MoveSelectionToActiveLayerClicked(object sender, EventArgs args)
        {
            (levelDocumentManager.Documents.FirstOrDefault() as LevelDocument)?.MoveSelectionToActiveLayer();
        }
        public void MoveSelectionToNewLayerClicked(object sender, EventArgs args)
        {
            (levelDocumentManager.Documents.FirstOrDefault() as LevelDocument)?.MoveSelectionToNewLayer();
        }
        #endregion
        
        #region LevelOutline
        /// <summary>
        /// Both the View menu item (Ctrl+E) and the toolbar button toggle the panel through
        /// ShowLevelOutlinePanel. The panel itself is created docked on the right and starts
        /// hidden.
        /// </summary>
        private void RegisterLevelOutlinePanel()
        {
            ToolStripMenuItem levelOutlinePanelMenuItem = new ToolStripMenuItem();
            levelOutlinePanelMenuItem.Text = "World Outliner";
            levelOutlinePanelMenuItem.ToolTipText = "Shows or hides World Outliner";
            levelOutlinePanelMenuItem.CheckOnClick = true;
            levelOutlinePanelMenuItem.ShortcutKeys = Keys.Control | Keys.E;
            levelOutlinePanelMenuItem.ShowShortcutKeys = true;
            levelOutlinePanelMenuItem.Click += ShowLevelOutlinePanel;
            // The OwnerItem cast below depends on this call placing the item under a
            // ToolStripMenuItem parent.
            ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>().AddSubMenuItem("View", levelOutlinePanelMenuItem);
            ((ToolStripMenuItem)levelOutlinePanelMenuItem.OwnerItem).DropDownOpening += (object sender, EventArgs args) =>
            {
                // The check mark is recomputed from the panel's real visibility each time the View
                // menu opens. CheckOnClick alone would go stale when the toolbar button toggles
                // the panel.
                levelOutlinePanelMenuItem.Checked = levelOutlinePanel?.Visible ?? false;
            };

            ToolStripButton levelOutlinePanelToolBarItem = new ToolStripButton();

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // The toolbar icon is read from the plugin's embedded Icons resources under the key
            // "WorldOutliner" and cast to a Bitmap.
            System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("WorldOutlinerPlugin.WorldOutliner.Resources.Icons", executingAssembly);
            levelOutlinePanelToolBarItem.Image = (global::System.Drawing.Bitmap)resourceManager.GetObject("WorldOutliner");
            levelOutlinePanelToolBarItem.Click += ShowLevelOutlinePanel;
            levelOutlinePanelToolBarItem.ToolTipText = "Shows or hides World Outliner";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(levelOutlinePanelToolBarItem, "Items");

            var panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // The null check keeps a single panel instance if this method is run again.
            if (panelService != null && levelOutlinePanel == null)
            {
                levelOutlinePanel = new LevelOutlinePanel(levelDocumentManager);
                panelService.AddPanel(levelOutlinePanel, EDockState.DockRight);
                panelService.Hide(levelOutlinePanel);
            }
        }
        
        /// <summary>
        /// Inserts an Edit menu after File whose Undo and Redo items act on the first document's
        /// command stack. Their labels are kept current by Update.
        /// </summary>
        private void RegisterEditMenu()
        {
            MenuBarService menuBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menuBarService != null)
            {
                menuBarService.InsertMenuItemAfter("File", "Edit");

                undoMenuItem = new ToolStripMenuItem();
                undoMenuItem.Text = "Undo";
                undoMenuItem.ToolTipText = "Undoes the current operation";
                undoMenuItem.ShowShortcutKeys = false;
                undoMenuItem.Click += (object sender, EventArgs args) =>
                {
                    levelDocumentManager.Documents.FirstOrDefault()?.Commands.Undo();
                };

                redoMenuItem = new ToolStripMenuItem();
                redoMenuItem.Text = "Redo";
                redoMenuItem.ToolTipText = "Redoes the current operation";
                redoMenuItem.ShowShortcutKeys = false;
                redoMenuItem.Click += (object sender, EventArgs args) =>
                {
                    levelDocumentManager.Documents.FirstOrDefault()?.Commands.Redo();
                };

                menuBarService.AddSubMenuItem("Edit", undoMenuItem);
                menuBarService.AddSubMenuItem("Edit", redoMenuItem);
            }
        }
        
        /// <summary>
        /// Toggles the panel. When showing it, the panel is also activated so it comes to the
        /// front.
        /// </summary>
        private void ShowLevelOutlinePanel(object sender, EventArgs e)
        {
            if (levelOutlinePanel != null)
            {
                PanelService panelService = MacrosHelper.GetService<PanelService>();
                
                if (!levelOutlinePanel.Visible)
                {
                    panelService.Show(levelOutlinePanel);
                    panelService.Activate(levelOutlinePanel);
                }
                else
                {
                    panelService.Hide(levelOutlinePanel);
                }
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Attaches the same two add/remove handlers to every entity manager, plus handlers for
        /// item conversion, selection, batch deletion and level-template explosion. Each call must
        /// be paired with Unsubscribe: C# events keep duplicate delegates, so a second Subscribe
        /// would run every handler twice.
        /// </summary>
        private void Subscribe()
        {
            Document document = levelDocumentManager.Documents.FirstOrDefault();
            if (document != null)
            {
                // Any change on the document's command stack then runs LevelWasModified, which
                // pushes the outline selection to SelectionManager.
                document.Commands.ModifiedStatusChanged += LevelWasModified;
            }

            // OnEntityAdded finds the new object by casting the sender to EntityController, so
            // each manager raising these events must be one for its add to be handled.
            MWallManager.Instance.ObjectAdded += OnEntityAdded;
            MWallManager.Instance.ObjectRemoved += OnEntityRemoved;

            MTriggerManager.Instance.ObjectAdded += OnEntityAdded;
            MTriggerManager.Instance.ObjectRemoved += OnEntityRemoved;

            MCharacterManager.Instance.ObjectAdded += OnEntityAdded;
            MCharacterManager.Instance.ObjectRemoved += OnEntityRemoved;

            MItemManager.Instance.ObjectAdded += OnEntityAdded;
            MItemManager.Instance.ObjectRemoved += OnEntityRemoved;
            // Conversion is hooked only on the item manager, since OnEntitiesConverted handles
            // only item/scenery conversions.
            MItemManager.Instance.EntitiesConverted += this.OnEntitiesConverted;
            
            MLevelTemplateManager.Instance.ObjectAdded += OnEntityAdded;
            MLevelTemplateManager.Instance.ObjectRemoved += OnEntityRemoved;
            
            MDecalManager.Instance.ObjectAdded += OnEntityAdded;
            MDecalManager.Instance.ObjectRemoved += OnEntityRemoved;

            MDummyManager.Instance.ObjectAdded += OnEntityAdded;
            MDummyManager.Instance.ObjectRemoved += OnEntityRemoved;

            MLightProbeManager.Instance.ObjectAdded += OnEntityAdded;
            MLightProbeManager.Instance.ObjectRemoved += OnEntityRemoved;

            MLightManager.Instance.ObjectAdded += OnEntityAdded;
            MLightManager.Instance.ObjectRemoved += OnEntityRemoved;

            MPrefabManager.Instance.ObjectAdded += OnEntityAdded;
            MPrefabManager.Instance.ObjectRemoved += OnEntityRemoved;

            MReferenceManager.Instance.ObjectAdded += OnEntityAdded;
            MReferenceManager.Instance.ObjectRemoved += OnEntityRemoved;

            MSplineTool.Instance.ObjectAdded += OnEntityAdded;
            MSplineTool.Instance.ObjectRemoved += OnEntityRemoved;

            MText3DManager.Instance.ObjectAdded += OnEntityAdded;
            MText3DManager.Instance.ObjectRemoved += OnEntityRemoved;

            SelectionManager.Instance.ObjectsSelected += OnEntitiesSelected;
            SelectionManager.Instance.ObjectsDeselected += OnEntitiesDeselected;

            // These two events bracket a batch delete. The start event blocks per-entity removal
            // handling, so the whole batch is deleted once in OnEntitiesDeleted.
            SelectInteractionMode.EntitiesDeletionStartedEvent += this.OnEntitiesDeletionStarted;
            SelectInteractionMode.EntitiesDeletedEvent += OnEntitiesDeleted;

            // The level-template plugin is optional. Without it no explosion events arrive and
            // added entities are never cached.
            LevelTemplatePlugin levelTemplatePlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<LevelTemplatePlugin>();
            if (levelTemplatePlugin != null)
            {
                levelTemplatePlugin.LevelTemplateExplodedPreEvent += this.OnLevelTemplateExplodedPreEvent;
                levelTemplatePlugin.LevelTemplateExplodedPostEvent += this.OnLevelTemplateExplodedPostEvent;
            }
        }

        /// <summary>
        /// Detaches exactly the handlers Subscribe attached. The order differs but does not matter
        /// for removal.
        /// </summary>
        private void Unsubscribe()
        {
            Document document = levelDocumentManager.Documents.FirstOrDefault();
            if (document != null)
            {
                document.Commands.ModifiedStatusChanged -= LevelWasModified;
            }

            LevelTemplatePlugin levelTemplatePlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<LevelTemplatePlugin>();
            if (levelTemplatePlugin != null)
            {
                levelTemplatePlugin.LevelTemplateExplodedPreEvent -= this.OnLevelTemplateExplodedPreEvent;
                levelTemplatePlugin.LevelTemplateExplodedPostEvent -= this.OnLevelTemplateExplodedPostEvent;
            }

            SelectInteractionMode.EntitiesDeletedEvent -= OnEntitiesDeleted;
            SelectInteractionMode.EntitiesDeletionStartedEvent -= this.OnEntitiesDeletionStarted;

            SelectionManager.Instance.ObjectsSelected -= OnEntitiesSelected;
            SelectionManager.Instance.ObjectsDeselected -= OnEntitiesDeselected;
            
            MWallManager.Instance.ObjectAdded -= OnEntityAdded;
            MWallManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MTriggerManager.Instance.ObjectAdded -= OnEntityAdded;
            MTriggerManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MCharacterManager.Instance.ObjectAdded -= OnEntityAdded;
            MCharacterManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MItemManager.Instance.ObjectAdded -= OnEntityAdded;
            MItemManager.Instance.ObjectRemoved -= OnEntityRemoved;
            MItemManager.Instance.EntitiesConverted -= this.OnEntitiesConverted;

            MLevelTemplateManager.Instance.ObjectAdded -= OnEntityAdded;
            MLevelTemplateManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MDecalManager.Instance.ObjectAdded -= OnEntityAdded;
            MDecalManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MDummyManager.Instance.ObjectAdded -= OnEntityAdded;
            MDummyManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MLightProbeManager.Instance.ObjectAdded -= OnEntityAdded;
            MLightProbeManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MLightManager.Instance.ObjectAdded -= OnEntityAdded;
            MLightManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MPrefabManager.Instance.ObjectAdded -= OnEntityAdded;
            MPrefabManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MReferenceManager.Instance.ObjectAdded -= OnEntityAdded;
            MReferenceManager.Instance.ObjectRemoved -= OnEntityRemoved;

            MSplineTool.Instance.ObjectAdded -= OnEntityAdded;
            MSplineTool.Instance.ObjectRemoved -= OnEntityRemoved;

            MText3DManager.Instance.ObjectAdded -= OnEntityAdded;
            MText3DManager.Instance.ObjectRemoved -= OnEntityRemoved;
        }
        
        /// <summary>
        /// Mirrors a newly added engine object into the outline through an undoable add command.
        /// Objects already in the outline are skipped, and objects arriving during a template
        /// explosion are cached instead. The SelectionManager bit is held while this runs, so any
        /// LevelWasModified triggered by the command does not push selection back.
        /// </summary>
        private void OnEntityAdded(object sender, AddObjectEventArgs e)
        {
            EntityController entityController = sender as EntityController;
            if (entityController != null)
            {
                // The previous bit value is saved and restored rather than cleared. If an outer
                // handler had already set the bit, it stays set after this returns.
                bool blockSelectionManagerSelectionCommands = GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionManager);
                SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionManager, true);
                
                try
                {
                    LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                    // The outline lookup prevents duplicate entries when the same GUID is reported
                    // twice. With no document the check passes, but AddEntity then does nothing.
                    if (document?.Level?.FindEntity(e.AddedObjectUUID) == null)
                    {
                        Entity item;
                        if (entityController.Objects.TryGetValue(e.AddedObjectUUID, out item))
                        {
                            // While any template explosion is in progress, new objects go into
                            // cachedEntities and are added when the last explosion ends.
                            if (explodingLevelTemplates.Count > 0 && !cachedEntities.Contains(item))
                            {
                                cachedEntities.Add(item);
                            }
                            else
                            {
                                // CreateEntity returns null for unmatched types, and AddEntity
                                // ignores null.
                                GameEntity result = CreateEntity(item);
                                LayerEntity owner = document?.Level.GetLayerForGameEntity(result);
                                AddEntity(result, owner);
                            }
                        }
                    }
                }
                catch(Exception exception)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(exception.Message);
                }
                
                // Placed after the catch, so the saved bit is restored even when adding failed.
                SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionManager, blockSelectionManagerSelectionCommands);
            }
        }

        /// <summary>
        /// Turns an item/scenery conversion into one undoable command covering only the GUIDs
        /// present both before and after the conversion. For example, pre {A,B} and post {A} give a
        /// command over A alone. A new type of MItem makes sceneries interactable, MScenery does
        /// the reverse, and any other type posts an error.
        /// </summary>
        private void OnEntitiesConverted(object sender, ConversionEventArgs eventArgs)
        {
            if (!GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_EntityConversion))
            {
                Dictionary<Guid, Entity> preConversionEntities = eventArgs.PreConversionEntities;
                Dictionary<Guid, Entity> postConversionEntities = eventArgs.PostConversionEntities;
                if (preConversionEntities != null && postConversionEntities != null)
                {
                    LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                    LevelEntity level = document?.Level;
                    if (level != null)
                    {
                        if (eventArgs.NewType == typeof(MItem))
                        {
                            document.Commands.Do(new MakeSceneriesInteractableCommand(preConversionEntities.Where(x => postConversionEntities.ContainsKey(x.Key)).Select(x => level.FindEntity(x.Key)).ToList(), level));
                        }
                        else if (eventArgs.NewType == typeof(MScenery))
                        {
                            document.Commands.Do(new MakeInteractablesSceneryCommand(preConversionEntities.Where(x => postConversionEntities.ContainsKey(x.Key)).Select(x => level.FindEntity(x.Key)).ToList(), level));
                        }
                        else
                        {
                            ToolFramework.Instance.MessageService.PostErrorMessage("WorldOutlinerPlugin::OnEntitiesConverted: Unrecognized conversion!");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds the entity to the outline under the given owner through an undoable command. An
        /// entity matched by the level's filter is hidden before the add, so it enters the outline
        /// already invisible. A null entity or a missing document does nothing.
        /// </summary>
        private void AddEntity(GameEntity entity, LayerEntity owner)
        {
            LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;

            if (entity != null)
            {
                if (document != null)
                {
                    // Nullable because Level may be null, and only a definite true hides the
                    // entity.
                    bool? result = document.Level?.IsEntityFiltered(entity);
                    if (result == true)
                    {
                        entity.IsVisible = false;
                    }
                }
            
                document?.Commands.Do(new AddNewGameEntityCommand(owner, entity));
            }
        }
        
        /// <summary>
        /// Deletes the outline entry for a removed object. It is skipped while a batch delete is
        /// running, so entities in the batch are not deleted twice.
        /// </summary>
        private void OnEntityRemoved(object sender, RemovedObjectEventArgs e)
        {
            if (!GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SingleEntityDeletion))
            {
                LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                AlnoTixDataModel.Entity entity = document?.Level.FindEntity(e.RemovedObjectUUID);

                if (entity != null)
                {
                    document.DeleteEntityAsync(entity);
                }
            }
        }

        /// <summary>
        /// This bit stays set until OnEntitiesDeleted clears it.
        /// </summary>
        private void OnEntitiesDeletionStarted(object sender, EventArgs e)
        {
            this.SetBlockOperation(EBlockableOperations.EBlockableOperations_SingleEntityDeletion, true);
        }

        /// <summary>
        /// Maps the deleted GUIDs to outline entities, drops those not found, and deletes the rest
        /// in one call. For example, IDs {A,B,C} where B is not in the outline delete [A,C]. The
        /// single-delete bit is then cleared outright, even if nothing matched.
        /// </summary>
        private void OnEntitiesDeleted(object sender, EntitiesDeletedEventArgs entitiesDeletedEventArgs)
        {
            var document = this.levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
            List<AlnoTixDataModel.Entity> entities = entitiesDeletedEventArgs?.DeletedEntities.Select(id => document?.Level.FindEntity(id)).Where(ent => ent != null).ToList();
            if (entities != null && entities.Count > 0)
            {
                document?.DeleteEntitiesAsync(entities);
            }

            this.SetBlockOperation(EBlockableOperations.EBlockableOperations_SingleEntityDeletion, false);
        }

        /// <summary>
        /// Mirrors an editor selection into the outline as undoable commands. Newly selected
        /// entities get selected, their collapsed ancestors get expanded when tracking is on, and
        /// every layer gets deselected. It is ignored while LevelWasModified holds the
        /// SelectionCommands bit, which stops SelectionManager's own echo from coming back here.
        /// </summary>
        private void OnEntitiesSelected(object sender, SelectionEventArgs e)
        {
            if (!GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionCommands))
            {
                LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                if (document != null)
                {
                    bool blockSelectionManagerSelectionCommands = GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionManager);
                    SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionManager, true);
                
                    try
                    {
                        // Distinct runs before the filter, so an object reported twice yields one
                        // command. Entities that are already selected are skipped, so no-op
                        // commands are not recorded.
                        List<AlnoTixDataModel.Entity> selectedEntities = e.Selection.OfType<Entity>().Select(item => document.Level.FindEntity(item.GUID)).Distinct().Where(item => item != null && !item.IsSelected).ToList();

                        List<Command> commands = new List<Command>();
                        if (document.Level.TrackSelectedEntities)
                        {
                            // A set, so an ancestor shared by several selected entities is
                            // expanded only once. For example, two entities in one collapsed layer
                            // L produce one expand command for L.
                            HashSet<AlnoTixDataModel.Entity> alternateOwners = new HashSet<AlnoTixDataModel.Entity>();
                            foreach (AlnoTixDataModel.Entity entity in selectedEntities)
                            {
                                // Walks every ancestor up to the root, so a collapsed grandparent
                                // is expanded even when the direct parent is already expanded.
                                for (AlnoTixDataModel.Entity owner = entity.OwnerEntity; owner != null; owner = owner.OwnerEntity)
                                {
                                    if (!owner.IsExpanded && !alternateOwners.Contains(owner))
                                    {
                                        alternateOwners.Add(owner);
                                    }
                                }
                            }
                            
                            commands.AddRange(alternateOwners.Select(entity => new ChangeEntityExpandedFlagCommand(entity, true)));
                        }

                        commands.AddRange(selectedEntities.Select(entity => new ChangeEntitySelectionCommand(entity, true)));
                        // Every layer in the level gets a deselect command, selected or not, so an
                        // editor selection clears any layer selection in the outline. For example,
                        // 2 new entities, 1 collapsed owner and 3 layers give 1+2+3 = 6 commands.
                        commands.AddRange(document.Level.Descendants.OfType<LayerEntity>().Select(entity => new ChangeEntitySelectionCommand(entity, false)));
                    
                        // A single command is done directly. Several commands are grouped into one
                        // "Select Entities" command, so they undo in one step.
                        if (commands.Count == 1)
                        {
                            document.Commands.Do(commands[0]);
                        }
                        else if (commands.Count > 1)
                        {
                            document.Commands.Do(new Command("Select Entities", true, commands.ToArray()));
                        }
                    }
                    catch(Exception exception)
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage(exception.Message);
                    }
                
                    SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionManager, blockSelectionManagerSelectionCommands);
                }
            }
        }

        /// <summary>
        /// Mirrors a deselection by deselecting only outline entities that are currently selected.
        /// Expansion and layer selection are left as they are, and several changes are grouped as
        /// "Deselect Entities".
        /// </summary>
        private void OnEntitiesDeselected(object sender, SelectionEventArgs e)
        {
            if (!GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionCommands))
            {
                LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                if (document != null)
                {
                    bool blockSelectionManagerSelectionCommands = GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionManager);
                    SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionManager, true);
                
                    try
                    {
                        List<Command> commands = new List<Command>();
                        commands.AddRange(e.Selection.OfType<Entity>().Select(item => document.Level.FindEntity(item.GUID)).Distinct().Where(item => item != null && item.IsSelected).Select(entity => new ChangeEntitySelectionCommand(entity, false)));
                    
                        if (commands.Count == 1)
                        {
                            document.Commands.Do(commands[0]);
                        }
                        else if (commands.Count > 1)
                        {
                            document.Commands.Do(new Command("Deselect Entities", true, commands.ToArray()));
                        }
                    }
                    catch(Exception exception)
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage(exception.Message);
                    }
                
                    SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionManager, blockSelectionManagerSelectionCommands);
                }
            }
        }

        #region Level Template
        /// <summary>
        /// GUIDs of templates whose explosion is in progress. Any entry causes OnEntityAdded to
        /// cache new objects, and as a List it can hold the same GUID more than once.
        /// </summary>
        List<Guid> explodingLevelTemplates;
        /// <summary>
        /// Engine objects added during an explosion that are waiting to be put into the outline.
        /// </summary>
        List<Entity> cachedEntities;

        private void OnLevelTemplateExplodedPreEvent(object sender, LevelTemplateExplodedArgs e)
        {
            explodingLevelTemplates.Add(e.LevelTemplateGuid);
        }

        /// <summary>
        /// Removes one occurrence of the template GUID. Once none remain, every cached object is
        /// added to the outline, the cache is cleared and the selection is pushed. For example,
        /// with T1 and T2 exploding at once, nothing is added until both post events have arrived.
        /// Without a document the cache is kept for the next flush.
        /// </summary>
        private void OnLevelTemplateExplodedPostEvent(object sender, LevelTemplateExplodedArgs e)
        {
            explodingLevelTemplates.Remove(e.LevelTemplateGuid);

            if (explodingLevelTemplates.Count == 0)
            {
                var document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                if (document != null)
                {
                    foreach (Entity item in cachedEntities)
                    {
                        GameEntity result = CreateEntity(item);
                        // The as cast passes null for objects that are not MGameObjectTemplate,
                        // and the layer is then chosen by LevelService from the level and its
                        // local layer alone.
                        LayerEntity owner = LevelService.GetOrCreateLayerForEntity(document.Level, document.LocalLevelLayerEntity, item as MGameObjectTemplate) as LayerEntity;
                        AddEntity(result, owner);
                    }

                    cachedEntities.Clear();
                    // Called directly with null arguments, which LevelWasModified never reads, to
                    // sync the editor selection after the batch add.
                    LevelWasModified(null, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Wraps an engine object in the outline type matching its runtime type, checked in this
        /// order. If any of these types derive from one another, the earlier check wins. Objects of
        /// any other type return null.
        /// </summary>
        private static GameEntity CreateEntity(Entity source)
        {
            MWallConstruction wallConstruction = source as MWallConstruction;
            if (wallConstruction != null)
            {
                return new WallConstructionEntity(wallConstruction);
            }

            MEoCTrigger trigger = source as MEoCTrigger;
            if (trigger != null)
            {
                return new TriggerEntity(trigger);
            }
            
            MCharacter character = source as MCharacter;
            if (character != null)
            {
                return new CharacterEntity(character);
            }
            
            MScenery scenery = source as MScenery;
            if (scenery != null)
            {
                return new SceneryEntity(scenery);
            }

            MItem item = source as MItem;
            if (item != null)
            {
                return new ItemEntity(item);
            }

            MLevelTemplate levelTemplate = source as MLevelTemplate;
            if (levelTemplate != null)
            {
                return new LevelTemplateEntity(levelTemplate);
            }

            MDecal decal = source as MDecal;
            if (decal != null)
            {
                return new DecalEntity(decal);
            }

            MDummy dummy = source as MDummy;
            if (dummy != null)
            {
                return new DummyEntity(dummy);
            }

            MLightProbe lightProbe = source as MLightProbe;
            if (lightProbe != null)
            {
                return new LightProbeEntity(lightProbe);
            }

            MPointLight lightPoint = source as MPointLight;
            if (lightPoint != null)
            {
                return new PointLightEntity(lightPoint);
            }

            MReference reference = source as MReference;
            if (reference != null)
            {
                return new ReferenceEntity(reference);
            }

            MEoCSpline mSpline = source as MEoCSpline;
            if (mSpline != null)
            {
                return new SplineEntity(mSpline);
            }

            MText3D mText3D = source as MText3D;
            if (mText3D != null)
            {
                return new Text3DEntity(mText3D);
            }

            return null;
        }

        /// <summary>
        /// Pushes the outline's selection to SelectionManager after a document change, or clears
        /// the selection there when nothing is selected. It is skipped while the SelectionManager
        /// bit is held by handlers that are applying editor changes themselves. While it runs, it
        /// holds the SelectionCommands bit so the resulting select and deselect events are ignored.
        /// </summary>
        private void LevelWasModified(object sender, ModifiedStatusEventArgs args)
        {
            if (!GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionManager))
            {
                LevelDocument document = levelDocumentManager.Documents.FirstOrDefault() as LevelDocument;
                if (document != null)
                {
                    // Outline entities with no referenced engine object are dropped, so they never
                    // reach SelectionManager.
                    List<ISelectable> selectedObjects = document.Level.Descendants.OfType<GameEntity>().Where(e => e.IsSelected).Select(e => e.ReferencedEntity).Where(e => e != null).ToList().Cast<ISelectable>().ToList();

                    bool blockSelectionManagerDocumentCommands = GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionCommands);
                    SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionCommands, true);

                    if (selectedObjects.Count > 0)
                    {
                        SelectionManager.Instance.Select(this, selectedObjects, true);
                    }
                    else
                    {
                        SelectionManager.Instance.DeselectAll(this, true);
                    }
                    
                    SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionCommands, blockSelectionManagerDocumentCommands);
                }
            }
        }
        #endregion

        #region Blockable Operations
        /// <summary>
        /// Treats the enum value as a bit mask: OR sets its bits and AND NOT clears them. For
        /// example, flags 0b011 with mask 0b010 cleared give 0b001.
        /// </summary>
        public void SetBlockOperation(EBlockableOperations operation, bool blockOperation)
        {
            uint operationFlag = (uint)operation;
            if (blockOperation == true)
                blockedOperationFlags |= operationFlag;
            else
                blockedOperationFlags &= ~operationFlag;
        }

        /// <summary>
        /// True when any bit of the mask is set. For example, flags 0b001 checked against 0b010
        /// give 0, which is false.
        /// </summary>
        public bool GetIsOperationBlocked(EBlockableOperations operation)
        {
            uint operationFlag = (uint)operation;
            return Convert.ToBoolean(blockedOperationFlags & operationFlag);
        }

        /// <summary>
        /// Shared by every handler and zeroed in Start. Each bit suppresses one kind of re-entrant
        /// handling.
        /// </summary>
        private uint blockedOperationFlags;
        #endregion
    }
}
