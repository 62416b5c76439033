namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;
    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// This command will set input of module's property
    /// </summary>
    internal class SetInputCommand : Command
    {
        /// <summary>
        /// The module property contains old input
        /// </summary>
        private readonly ModuleAttribute attribute;

        /// <summary>
        /// Old input that was set to module's property
        /// </summary>
        private Input oldInput;

        /// <summary>
        /// New input that will be set to module's property
        /// </summary>
        private Input newInput;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="attribute">
        /// The module property contains old input
        /// </param>
        /// <param name="newInput">
        /// New input that will be set to module's property
        /// </param>
        public SetInputCommand(ModuleAttribute attribute, Input newInput)
            : base("Set input")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            this.attribute = attribute;
            // The previous input is captured at construction, not in Do, so changes to the input
            // made before Do would be lost on Undo.
            this.oldInput = attribute.Property.Input;
            // The new input may be null, and null is applied as the input.
            this.newInput = newInput;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.SwapInputs();
            base.Do();
        }

        public override void Redo()
        {
            this.SwapInputs();
            base.Redo();
        }

        public override void Undo()
        {
            this.SwapInputs();
            base.Undo();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Swap inputs for module's properties and saves occurred changes
        /// </summary>
        private void SwapInputs()
        {
            this.attribute.Property.Input = this.newInput;

            this.newInput = this.oldInput;
            // The fields are exchanged after the assignment, so the next call puts the earlier
            // input back. Do, Undo and Redo must alternate.
            this.oldInput = attribute.Property.Input;
        }

        #endregion
    }
}
