namespace Genome.DataModel.Variables
{
    using System;
    using System.Xml.Linq;

    using Genome.DataModel.Property;

    /// <summary>Boolean variable.</summary>
    public sealed class BooleanVariable : Variable
    {
        #region Public Properties
        /// <summary>The default value.</summary>
        public BooleanProperty DefaultValue { get; }
        #endregion Public Properties

        #region Constructors

        /// <summary>Constructs a new BooleanVariable</summary>
        public BooleanVariable()
        {
            this.DefaultValue = new BooleanProperty(this, "DefaultValue");
        }

        /// <summary> Copy constructor.</summary>
        /// <param name="booleanVariable">The original BooleanVariable to copy.</param>
        public BooleanVariable(BooleanVariable booleanVariable)
            : base(booleanVariable)
        {
            // Copies only the value into a new property owned by this instance, so changes to the
            // copy do not affect the source.
            this.DefaultValue = new BooleanProperty(this, "DefaultValue")
            {
                Value = booleanVariable.DefaultValue.Value
            };
        }

        #endregion Constructors

        #region IVariable

        /// <summary>Clones the boolean variable.</summary>
        /// <returns>A duplicate boolean variable.</returns>
        public override Variable Clone()
        {
            return new BooleanVariable(this);
        }

        /// <summary>Clears this variable of all contents.</summary>
        public override void Clear()
        {
            base.Clear();

            // Clear resets the default to false, the same value a freshly built variable has.
            this.DefaultValue.Value = false;
        }

        /// <summary>Loads a boolean variable from its XElement.</summary>
        /// <param name="item">The XElement to load in from.</param>
        /// <returns>This object.</returns>
        public override Variable Load(XElement item)
        {
            base.Load(item);

            // A missing attribute leaves the current value, false for a new instance. A present
            // attribute that is not "True" or "False" in any letter case makes bool.Parse throw
            // FormatException.
            if (item.Attribute(DefaultValueTag) != null)
            {
                this.DefaultValue.Value = bool.Parse(item.Attribute(DefaultValueTag).Value);
            }

            return this;
        }

        /// <summary>Saves the boolean variable to an XElement.</summary>
        /// <returns>The constructed XElement.</returns>
        public override XElement Save()
        {
            XElement result = base.Save();

            // bool.ToString writes "True" or "False", which bool.Parse in Load reads back.
            result.Add(new XAttribute(DefaultValueTag, this.DefaultValue.Value.ToString()));

            return result;
        }

        #endregion IVariable
        
        #region Nested Classes

        /// <summary>Factory that creates boolean variables.</summary>
        public sealed class Factory : Variables.Variable.Factory
        {
            #region IVariableFactory

            /// <summary>Gets the C# type this factory creates.</summary>
            /// <value>Boolean type.</value>
            public override Type Type
            {
                get
                {
                    // Reports the CLR type bool, which the factory uses to choose this variable
                    // kind.
                    return typeof(bool);
                }
            }

            /// <summary>Creates a new boolean variable.</summary>
            /// <returns>The new boolean variable.</returns>
            public override Variable CreateVariable()
            {
                return new BooleanVariable();
            }

            #endregion IVariableFactory
        }

        #endregion Nested Classes
    }
}
