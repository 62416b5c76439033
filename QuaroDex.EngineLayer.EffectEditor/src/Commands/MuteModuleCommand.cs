namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// Command for muting module
    /// </summary>
    internal class MuteModuleCommand : Command
    {
        /// <summary>
        /// Module that you want to mute with command
        /// </summary>
        private readonly Module module;
        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="module">
        /// Module that you want to mute with command
        /// </param>
        public MuteModuleCommand(Module module)
            : base("Mute module")
        {
            // Mute stores and restores the module's own values through the component, so a null
            // module is rejected up front rather than failing later inside Do.
            if (module == null)
            {
                throw new ArgumentNullException("module", "Module can't be equal to null");
            }

            this.module = module;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.MuteModule();
            base.Do();
        }

        public override void Redo()
        {
            this.MuteModule();
            base.Redo();
        }

        public override void Undo()
        {
            this.UnmuteModule();
            base.Undo();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Save module properties and set them to the default value
        /// </summary>
        private void MuteModule()
        {
            // The module must take the component's current values before defaults overwrite them,
            // or unmuting would bring back stale values.
            this.module.SyncWithComponent();
            this.module.RestoreDefaultPropertiesInComponent();

            this.module.IsMuted = true;
        }

        /// <summary>
        /// Restore saved module properties to the component
        /// </summary>
        private void UnmuteModule()
        {
            // This writes back the values saved by the last mute. It relies on Undo only following
            // a Do or Redo of this step.
            this.module.RestoreModulePropertiesInComponent();

            this.module.IsMuted = false;
        }

        #endregion
    }
}
