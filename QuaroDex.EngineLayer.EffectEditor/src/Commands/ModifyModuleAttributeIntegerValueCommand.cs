namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;
    using QuaroDex.DataLayer.Module;
    using QuaroDex.DataLayer.Platforms;
    using QuaroDex.DataLayer.Property.Data;
    using QuaroDex.DataLayer.Property.ViewData;

    using BelraLor.Helpers;

    using UiLibrary.Commands;

    /// <summary>
    /// This command will set new int value to int module's attribute
    /// </summary>
    internal class ModifyModuleAttributeIntegerValueCommand : Command
    {
        /// <summary>
        /// Module's attribute that will be modify during command execution
        /// </summary>
        private readonly ModuleAttribute attribute;

        /// <summary>
        /// New int value that will be set to <b>attribute</b>
        /// </summary>
        private readonly int newValue;

        /// <summary>
        /// Old int value that was already existing in <b>attribute</b>
        /// </summary>
        private readonly int oldValue;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="attribute">
        /// Module's attribute that will be modify during command execution
        /// </param>
        /// <param name="newValue">
        /// New int value that will be set to <b>attribute</b>
        /// </param>
        public ModifyModuleAttributeIntegerValueCommand(ModuleAttribute attribute, int newValue)
            : base("Modify module attribute value")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            this.attribute = attribute;
            IntegerPropertyData data =
                attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;
            // A failed cast to IntegerPropertyData gives null and throws here.
            this.oldValue = data.Value;

            // Without slider view data the bounds are the full int range and nothing is clipped.
            int minValue = int.MinValue, maxValue = int.MaxValue;
            IntegerSliderViewData integerSliderViewData = attribute.Property.GetViewData<IntegerSliderViewData>(
                PlatformManager.DefaultPlatform.Id);
            if (integerSliderViewData != null)
            {
                minValue = integerSliderViewData.Minimum;
                maxValue = integerSliderViewData.Maximum;
            }

            // For example, -5 with a slider of 0 to 10 stores 0, so Do writes 0 rather than the
            // requested value.
            this.newValue = MathHelper.Clamp(newValue, minValue, maxValue);
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;
            data.Value = this.newValue;

            base.Do();
        }

        public override void Undo()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;
            // Undo restores the value captured in the constructor.
            data.Value = this.oldValue;

            base.Undo();
        }

        public override void Redo()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;
            data.Value = this.newValue;

            base.Redo();
        }

        #endregion
    }
}
