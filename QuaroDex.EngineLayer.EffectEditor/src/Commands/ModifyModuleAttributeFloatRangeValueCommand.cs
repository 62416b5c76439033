using System;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command for setting new value to ModuleAttribute with float range value.
    /// </summary>
    internal class ModifyModuleAttributeFloatRangeValueCommand : Command
    {
        #region Constructor

        /// <summary>
        ///     Target ModuleAttribute to modify.
        /// </summary>
        private readonly ModuleAttribute attribute;

        /// <summary>
        ///     New values.
        /// </summary>
        private readonly float[] newValues = new float[2];

        /// <summary>
        ///     Old values.
        /// </summary>
        private readonly float[] oldValues = new float[2];

        /// <summary>
        ///     Constructor of Modify module attribute float range value command.
        /// </summary>
        /// <param name="attribute">Attribute to modify.</param>
        /// <param name="newValues">New Values.</param>
        /// <exception cref="System.ArgumentNullException">ModuleAttribute shouldn't be null.</exception>
        /// <exception cref="System.ArgumentException">New values should contain exactly two values.</exception>
        public ModifyModuleAttributeFloatRangeValueCommand(ModuleAttribute attribute, float[] newValues)
            : base("Modify module attribute value")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            // A null newValues array fails here with NullReferenceException, not with
            // ArgumentException.
            if (newValues.Length != 2)
            {
                throw new ArgumentException(
                        "ModifyModuleAttributeFloatRangeValueCommand - trying to set non-float-vector-2 " +
                        "value to float-vector-2 property",
                        "newValues");
            }

            this.attribute = attribute;
            // Range data is read only for the default platform and the default level of detail;
            // other platforms and levels are left untouched.
            var attrData =
                attribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as
                FloatRangePropertyData;
            // The old bounds are taken at build time, so Undo restores the values from when the
            // command was made, not from when Do ran.
            this.oldValues[0] = attrData.Lower;
            this.oldValues[1] = attrData.Upper;
            // New bounds are rounded to 6 decimal places, for example 0.12345678 becomes 0.123457,
            // so float noise from the editor is not stored.
            this.newValues[0] = (float)Math.Round(newValues[0], 6);
            this.newValues[1] = (float)Math.Round(newValues[1], 6);
        }

        #endregion

        #region Command Members

        /// <summary>
        ///     Performs SetModuleAttributeFloatRangeValue command.
        /// </summary>
        public override void Do()
        {
            // The data is fetched again on each call rather than cached, so it acts on whatever
            // object the property returns at that moment.
            var attrData = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatRangePropertyData;

            attrData.Lower = this.newValues[0];
            attrData.Upper = this.newValues[1];

            base.Do();
        }

        /// <summary>
        ///     Undo SetModuleAttribute.
        /// </summary>
        public override void Undo()
        {
            var attrData = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatRangePropertyData;

            attrData.Lower = this.oldValues[0];
            attrData.Upper = this.oldValues[1];

            base.Undo();
        }

        /// <summary>
        ///     Performs SetModuleAttribute command, if it was undone.
        /// </summary>
        public override void Redo()
        {
            var attrData = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as FloatRangePropertyData;
            attrData.Lower = this.newValues[0];
            attrData.Upper = this.newValues[1];
            base.Redo();
        }

        #endregion
    }
}
