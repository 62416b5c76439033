namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using DataLayer.Property.Data;

    using UiLibrary.Commands;

    /// <summary>
    /// This command will set new min or max value for attribute's property type <see cref="FixedFunctionPropertyData">FixedFunctionPropertyData</see>
    /// </summary>
    internal class SetMinMaxCommand : Command
    {
        /// <summary>
        /// If <c>true</c> than maximum value will be set, otherwise minimum value
        /// </summary>
        private readonly bool isMaximum;

        /// <summary>
        /// Value that will be set as new min or max value
        /// </summary>
        private float newVal;

        /// <summary>
        /// Property data that contains minimum and maximum values
        /// </summary>
        private readonly FixedFunctionPropertyData data;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="data">
        /// Property data that contains minimum and maximum values
        /// </param>
        /// <param name="newVal">
        /// Value that will be set as new min or max value
        /// </param>
        /// <param name="isMaximum">
        /// If <c>true</c> than maximum value will be set, otherwise minimum value
        /// </param>
        public SetMinMaxCommand(FixedFunctionPropertyData data, float newVal, bool isMaximum)
            : base(isMaximum ? "Set maximum" : "Set minimum", true)
        {
            // The second argument passed to the base constructor is true only for this step.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.data = data;
            this.newVal = newVal;
            this.isMaximum = isMaximum;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // Unlike most steps here, the base call runs before the swap in Do and Redo, but after
            // it in Undo.
            base.Do();
            this.SwapValues();
        }

        public override void Undo()
        {
            this.SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.SwapValues();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Swaps values
        /// </summary>
        private void SwapValues()
        {
            // The old minimum or maximum is read before the overwrite and becomes the value for
            // the next swap. For example, setting the maximum from 10 to 20 stores 10 for Undo.
            float a = this.isMaximum ? this.data.Maximum : this.data.Minimum;
            if (this.isMaximum)
            {
                data.Maximum = newVal;
            }
            else
            {
                data.Minimum = newVal;
            }

            this.newVal = a;
        }

        #endregion
    }
}
