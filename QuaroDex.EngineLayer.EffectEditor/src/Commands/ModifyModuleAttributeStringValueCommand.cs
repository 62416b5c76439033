namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;
    using QuaroDex.DataLayer.Module;
    using QuaroDex.DataLayer.Platforms;
    using QuaroDex.DataLayer.Property.Data;

    using UiLibrary.Commands;

    /// <summary>
    /// This command will set new string value to module's attribute
    /// </summary>
    internal class ModifyModuleAttributeStringValueCommand : Command
    {
        /// <summary>
        /// Module's attribute that will be modify during command execution
        /// </summary>
        private readonly ModuleAttribute attribute;

        /// <summary>
        /// New string value that will be set to <b>attribute</b>
        /// </summary>
        private readonly string newValue;

        /// <summary>
        /// Old string value that was already existing in <b>attribute</b>
        /// </summary>
        private readonly string oldValue;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="attribute">
        /// Module's attribute that will be modify during command execution
        /// </param>
        /// <param name="newValue">
        /// New string value that will be set to <b>attribute</b>
        /// </param>
        public ModifyModuleAttributeStringValueCommand(ModuleAttribute attribute, string newValue)
            : base("Modify module attribute value")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            this.attribute = attribute;
            StringPropertyData attributeData =
                attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            // The old value is read when the step is built, and the cast must yield
            // StringPropertyData or this line throws.
            this.oldValue = attributeData.Value;
            // The new text is not checked or clamped, so null is stored as given.
            this.newValue = newValue;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            data.Value = this.newValue;

            base.Do();
        }

        public override void Undo()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            // Undo writes back the value from construction time, overwriting any change made
            // between construction and Undo.
            data.Value = this.oldValue;

            base.Undo();
        }

        public override void Redo()
        {
            var data =
                this.attribute.Property.GetData(
                    PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as StringPropertyData;
            data.Value = this.newValue;

            base.Redo();
        }

        #endregion
    }
}
