/*
 * Abstract base for material graph nodes: each one keeps a list of build errors and implements
 * UpdateMaterialFragmentNode, which returns false when the node cannot contribute to the shader
 * being generated.
 */
using NodeGraph;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContract]
    public abstract class MaterialFragmentNode : Node
    {
        /// <summary>
        /// Created in Initialize rather than inline, because the constructor is skipped when
        /// deserializing.
        /// </summary>
        protected List<MaterialFragmentNodeError> m_Errors;

        #region Constructor

        public MaterialFragmentNode(string name)
            : base(name)
        {
            Initialize(default(StreamingContext));
        }

        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            m_Errors = new List<MaterialFragmentNodeError>();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns the list itself rather than a copy, so it reflects later builds too.
        /// </summary>
        public IEnumerable<MaterialFragmentNodeError> GetErrors()
        {
            return m_Errors;
        }

        public abstract bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func);
        #endregion
    }

    /// <summary>
    /// Pairs a failing node with its message so callers can point back to the node.
    /// </summary>
    public struct MaterialFragmentNodeError
    {
        public MaterialFragmentNode Node;
        public string ErrorMessage;

        public MaterialFragmentNodeError(MaterialFragmentNode node, string errorMessage)
        {
            this.Node = node;
            this.ErrorMessage = errorMessage;
        }
    }
}
