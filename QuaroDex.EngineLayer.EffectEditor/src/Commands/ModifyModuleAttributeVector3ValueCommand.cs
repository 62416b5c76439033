/*
 * Changes one component of a module attribute's three-component value, with undo. The value is
 * read from and written to the property data for the default platform and the default level of
 * details. The constructor captures the current component as the old value and rounds the new one.
 * Do and Redo write the new value through SetValue, and Undo writes the old one. Each of these
 * looks the data up again rather than keeping a reference from construction.
 */
using System;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class ModifyModuleAttributeVector3ValueCommand : Command
    {
        readonly ModuleAttribute attribute;
        readonly int index;
        readonly float newValue;
        readonly float oldValue;

        public ModifyModuleAttributeVector3ValueCommand(ModuleAttribute attribute, float newValue, int index) : base("Modify module attribute value")
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");

            this.attribute = attribute;
            this.index = index;

            // The index picks the component to remember as the old value: 0 reads X, 1 reads Y,
            // and any other index reads Z.
            var data = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
            switch (index)
            {
                case 0:
                    oldValue = data.X;
                    break;
                case 1:
                    oldValue = data.Y;
                    break;
                default:
                    oldValue = data.Z;
                    break;
            }

            // The float is widened to double, rounded to six decimal places, and narrowed back, so
            // 0.12345678 is stored as 0.123457.
            this.newValue = (float)Math.Round(newValue, 6);
        }

        public override void Do()
        {
            var data = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
            SetValue(data, index, newValue);
            base.Do();
        }

        public override void Undo()
        {
            var data = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
            SetValue(data, index, oldValue);
            base.Undo();
        }

        public override void Redo()
        {
            var data = attribute.Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as Vector3PropertyData;
            SetValue(data, index, newValue);
            base.Redo();
        }

        /// <summary>
        /// Writes value into X, Y or Z for index 0, 1 or 2 respectively.
        /// </summary>
        void SetValue(Vector3PropertyData data, int index, float value)
        {
            switch (index)
            {
                case 0:
                    data.X = value;
                    break;

                case 1:
                    data.Y = value;
                    break;

                case 2:
                    data.Z = value;
                    break;
            }
        }
    }
}
