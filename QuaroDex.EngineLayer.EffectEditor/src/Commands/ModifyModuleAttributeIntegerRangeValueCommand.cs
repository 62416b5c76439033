using System;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command for setting new value to ModuleAttribute with int2 range value.
    /// </summary>
    internal class ModifyModuleAttributeIntegerRangeValueCommand : Command
    {
        #region Constructor

        /// <summary>
        ///     Target ModuleAttribute to modify.
        /// </summary>
        private readonly ModuleAttribute attribute;

        /// <summary>
        ///     New values.
        /// </summary>
        private readonly int[] newValues = new int[2];

        /// <summary>
        ///     Old values.
        /// </summary>
        private readonly int[] oldValues = new int[2];

        /// <summary>
        ///     Constructor of Modify module attribute int range value command.
        /// </summary>
        /// <param name="attribute">Attribute to modify.</param>
        /// <param name="newValues">New Values.</param>
        /// <exception cref="System.ArgumentNullException">ModuleAttribute shouldn't be null.</exception>
        /// <exception cref="System.ArgumentException">New values should contain exactly two values.</exception>
        public ModifyModuleAttributeIntegerRangeValueCommand(ModuleAttribute attribute, int[] newValues)
            : base("Modify module attribute value")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            // A null newValues array throws NullReferenceException here, before the length is
            // checked.
            if (newValues.Length != 2)
            {
                throw new ArgumentException(
                        "ModifyModuleAttributeIntegerRangeValueCommand - trying to set non-int-vector-2 " +
                        "value to int-vector-2 property",
                        "newValues");
            }

            this.attribute = attribute;
            // Only the default platform and default level of detail are read and written by this
            // command.
            var attrData =
                attribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as
                IntegerRangePropertyData;
            // The old bounds are taken when the command is built, and Undo restores exactly these.
            this.oldValues[0] = attrData.Lower;
            this.oldValues[1] = attrData.Upper;
            // Integers are copied as given; unlike the float version, nothing is rounded and Lower
            // is not checked against Upper.
            this.newValues[0] = newValues[0];
            this.newValues[1] = newValues[1];
        }

        #endregion

        #region Command Members

        /// <summary>
        ///     Performs SetModuleAttributeIntRangeValue command.
        /// </summary>
        public override void Do()
        {
            var attrData = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as IntegerRangePropertyData;

            attrData.Lower = this.newValues[0];
            attrData.Upper = this.newValues[1];

            base.Do();
        }

        /// <summary>
        ///     Undo SetModuleAttribute.
        /// </summary>
        public override void Undo()
        {
            // The data is fetched again on every call, so the command acts on whatever object the
            // property returns then.
            var attrData = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id,
                    LodCategory.DefaultLevelOfDetailsId) as IntegerRangePropertyData;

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
                    LodCategory.DefaultLevelOfDetailsId) as IntegerRangePropertyData;
            attrData.Lower = this.newValues[0];
            attrData.Upper = this.newValues[1];
            base.Redo();
        }

        #endregion
    }
}
