using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using AlnoTix;
using EditorFramework.MVVM.ViewModels;
using BelraLor.Commands;
using DortaLor;
using BelraLor;


namespace EoCPlugin
{
    /// <summary>
    /// Event arguments passed when a LevelTemplate gets exploded
    /// </summary>
    public class LevelTemplateExplodedArgs : EventArgs
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy, so the raiser and every handler share one
        /// instance.
        /// </summary>
        private List<MLevelTemplate> _LevelTemplates;
        public List<MLevelTemplate> LevelTemplates
        {
            get { return _LevelTemplates; }
        }
        /// <summary>
        /// The GUID of the (first) level template exploding; empty when there is none.
        /// </summary>
        public Guid LevelTemplateGuid
        {
            get { return _LevelTemplates != null && _LevelTemplates.Count > 0 && _LevelTemplates[0] != null ? _LevelTemplates[0].GUID : Guid.Empty; }
        }
        public LevelTemplateExplodedArgs( List<MLevelTemplate> levelTemplates )
        {
            _LevelTemplates = levelTemplates;
        }
    }

    /// <summary>
    /// The main plugin which performs all the nessesary initializations for our UI and base functionality
    /// </summary>
    public partial class LevelTemplatePlugin : EoCPluginCSharp.IEoCPlugin
    {
        private MLevelTemplateManager m_LevelTemplateManager;
        private List<EntityController> m_EntityControllersToSave;
        private Dictionary<string, List<Path>> m_FilesToSave;
        private List<MGameObjectTemplate> m_ItemsToExplode;


        // explosion handling events and delegates
        public event EventHandler<LevelTemplateExplodedArgs> LevelTemplateExplodedPreEvent;
        protected void raise_LevelTemplateExplodedPreEvent( object sender, LevelTemplateExplodedArgs e )
        {
            // Copy to a temporary variable to be thread-safe.
            EventHandler<LevelTemplateExplodedArgs> myEvent = LevelTemplateExplodedPreEvent;
            // all event handles here
            if (myEvent != null)
                myEvent( sender, e );
        }

        public event EventHandler<LevelTemplateExplodedArgs> LevelTemplateExplodedPostEvent;
        protected void raise_LevelTemplateExplodedPostEvent( object sender, LevelTemplateExplodedArgs e )
        {
            // Copy to a temporary variable to be thread-safe.
            EventHandler<LevelTemplateExplodedArgs> myEvent = LevelTemplateExplodedPostEvent;
            // all event handles here
            if (myEvent != null)
                myEvent( sender, e );
        }

        #region EoCPlugin Methods

        /// <summary>
        /// Base init
        /// Called once, when all plugins are loaded. Not guaranteed that other
        /// plugins are loaded, but general World is valid.
        /// </summary>
        /// <returns>true is the plugin properly initialized, false otherwise</returns>
        public override bool Init()
        {

            // Cached here because OnGameExits and OnLevelUnloaded call Clear on it, so Init must
            // run before either event.
            m_LevelTemplateManager = MLevelTemplateManager.Instance;

            //Register a callback for the right-click context menu
            ToolFramework.Instance.ServiceManagerInstance.GetService<RightClickService>().ContextMenuOpening += AddMenuItems;
            // The save and explode lists start empty and are kept across menu actions rather than
            // rebuilt per click.
            m_EntityControllersToSave = new List<EntityController>();
            m_FilesToSave = new Dictionary<string, List<Path>>();
            m_ItemsToExplode = new List<MGameObjectTemplate>();

            return true;
        }

        /// <summary>
        /// Called when plugin has been loaded.Start is guaranteed to be called after ALL 
        /// plugins were instantiated so this is a safe place to e.g. query for other plugins for
        /// their ressources.
        /// Registers the new button in the toolbar, and also registers the built panel.
        /// </summary>
        /// <returns>true is the plugin properly initialized, false otherwise</returns>
        public override bool Start()
        {
            // Deferred to Start, which runs after all plugins exist; the panel is built with the
            // manager cached in Init.
            RegisterPanel();

            return true;
        }

        /// <summary>
        /// Handles cleanup when the plugin is stopped, and anything that needs to be done before
        /// the plugin's class is destroyed.
        /// </summary>
        /// <returns>true is the plugin properly stopped, false otherwise</returns>
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Called when the plugin's panel is set to auto save
        /// </summary>
        /// <param name="autoSavePath">string path to the save directory</param>
        /// <param name="autoSavePlugin">AutoSavePlugin we entered from</param>
        /// <returns>bool success indicator</returns>
        public override bool AutoSave( string autoSavePath, AutoSavePlugin autoSavePlugin )
        {
            // Reports that this plugin wrote nothing for the auto save.
            return false;
        }
        #endregion
        #region Engine Event Override
        /// <summary>
        /// Called when the game exits. We clear the level templates here.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Unused</param>
        public override void OnGameExits( object sender, EventArgs e )
        {
            m_LevelTemplateManager.Clear( true );
        }

        /// <summary>
        /// Called when a level has been loaded and the editor mode activated
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Unused</param>
        public override void OnLevelStarted( object sender, EventArgs e )
        {
            // Without a panel service or a registered panel, the notification is dropped without
            // error.
            var s = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (s != null)
            {
                var p = s.GetPanel<LevelTemplatePanel>();
                if (p != null)
                    p.Engine_OnStarted( sender, e );
            }
        }

        /// <summary>
        /// Called when a level gets unloaded
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Unused</param>
        public override void OnLevelUnloaded( object sender, EventArgs e )
        {
            var s = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (s != null)
            {
                var p = s.GetPanel<LevelTemplatePanel>();
                if (p != null)
                    p.Engine_OnUnloaded( sender, e );
            }
            // Cleared only after the panel's unload handler has run, so that handler still sees
            // the loaded templates.
            m_LevelTemplateManager.Clear( true );
        }

        /// <summary>
        /// Called when a level template has been loaded. Forwards the notification to the panel.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Unused</param>
        public override void OnLevelTemplateLoaded( object sender, EventArgs e )
        {
            var s = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (s != null) {
                var p = s.GetPanel<LevelTemplatePanel>();
                if (p != null)
                    p.OnLevelTemplateLoaded( sender, e );
            }
        }
        #endregion

        #region Panel Implementation
        /// <summary>
        /// Handles the UI registration
        /// - Creates the dock-able panel for our palette
        /// - Adds the button which will open our panel to the toolbar
        /// </summary>
        public void RegisterPanel()
        {
            // Create a new "ToggleButton", which will be used in the toolbar
            ToolButtonViewModel viewModel = new ToolButtonViewModel();
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // The base name must match the embedded resource; a missing key yields null, and
            // casting null to Image gives null.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EoCPlugin.Icons", thisExe);
            viewModel.SetImageSource((Image)rm.GetObject("LevelTemplate_A"));

            // Set the command to be executed when the button is clicked.
            viewModel.Command = new DelegateCommand(CreatePanel);
            viewModel.ToolTipText = "LevelTemplates";

            // Add the buttonViewModel to the toolbar
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(viewModel, "Lists");

            // Register a new panel
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();

            if (panelService != null)
            {
                // The only panel instance: CreatePanel looks it up and shows it but never creates
                // another.
                LevelTemplatePanel template = new LevelTemplatePanel(m_LevelTemplateManager, null);
                panelService.AddPanel(template, EDockState.DockRight);
                // Docked then hidden, so it appears only once the toolbar button is clicked.
                panelService.Hide(template);
            }
        }

        /// <summary>
        /// Called when our button is clicked
        /// </summary>
        /// <param name="sender"></param>
        public void CreatePanel( object sender )
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();

            if (panelService != null)
            {
                    // Finds nothing if RegisterPanel had no panel service, and the click then does
                    // nothing.
                    LevelTemplatePanel panel = panelService.GetPanel<LevelTemplatePanel>();

                if (panel != null)
                {
                    panelService.Show(panel);
                    // Activate follows Show so an already visible panel is still brought to the
                    // front.
                    panelService.Activate(panel);
                }
            }
        }
        #endregion

        #region Exporting

        /// <summary>
        /// Adds the right-click menu items to extract a selection of entities
        /// into a LevelTemplate (.lsf) object
        /// </summary>
        /// <param name="setHandler"> Unused </param>
        /// <param name="e"> Right-click event arguments </param>
        private void AddMenuItems(object setHandler, RightClickEventArgs e)
        {
            //Ensure that there are selected objects first
            if (SelectionManager.Instance.HasSelectedObjects) {
                // Every entry here requires a selection, even though the template entries inspect
                // the picked object.
                List<ToolStripItem> items = new List<ToolStripItem>();

                //Get the LevelTemplate object clicked on
                unsafe
                {
                    Entity ent = e.PickedObject;
                    MGameObjectTemplate got = ent as MGameObjectTemplate;
                    // Stays null unless the picked entity is an MGameObjectTemplate whose client
                    // template resolves to a level template.
                    ls.LevelTemplate* pLevelTemplate = got != null ?
                        Module1.GetLevelTemplate( got.GetClientTemplate() ) : null;

                    MLevelTemplate lt = ent as MLevelTemplate;

                    // If the clicked item is a leveltemplate add the level template actions
                    if (got != null && (pLevelTemplate != null || lt != null)) {
                        ToolStripMenuItem explodeLevels = new ToolStripMenuItem();
                        explodeLevels.Size = new System.Drawing.Size( 152, 22 );
                        explodeLevels.Text = "Explode Level";
                        explodeLevels.Name = "explodeLevel";
                        items.Add( explodeLevels );
                        // Bound to MouseUp, not Click, so the handler receives MouseEventArgs.
                        explodeLevels.MouseUp += ExplodeLevelClicked;

                        // Persistence is read from whichever source is present, native template
                        // first.
                        if ((pLevelTemplate != null && Module1.IsLevelTemplatePersistent( pLevelTemplate )) ||
                            (lt != null && lt.Persistent ))
                        {
                            ToolStripMenuItem makeActiveLevelTemplatePersistent = new ToolStripMenuItem();
                            makeActiveLevelTemplatePersistent.Size = new System.Drawing.Size( 152, 22 );
                            makeActiveLevelTemplatePersistent.Text = "Make active persistent leveltemplate";
                            makeActiveLevelTemplatePersistent.Name = "makeActivePersistentLevelTemplate";
                            items.Add( makeActiveLevelTemplatePersistent );
                            makeActiveLevelTemplatePersistent.MouseUp += MakeActivePersistentLevelTemplateClicked;
                        }
                    }
                }


                //Construct the items
                ToolStripMenuItem exportLevel = new ToolStripMenuItem();

                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EoCPlugin.Icons", thisExe);

                exportLevel.Size = new System.Drawing.Size(152, 22);
                exportLevel.Text = "Export to a level template...";
                exportLevel.Name = "exportLevel";
                exportLevel.Image = (Image)rm.GetObject("LevelTemplate_A");

                //Add them to the context menu
                items.Add(exportLevel);

                //Ready? DELEGATE!!
                exportLevel.MouseUp += ExportLevelClicked;

                // The export entry always comes last, after any template entries.
                e.AddMenuItems(items);
            }
        }

        /// <summary>
        /// Called when we want to explode a level we have clicked on.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExplodeLevelClicked(object sender, MouseEventArgs e)
        {
            //Expand the selection and verify there's only one peice selected
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            // Acts on the current selection, not the picked object; a non-MLevelTemplate entity
            // reaches ExplodeLevel as null through the cast.
            if (selection.Count == 1)
                ExplodeLevel(selection[0] as MLevelTemplate);
            else
                MessageBox.Show("You can only explode 1 leveltemplate at a time");
        }

        #endregion
    }

    /// <summary>
    /// Offers the names as a drop-down. The list isn't exclusive by default, so typed text is
    /// allowed, and ConvertFrom maps unknown text to "".
    /// </summary>
    public class SubLevelNameConverter : TypeConverter
    {
        private List<string> m_LevelNames;
        
        /// <summary>
        /// The names are the levels of the active project, read as the grid makes the converter.
        /// </summary>
        public SubLevelNameConverter()
        {
            LevelPlugin levels = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()?.GetPlugin<LevelPlugin>();
            m_LevelNames = levels != null ? levels.GetAvailableLevels(false) : new List<string>();
        }

        /// <summary>
        /// Returning true makes a property grid show the standard values as a drop-down.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
        {
            return new TypeConverter.StandardValuesCollection(m_LevelNames);
        }

        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            // Accepting strings routes typed text through ConvertFrom.
            if (sourceType == typeof( string ))
                return true;

            return base.CanConvertFrom( context, sourceType );
        }
        
        public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value )
        {
            if (value.GetType() == typeof( string )) {
                string strValue = (string)value;
                // List.Contains on strings is an exact, case-sensitive match, so "Level1" does not
                // match "level1".
                if (m_LevelNames.Contains( strValue ))
                    return value;
                else
                    return "";
            }
            // Non-string input is left to the base converter.
            return base.ConvertFrom( context, culture, value );
        }
        
    }
}
