/*
 * Turns stat object field definitions into lines of text written to a StreamWriter. Each concrete
 * compiler subclass is tied to one field definition model type through a ModelType attribute. The
 * factory's static constructor scans the executing assembly for these subclasses and maps each
 * model type to its compiler type. Create looks up the runtime type of a definition and constructs
 * the matching compiler, passing it the definition. Most compilers write one line of the form
 * modifier "ExportName","Type", where Type is the definition's CompilationType when it is not
 * blank and otherwise a per-class default; three compilers write nothing and the translated string
 * compiler writes two lines.
 */
#region References

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Definitions.Fields;

#endregion

namespace Stats.StatsCompiler.Definition.Field
{
    #region Classes

    /// <summary>
    /// Compile is empty, so base class fields produce no output line, although the factory still
    /// builds a compiler for them.
    /// </summary>
    [ModelType(typeof(BaseClassStatObjectFieldDefinition))]
    public sealed class BaseClassStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Constructors and Destructors

        public BaseClassStatObjectFieldDefinitionCompiler(BaseClassStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
        }

        #endregion
    }

    [ModelType(typeof(ColorStatObjectFieldDefinition))]
    public sealed class ColorStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value, used when CompilationType is null, empty or whitespace.
        /// </summary>
        private const string TypeTag = "FixedString";

        #endregion

        #region Constructors and Destructors

        public ColorStatObjectFieldDefinitionCompiler(ColorStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // A blank CompilationType gives, for example with ExportName Tint, the line modifier
            // "Tint","FixedString"; a non-blank CompilationType is written in place of the default
            // exactly as given.
            streamWriter.WriteLine(
                !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                    ? string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, FieldDefinition.CompilationType)
                    : string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, TypeTag));
        }

        #endregion
    }

    /// <summary>
    /// Compile is empty, so comment fields produce no output line.
    /// </summary>
    [ModelType(typeof(CommentStatObjectFieldDefinition))]
    public sealed class CommentStatObjectFieldDefintitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Constructors and Destructors

        public CommentStatObjectFieldDefintitionCompiler(CommentStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
        }

        #endregion
    }

    /// <summary>
    /// Uses the referenced enumeration's name as the type and ignores CompilationType.
    /// </summary>
    [ModelType(typeof(EnumerationListStatObjectFieldDefinition))]
    public sealed class EnumerationListStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Constructors and Destructors

        public EnumerationListStatObjectFieldDefinitionCompiler(
            EnumerationListStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // The cast holds because the factory picks this compiler by the definition's exact
            // runtime type; a null Enumeration makes this line throw NullReferenceException.
            streamWriter.WriteLine(string.Format("{0} \"{1}\",\"{2}\"",
                                                 Tag,
                                                 FieldDefinition.ExportName,
                                                 ((EnumerationListStatObjectFieldDefinition) FieldDefinition).Enumeration.Name));
        }

        #endregion
    }

    /// <summary>
    /// Like the list variant, this writes the enumeration's name as the type, and CompilationType
    /// has no effect.
    /// </summary>
    [ModelType(typeof(EnumerationStatObjectFieldDefinition))]
    public sealed class EnumerationStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Constructors and Destructors

        public EnumerationStatObjectFieldDefinitionCompiler(EnumerationStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // The cast relies on the factory's exact type match; with Enumeration named Rarity and
            // ExportName Level, this writes modifier "Level","Rarity".
            streamWriter.WriteLine(string.Format("{0} \"{1}\",\"{2}\"",
                                                 Tag,
                                                 FieldDefinition.ExportName,
                                                 ((EnumerationStatObjectFieldDefinition) FieldDefinition).Enumeration.Name));
        }

        #endregion
    }

    /// <summary>
    /// Builds the compiler that matches a field definition's concrete type, using a type map that
    /// all instances share.
    /// </summary>
    public sealed class FieldDefinitionCompilerFactory
    {
        #region Static Fields

        /// <summary>
        /// Keyed by field definition model type, valued by compiler type; filled once in the static
        /// constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<Type, Type> m_FieldDefinitionCompilerTypes;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Runs once, before the first use of the factory; every Create call depends on the map it
        /// fills.
        /// </summary>
        static FieldDefinitionCompilerFactory()
        {
            m_FieldDefinitionCompilerTypes = new Dictionary<Type, Type>();

            // IsSubclassOf excludes the abstract base itself, and only types in the executing
            // assembly are examined, so compilers defined in other assemblies are not registered.
            Assembly.GetExecutingAssembly()
                    .GetTypes()
                    .Where(type => type.IsSubclassOf(typeof(StatObjectFieldDefinitionCompiler)))
                    .ToList()
                    .ForEach(
                        fieldCompilerType =>
                            {
                                // With inherit set to false, only attributes declared directly on
                                // the compiler class count.
                                object[] attributes = fieldCompilerType.GetCustomAttributes(typeof(ModelTypeAttribute), false);

                                // Subclasses without the attribute are skipped, so Create can
                                // never build them.
                                if (attributes.Any())
                                {
                                    // Only the first attribute is read. Dictionary.Add throws if
                                    // two compilers name the same model type, and an exception
                                    // here surfaces as TypeInitializationException on every later
                                    // use of the factory.
                                    Type modelType = ((ModelTypeAttribute) attributes.First()).ModelType;
                                    m_FieldDefinitionCompilerTypes.Add(modelType, fieldCompilerType);
                                }
                            });
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns a new compiler for each call; the compiler keeps a reference to the given
        /// definition.
        /// </summary>
        public StatObjectFieldDefinitionCompiler Create(StatObjectFieldDefinition fieldDefinition)
        {
            if (fieldDefinition == null)
            {
                throw new ArgumentNullException("fieldDefinition");
            }

            // The lookup uses the exact runtime type, so a subclass of a registered definition
            // type is not matched and the indexer throws KeyNotFoundException. Activator picks the
            // public constructor that takes the definition; each concrete compiler here has
            // exactly one.
            return
                (StatObjectFieldDefinitionCompiler)
                Activator.CreateInstance(m_FieldDefinitionCompilerTypes[fieldDefinition.GetType()], fieldDefinition);
        }

        #endregion
    }

    [ModelType(typeof(FloatStatObjectFieldDefinition))]
    public sealed class FloatStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value for float fields when CompilationType is blank.
        /// </summary>
        private const string TypeTag = "ConstantFloat";

        #endregion

        #region Constructors and Destructors

        public FloatStatObjectFieldDefinitionCompiler(FloatStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(
                !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                    ? string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, FieldDefinition.CompilationType)
                    : string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, TypeTag));
        }

        #endregion
    }

    /// <summary>
    /// The class name is spelled Integet; the factory finds it by reflection, so the spelling does
    /// not affect lookup.
    /// </summary>
    [ModelType(typeof(IntegerStatObjectFieldDefinition))]
    public sealed class IntegetStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value for integer fields when CompilationType is blank.
        /// </summary>
        private const string TypeTag = "ConstantInt";

        #endregion

        #region Constructors and Destructors

        public IntegetStatObjectFieldDefinitionCompiler(IntegerStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // For ExportName Level with a blank CompilationType, this writes modifier
            // "Level","ConstantInt".
            streamWriter.WriteLine(
                !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                    ? string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, FieldDefinition.CompilationType)
                    : string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, TypeTag));
        }

        #endregion
    }

    /// <summary>
    /// Compile is empty, so name fields produce no output line.
    /// </summary>
    [ModelType(typeof(NameStatObjectFieldDefinition))]
    public sealed class NameStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Constructors and Destructors

        public NameStatObjectFieldDefinitionCompiler(NameStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
        }

        #endregion
    }

    [ModelType(typeof(RootTemplateStatObjectFieldDefinition))]
    public sealed class RootTemplateStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value for root template fields when CompilationType is blank.
        /// </summary>
        private const string TypeTag = "FixedString";

        #endregion

        #region Constructors and Destructors

        public RootTemplateStatObjectFieldDefinitionCompiler(
            RootTemplateStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(
                                   !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                                       ? string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, FieldDefinition.CompilationType)
                                       : string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, TypeTag));
        }

        #endregion
    }

    /// <summary>
    /// Base for all per-type field compilers; the factory discovers subclasses by reflection, so a
    /// new subclass needs a ModelType attribute and a public constructor taking its definition.
    /// </summary>
    public abstract class StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// First token of every line a field compiler writes.
        /// </summary>
        protected const string Tag = "modifier";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Rejecting null here means Compile implementations can dereference FieldDefinition
        /// without checking it.
        /// </summary>
        protected StatObjectFieldDefinitionCompiler(StatObjectFieldDefinition fieldDefinition)
        {
            if (fieldDefinition == null)
            {
                throw new ArgumentNullException("fieldDefinition");
            }

            FieldDefinition = fieldDefinition;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed as the base definition; subclasses that need type-specific members, such as
        /// Enumeration, cast it.
        /// </summary>
        protected StatObjectFieldDefinition FieldDefinition { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Writes zero or more complete lines for this field to the writer the caller shares across
        /// the whole output block.
        /// </summary>
        public abstract void Compile(StreamWriter streamWriter);

        #endregion
    }

    [ModelType(typeof(StatReferenceStatObjectFieldDefinition))]
    public sealed class StatReferenceStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value for stat reference fields when CompilationType is blank.
        /// </summary>
        private const string TypeTag = "FixedString";

        #endregion

        #region Constructors and Destructors

        public StatReferenceStatObjectFieldDefinitionCompiler(
            StatReferenceStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(
                !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                    ? string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, FieldDefinition.CompilationType)
                    : string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, TypeTag));
        }

        #endregion
    }

    [ModelType(typeof(StringStatObjectFieldDefinition))]
    public sealed class StringStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value for string fields when CompilationType is blank.
        /// </summary>
        private const string TypeTag = "FixedString";

        #endregion

        #region Constructors and Destructors

        public StringStatObjectFieldDefinitionCompiler(StringStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(
                !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                    ? string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, FieldDefinition.CompilationType)
                    : string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, TypeTag));
        }

        #endregion
    }

    [ModelType(typeof(TranslatedStringStatObjectFieldDefinition))]
    public sealed class TranslatedStringStatObjectFieldDefinitionCompiler : StatObjectFieldDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Default third value for translated string fields when CompilationType is blank; both
        /// emitted lines use the resolved type.
        /// </summary>
        private const string TypeTag = "FixedString";

        #endregion

        #region Constructors and Destructors

        public TranslatedStringStatObjectFieldDefinitionCompiler(
            TranslatedStringStatObjectFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // The type is resolved once, so both lines always carry the same third value.
            string exportTypeName = !string.IsNullOrWhiteSpace(FieldDefinition.CompilationType)
                                        ? FieldDefinition.CompilationType
                                        : TypeTag;

            streamWriter.WriteLine(string.Format("{0} \"{1}\",\"{2}\"", Tag, FieldDefinition.ExportName, exportTypeName));

            // Adds a second field whose name is the export name with Ref appended; with ExportName
            // Description and a blank CompilationType, the two lines are modifier
            // "Description","FixedString" and modifier "DescriptionRef","FixedString".
            streamWriter.WriteLine(string.Format("{0} \"{1}Ref\",\"{2}\"", Tag, FieldDefinition.ExportName, exportTypeName));
        }

        #endregion
    }

    #endregion
}
