/*
 * Constructors for the material parameter editor rows. The scalar and texture rows give the base
 * class a placeholder Panel and then replace m_Control with their own control. The vector rows let
 * the base class build 3 or 4 boxes, in colour mode when the parameter is a colour. Every row
 * calls UpdateInitialState before RefreshEditor, so ResetValue returns to the value the parameter
 * had when the row was made.
 */
namespace DortaLor
{
    public partial class MaterialScalarParameterItem
    {
        public MaterialScalarParameterItem(MaterialScalarParameter parameter)
            : base(parameter, new System.Windows.Forms.Panel())
        {
            // The Enabled state of the built control is copied from the parameter once, here. It
            // is not kept in sync afterwards.
            m_Control = BuildControl(parameter);
            m_Control.Enabled = parameter.Enabled;
            UpdateInitialState();
            RefreshEditor();
        }
    }

    public partial class MaterialTextureParameterItem
    {
        public MaterialTextureParameterItem(MaterialTexture2DParameter parameter)
            : base(parameter, new System.Windows.Forms.Panel())
        {
            m_Control = BuildControl(parameter);
            m_Control.Enabled = parameter.Enabled;
            UpdateInitialState();
            RefreshEditor();
        }
    }

    public partial class MaterialVector3ParameterItem
    {
        public MaterialVector3ParameterItem(MaterialVector3Parameter parameter)
            : base(parameter, 3, parameter.IsColor)
        {
            // The arguments 3 and IsColor set how many boxes the base class builds and whether
            // they are colour boxes.
            UpdateInitialState();
            RefreshEditor();
        }
    }

    public partial class MaterialVector4ParameterItem
    {
        public MaterialVector4ParameterItem(MaterialVector4Parameter parameter)
            : base(parameter, 4, parameter.IsColor)
        {
            UpdateInitialState();
            RefreshEditor();
        }
    }
}
