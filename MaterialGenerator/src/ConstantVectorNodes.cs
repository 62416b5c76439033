/*
 * Two graph nodes that each hold a constant vector of three or four floats and turn it into shader
 * input for a generated material. The components and ColorValue are two views of one value:
 * setting a component recomputes the sRGB preview color, setting the color converts back to linear
 * components, and either path then refreshes the label and the 16x16 swatch image. When the
 * material is built, UpdateMaterialFragmentNode does one of two things. If the node is marked as a
 * parameter, it declares a global shader variable and registers an effect parameter. Otherwise it
 * emits a literal in the current function. Either result is stored on the output connector's Tag.
 */
using AlnoTix;
using NodeGraph;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContract]
    public class ConstantVector3Node : MaterialFragmentParameterNode
    {
        #region Variables

        /// <summary>
        /// Serialized so the connector survives save and load, because the constructor that creates
        /// it does not run when a graph is read back.
        /// </summary>
        [DataMember]
        private NodeConnector m_OutputConnector;

        /// <summary>
        /// Linear-space components; the public setters keep them in step with m_Color, while
        /// ColorValue writes them directly.
        /// </summary>
        private float m_X;
        private float m_Y;
        private float m_Z;

        /// <summary>
        /// sRGB preview color with alpha fixed at 1; it is not serialized, but is rebuilt whenever
        /// X, Y or Z is set, including while loading.
        /// </summary>
        private Color m_Color;

        #endregion

        #region Properties

        /// <summary>
        /// A parameter with a non-empty ParameterName takes the prefix; otherwise DisplayName is
        /// used if not blank. For example, ParameterName "Tint" with components 1, 0.5, 0 gives
        /// "Tint = 1, 0.5, 0". float.ToString follows the current culture, so the decimal separator
        /// can differ.
        /// </summary>
        protected override void RefreshName()
        {
            string x = string.Empty;
            if (Parameter && !string.IsNullOrEmpty(this.ParameterName))
            {
                x = this.ParameterName + " = ";
            }
            else if (!string.IsNullOrWhiteSpace(this.DisplayName))
            {
                x = this.DisplayName + " = ";
            }
            this.Name = x + m_X.ToString() + ", " + m_Y.ToString() + ", " + m_Z.ToString();
        }

        [DataMember]
        public float X
        {
            get { return m_X; }
            set
            {
                m_X = value;
                RefreshName();

                // Recomputed from all three current components, so the final color is the same
                // whatever order X, Y and Z are assigned in.
                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, 1.0f);

                CreateImage();
            }
        }

        [DataMember]
        public float Y
        {
            get { return m_Y; }
            set
            {
                m_Y = value;
                RefreshName();

                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, 1.0f);

                CreateImage();
            }
        }

        [DataMember]
        public float Z
        {
            get { return m_Z; }
            set
            {
                m_Z = value;
                RefreshName();

                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, 1.0f);

                CreateImage();
            }
        }

        /// <summary>
        /// Only passed on to the effect parameter; it does not change the preview color.
        /// </summary>
        [DataMember]
        public bool IsColor { get; set; }

        [Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color ColorValue
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                // Receives the alpha from the conversion, which is discarded because this node has
                // only three components.
                float a;

                // Writes the backing fields directly and skips the X/Y/Z setters, so the label and
                // image are refreshed explicitly below.
                ColorHelpers.SrgbToLinear(m_Color, out m_X, out m_Y, out m_Z, out a);

                RefreshName();

                CreateImage();
            }
        }

        #endregion

        #region Constructor

        public ConstantVector3Node()
                : base("Constant Vector 3")
        {
            // Shares defaults with the load path; the component setters run here, so the label and
            // swatch exist before the connector is added.
            Initialize(default(StreamingContext));

            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            this.AddConnector(m_OutputConnector);
        }


        /// <summary>
        /// Runs before members are read on load, because the constructor is skipped then; loaded X,
        /// Y and Z values overwrite these zeros.
        /// </summary>
        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            this.X = this.Y = this.Z = 0.0f;
            this.IsColor = false;
            this.GroupName = "";
        }

        /// <summary>
        /// Restores the same name the constructor passes to the base, since the constructor does
        /// not run on load.
        /// </summary>
        [OnDeserialized]
        private void InitializeSecondStage(StreamingContext context)
        {
            this.OriginalName = "Constant Vector 3";
        }

        #endregion

        #region Implementation

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Drops errors from an earlier build so GetErrors reports only this pass.
            m_Errors.Clear();

            // Fails when the node is a parameter with no name; returning here leaves the
            // connector's Tag as it was.
            if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
            {
                return false;
            }

            // Cleared so a value from the other branch in an earlier build is not kept.
            m_OutputConnector.Tag = null;

            if (this.Parameter)
            {
                ShaderVariable var;
                // The global is named by type prefix, e.g. ParameterName "Tint" gives
                // "Vector3Parameter_Tint". The effect parameter pairs the user-facing name with
                // this generated variable name and the current components.
                shader.AddGlobalVariable(Types.Float3, "Vector3Parameter_" + this.ParameterName, out var);
                MaterialVector3Parameter param = new MaterialVector3Parameter(this.ParameterName, var.VariableName, this.GroupName, this.X, this.Y, this.Z, this.IsColor);
                effect.AddParameter(ref param);

                m_OutputConnector.Tag = var;
            }
            else
            {
                // Not a parameter: the value becomes a float3 constant in the function being
                // built.
                m_OutputConnector.Tag = func.CreateFloat3(this.X, this.Y, this.Z);
            }

            return true;
        }

        /// <summary>
        /// Replaces the swatch with a 16x16 bitmap filled pixel by pixel with m_Color, which takes
        /// 256 SetPixel calls. The previous bitmap is disposed first so its native resources are
        /// released.
        /// </summary>
        private void CreateImage()
        {
            if (this.Image != null)
            {
                this.Image.Dispose();
            }
            this.Image = new Bitmap(16, 16);

            for (int x = 0; x < this.Image.Width; ++x)
            {
                for (int y = 0; y < this.Image.Height; ++y)
                {
                    this.Image.SetPixel(x, y, m_Color);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Same design as the three-component node, except that W doubles as the preview color's alpha
    /// and the color editor exposes alpha.
    /// </summary>
    [DataContract]
    public class ConstantVector4Node : MaterialFragmentParameterNode
    {
        #region Variables

        [DataMember]
        private NodeConnector m_OutputConnector;

        private float m_X;
        private float m_Y;
        private float m_Z;
        private float m_W;

        /// <summary>
        /// Preview color whose alpha is taken from W.
        /// </summary>
        private Color m_Color;

        #endregion

        #region Properties

        /// <summary>
        /// Same label rule as the three-component node, with W appended.
        /// </summary>
        protected override void RefreshName()
        {
            string x;
            if (this.Parameter && !string.IsNullOrEmpty(this.ParameterName))
            {
                x = this.ParameterName + " = ";
            }
            else if (!string.IsNullOrWhiteSpace(this.DisplayName))
            {
                x = this.DisplayName + " = ";
            }
            else
            {
                x = string.Empty;
            }
            this.Name = x + m_X.ToString() + ", " + m_Y.ToString() + ", " + m_Z.ToString() + ", " + m_W.ToString();
        }

        [DataMember]
        public float X
        {
            get { return m_X; }
            set
            {
                m_X = value;
                RefreshName();

                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, m_W);

                CreateImage();
            }
        }

        [DataMember]
        public float Y
        {
            get { return m_Y; }
            set
            {
                m_Y = value;
                RefreshName();

                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, m_W);

                CreateImage();
            }
        }

        [DataMember]
        public float Z
        {
            get { return m_Z; }
            set
            {
                m_Z = value;
                RefreshName();

                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, m_W);

                CreateImage();
            }
        }

        [DataMember]
        public float W
        {
            get { return m_W; }
            set
            {
                m_W = value;
                RefreshName();

                m_Color = ColorHelpers.LinearToSrgb(m_X, m_Y, m_Z, m_W);

                CreateImage();
            }
        }

        [DataMember]
        public bool IsColor { get; set; }

        [Editor(typeof(ColorEditorAlpha), typeof(System.Drawing.Design.UITypeEditor))]
        public Color ColorValue
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                // All four components, alpha included, go straight to the fields, bypassing the
                // setters.
                ColorHelpers.SrgbToLinear(m_Color, out m_X, out m_Y, out m_Z, out m_W);

                RefreshName();

                CreateImage();
            }
        }

        #endregion

        #region Constructor

        public ConstantVector4Node()
                : base("Constant Vector 4")
        {
            Initialize(default(StreamingContext));

            m_OutputConnector = new NodeConnector("", ConnectorType.Output);
            this.AddConnector(m_OutputConnector);
        }


        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            // The chained assignment runs the W, Z, Y and X setters in that order, rebuilding the
            // label and swatch four times.
            this.X = this.Y = this.Z = this.W = 0.0f;
            this.IsColor = false;
            this.GroupName = "";
        }

        [OnDeserialized]
        private void InitializeSecondStage(StreamingContext context)
        {
            this.OriginalName = "Constant Vector 4";
        }

        #endregion

        #region Implementation

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
            {
                return false;
            }

            m_OutputConnector.Tag = null;

            if (this.Parameter)
            {
                ShaderVariable var;
                // The global is a float4 named "Vector4Parameter_" plus the parameter name.
                shader.AddGlobalVariable(Types.Float4, "Vector4Parameter_" + this.ParameterName, out var);
                MaterialVector4Parameter param = new MaterialVector4Parameter(this.ParameterName, var.VariableName, this.GroupName, this.X, this.Y, this.Z, this.W, this.IsColor);
                effect.AddParameter(ref param);

                m_OutputConnector.Tag = var;
            }
            else
            {
                m_OutputConnector.Tag = func.CreateFloat4(this.X, this.Y, this.Z, this.W);
            }

            return true;
        }

        private void CreateImage()
        {
            if (this.Image != null)
            {
                this.Image.Dispose();
            }
            this.Image = new Bitmap(16, 16);

            for (int x = 0; x < this.Image.Width; ++x)
            {
                for (int y = 0; y < this.Image.Height; ++y)
                {
                    this.Image.SetPixel(x, y, m_Color);
                }
            }
        }

        #endregion
    }
}
