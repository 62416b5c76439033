/*
 * Base for nodes that can be exposed as named material parameters. Changing Parameter or
 * ParameterName calls the virtual RefreshName, so the derived node's label follows. The base build
 * step rejects a parameter node that has no name by recording an error and returning false.
 * Derived overrides call this check before emitting anything.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContract]
    public abstract class MaterialFragmentParameterNode : MaterialFragmentNode
    {
        #region Properties

        private bool m_Parameter;

        [Description("Mark as Parameter")]
        [DataMember]
        public bool Parameter
        {
            get { return m_Parameter; }
            set
            {
                m_Parameter = value;
                RefreshName();
            }
        }

        private string m_ParameterName;

        [Description("Set parameter name")]
        [DataMember]
        [TypeConverter(typeof(ParameterNameTypeConverter))]
        public string ParameterName
        {
            get { return m_ParameterName; }
            set
            {
                m_ParameterName = value;
                RefreshName();
            }
        }

        [Description("Set parameter group name")]
        [DataMember]
        public string GroupName { get; set; }

        #endregion

        #region Constructor

        public MaterialFragmentParameterNode(string name)
            : base(name)
        {
            Initialize(default(StreamingContext));
        }


        /// <summary>
        /// The defaults go through the setters, so the derived RefreshName override runs here,
        /// before the derived constructor body has run.
        /// </summary>
        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            this.Parameter = false;
            this.ParameterName = "";
        }

        #endregion

        #region Implementation

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            if (this.Parameter)
            {
                // Only null or empty names are rejected; a name made only of spaces passes this
                // check.
                if (this.ParameterName == null || this.ParameterName == string.Empty)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "ParameterName not set."));
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
