/*
 * Holds a level's editable settings for a property grid, where attributes set each property's
 * category, label, description, editor and read-only state. Every setter stores a new value only
 * when it differs from the current one, then calls that property's abstract hook, then raises
 * PropertyChanged with the property's name. Because of this order, a hook sees the new value
 * before any listener hears of the change. Save, load, checkout and bound regeneration are offered
 * as commands that forward to abstract methods. The constructor assigns each property through its
 * setter, so subclass hooks may run during base construction, before the subclass constructor body
 * has run.
 */
using EoCPluginCSharp.XceedTypeEditors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using AlnoTix;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using DortaLor;
using GalroTec.XceedTypeEditors;
using UiLibrary;

namespace EoCPluginCSharp.LevelData
{
    public abstract class LevelData : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Backing fields are written only by their property setters, including the constructor's
        /// assignments, so every change to them goes through the hook-and-notify path.
        /// </summary>
        private ArenaLevelSettingList m_ArenaLevelSettings;
        private uint m_ArenaPlayers;
        private uint m_ArenaCharacters;
        private bool m_IsGameMasterLevel;
        private Vector3 m_LevelBoundsMin;
        private Vector3 m_LevelBoundsMax;
        private Guid m_LevelTemplateBoundTrigger;
        private string m_LevelName;
        private bool m_HideShroud;
        private Guid m_AtmosphereId;

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each On...Changed hook is called by its matching setter after the field holds the new
        /// value and before PropertyChanged is raised, so a hook can read the new value through the
        /// property. A hook is not called when the assigned value equals the current one.
        /// </summary>
        protected abstract void OnArenaLevelSettingsChanged();

        protected abstract void OnArenaPlayersChanged();

        protected abstract void OnArenaCharactersChanged();

        protected abstract void OnIsGameMasterLevelChanged();

        protected abstract void OnLevelBoundsMinChanged();

        protected abstract void OnLevelBoundsMaxChanged();

        protected abstract void OnLevelTemplateBoundTriggerChanged();

        protected abstract void OnLevelNameChanged();

        protected abstract void OnHideShroudChanged();

        protected abstract void OnAtmosphereIdChanged();

        /// <summary>
        /// These four methods are reached only through the delegates built by the command
        /// properties below.
        /// </summary>
        protected abstract void DoSave();

        protected abstract void DoLoad();

        protected abstract void DoCheckout();

        protected abstract void DoRegenerateBounds();

        #endregion

        #region Properties

        [Category("Arena")]
        [DisplayName("Arena Level Settings")]
        [Description("The arena settings, defining which modes are possible and the amount of players/characters per mode.")]
        [Editor(typeof(ArenaLevelSettingsEditor), typeof(ArenaLevelSettingsEditor))]
        public ArenaLevelSettingList ArenaLevelSettings
        {
            get { return m_ArenaLevelSettings; }
            set
            {
                // Assigning a value equal to the current one neither calls the hook nor raises
                // PropertyChanged. The constructor's first assignment differs from the null
                // default, so the hook fires during construction.
                if (m_ArenaLevelSettings != value)
                {
                    m_ArenaLevelSettings = value;
                    OnArenaLevelSettingsChanged();
                    NotifyPropertyChanged("ArenaLevelSettings");
                }
            }
        }

        /// <summary>
        /// ReadOnly only blocks editing in the grid. The setter stays public, and the constructor
        /// fills this from the level plugin's arena player count, or 0 when no plugin is found.
        /// </summary>
        [ReadOnly(true)]
        [Category("Arena")]
        [DisplayName("Players")]
        [Description("The amount of arena players possible." +
         "\nUpdates automatically according to the start triggers in the level." +
         "\nFor arena, the \"Team\" values of start triggers start counting from \"1\".\n" +
         "F.e. if there are start triggers for 2 teams (value \"1\" and \"2\"), this value will be 2.")]
        public uint ArenaPlayers
        {
            get { return m_ArenaPlayers; }
            set
            {
                if(m_ArenaPlayers != value)
                {
                    m_ArenaPlayers = value;
                    OnArenaPlayersChanged();
                    NotifyPropertyChanged("ArenaPlayers");
                }
            }
        }

        /// <summary>
        /// Read-only in the grid like ArenaPlayers, and seeded by the constructor from the plugin's
        /// arena character count, or 0.
        /// </summary>
        [ReadOnly(true)]
        [Category("Arena")]
        [DisplayName("Characters Per Player")]
        [Description("The amount of possible characters per arena players." +
         "\nUpdates automatically according to the start triggers in the level.\n" +
         "F.e. if there are 2 start triggers for every teams, this value will be 2.")]
        public uint ArenaCharacters
        {
            get { return m_ArenaCharacters; }
            set
            {
                if (m_ArenaCharacters != value)
                {
                    m_ArenaCharacters = value;
                    OnArenaCharactersChanged();
                    NotifyPropertyChanged("ArenaCharacters");
                }
            }
        }

        [Category("Game master mode")]
        [DisplayName("Is Game Master Level")]
        [Description("Whether or not this level is visible in Game Master Mode.")]
        public bool IsGameMasterLevel
        {
            get { return m_IsGameMasterLevel; }
            set
            {
                if(m_IsGameMasterLevel != value)
                {
                    m_IsGameMasterLevel = value;
                    OnIsGameMasterLevelChanged();
                    NotifyPropertyChanged("IsGameMasterLevel");
                }
            }
        }

