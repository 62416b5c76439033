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
    /// This command will set new float value to float module's attribute
    /// </summary>
    internal class ModifyModuleAttributeFloatValueCommand : Command
    {
        /// <summary>
        /// Module's attribute that will be modify during command execution
        /// </summary>
        private readonly ModuleAttribute attribute;

        /// <summary>
        /// New float value that will be set to <b>attribute</b>
        /// </summary>
        private readonly float newValue;

        /// <summary>
        /// Old float value that was already existing in <b>attribute</b>
        /// </summary>
        private readonly float oldValue;

        #region Constructors and Destructors

        /// <summary>
        /// Command constructor
        /// </summary>
        /// <param name="attribute">Module's attribute that will be modify during command execution</param>
        /// <param name="newValue">New float value that will be set to <b>attribute</b></param>
        public ModifyModuleAttributeFloatValueCommand(ModuleAttribute attribute, float newValue) : base("Modify module attribute value")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            this.attribute = attribute;
            // If the data is not FloatPropertyData, the cast gives null and the next line throws.
            FloatPropertyData data =
                attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatPropertyData;
            this.oldValue = data.Value;

            // Without slider view data the clamp covers the whole float range, so the value passes
            // through unchanged.
            float minValue = float.MinValue, maxValue = float.MaxValue;
            FloatSliderViewData floatSliderViewData =
                attribute.Property.GetViewData<FloatSliderViewData>(
                    PlatformManager.DefaultPlatform.Id);
            if (floatSliderViewData != null)
            {
                minValue = floatSliderViewData.Minimum;
                maxValue = floatSliderViewData.Maximum;
            }

            // The value is clamped once, at construction. For example, 150 with a slider of 0 to
            // 100 stores 100.
            this.newValue = MathHelper.Clamp(newValue, minValue, maxValue);
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // The data is looked up again on each run, so the value always goes to the current
            // data object for the default platform and LOD.
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatPropertyData;
            data.Value = this.newValue;
            base.Do();
        }

        public override void Undo()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatPropertyData;
            // Undo writes back the value read at construction, not the value current when Do ran.
            data.Value = this.oldValue;
            base.Undo();
        }

        public override void Redo()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatPropertyData;
            data.Value = this.newValue;

            base.Redo();
        }

        #endregion
    }
}