        /// <summary>
        /// Shown through Vec3MathTypeConverter and not editable in the grid. The constructor sets
        /// it to Vector3.Zero, together with LevelBoundsMax.
        /// </summary>
        [Category("Level bounds")]
        [DisplayName("Minimum")]
        [Description("The level bound's minimum.")]
        [TypeConverter(typeof(Vec3MathTypeConverter))]
        [ReadOnly(true)]
        public Vector3 LevelBoundsMin
        {
            get { return m_LevelBoundsMin; }
            set
            {
                if(m_LevelBoundsMin != value)
                {
                    m_LevelBoundsMin = value;
                    OnLevelBoundsMinChanged();
                    NotifyPropertyChanged("LevelBoundsMin");
                }
            }
        }

        [Category("Level bounds")]
        [DisplayName("Maximum")]
        [Description("The level bound's maximum.")]
        [TypeConverter(typeof(Vec3MathTypeConverter))]
        [ReadOnly(true)]
        public Vector3 LevelBoundsMax
        {
            get { return m_LevelBoundsMax; }

            set
            {
                if(m_LevelBoundsMax != value)
                {
                    m_LevelBoundsMax = value;
                    OnLevelBoundsMaxChanged();
                    NotifyPropertyChanged("LevelBoundsMax");
                }
            }
        }

        /// <summary>
        /// Holds a trigger id chosen through LocalTemplateIdEditor for MTrigger. Guid.Empty, set by
        /// the constructor, equals the field's default, so that assignment fires no hook.
        /// </summary>
        [Category("Level bounds")]
        [DisplayName("Level Template Bound Trigger")]
        [Description("The trigger defining the level's bound.")]
        [Editor(typeof(LocalTemplateIdEditor<MTrigger>), typeof(LocalTemplateIdEditor<MTrigger>))]
        public Guid LevelTemplateBoundTrigger
        {
            get { return m_LevelTemplateBoundTrigger; }
            set
            {
                if(m_LevelTemplateBoundTrigger != value)
                {
                    m_LevelTemplateBoundTrigger = value;
                    OnLevelTemplateBoundTriggerChanged();
                    NotifyPropertyChanged("LevelTemplateBoundTrigger");
                }
            }
        }

        [Category("Misc")]
        [DisplayName("Level Name")]
        [Description("The level name.")]
        public string LevelName
        {
            get { return m_LevelName; }
            set
            {
                // Strings compare by value here, and null differs from the empty string. The
                // constructor's assignment of string.Empty therefore calls OnLevelNameChanged on a
                // new instance.
                if(m_LevelName != value)
                {
                    m_LevelName = value;
                    OnLevelNameChanged();
                    NotifyPropertyChanged("LevelName");
                }
            }
        }

        [Category("Misc")]
        [DisplayName("Hide Shroud")]
        [Description("Whether or not to hide the shroud (black map area where characters have not been yet).")]
        public bool HideShroud
        {
            get { return m_HideShroud; }
            set
            {
                if(m_HideShroud != value)
                {
                    m_HideShroud = value;
                    OnHideShroudChanged();
                    NotifyPropertyChanged("HideShroud");
                }
            }
        }

        [Category("Misc")]
        [DisplayName("Atmosphere")]
        [Description("The default atmosphere for this level.")]
        [Editor(typeof(ResourceIdEditor<AtmosphereResource>), typeof(ResourceIdEditor<AtmosphereResource>))]
        public Guid AtmosphereId
        {
            get { return m_AtmosphereId; }
            set
            {
                if(m_AtmosphereId != value)
                {
                    m_AtmosphereId = value;
                    OnAtmosphereIdChanged();
                    NotifyPropertyChanged("AtmosphereId");
                }
            }
        }

        #endregion

        #region Commands

        [Browsable(false)]
        public ICommand SaveCommand
        {
            // Each read builds a new DelegateCommand, so every binding gets its own instance. The
            // command parameter is ignored.
            get { return new DelegateCommand((obj) => DoSave()); }
        }

        [Browsable(false)]
        public ICommand LoadCommand
        {
            get { return new DelegateCommand((obj) => DoLoad()); }
        }

        [Browsable(false)]
        public ICommand CheckoutCommand
        {
            get { return new DelegateCommand((obj) => DoCheckout()); }
        }

        [Browsable(false)]
        public ICommand RegenerateBoundsCommand
        {
            get { return new DelegateCommand((obj) => DoRegenerateBounds()); }
        }

        #endregion

        #region Constructor

        protected LevelData()
        {
            // The plugin lookup may return null. In that case both arena counts fall back to 0,
            // and because 0 equals the uint default, no hook fires for them.
            ILevelPlugin levelPlugin = MacrosHelper.GetPlugin<ILevelPlugin>();

            // Assignments run in declaration order. Only values that differ from the field
            // defaults (the new list, the empty name and any nonzero counts) trigger hooks and
            // notifications. The false and Guid.Empty assignments match the defaults and change
            // nothing.
            ArenaLevelSettings = new ArenaLevelSettingList();
            ArenaPlayers = levelPlugin != null ? levelPlugin.GetArenaPlayerCount() : 0;
            ArenaCharacters = levelPlugin != null ? levelPlugin.GetArenaCharacterCount() : 0;
            IsGameMasterLevel = false;
            LevelBoundsMin = Vector3.Zero;
            LevelBoundsMax = Vector3.Zero;
            LevelTemplateBoundTrigger = Guid.Empty;
            LevelName = string.Empty;
            HideShroud = false;
            AtmosphereId = Guid.Empty;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// Callers pass literal names that must match the property names for bindings to refresh.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
