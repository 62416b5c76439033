/*
 * Provides the default compiler for stat objects and a factory that picks a specialised subclass
 * by export type. In its static constructor, the factory scans the executing assembly once for
 * StatObjectCompiler subclasses that carry ExportTypeName. Create then instantiates the subclass
 * registered for the export type of the object's owning definition, or the base class when none
 * matches. The base Compile writes the name first, then a type line, then each compiled
 * non-internal field through the field compiler factory in Index order.
 */
using System;
using System.IO;
using System.Linq;

using Stats.StatsCompiler.Field;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.StatObject
{
    using Stats.StatsCompiler.Attributes;
    using Stats.StatsDataModel.Stats.Object;

    public class StatObjectCompiler
    {
        #region Constants

        /// <summary>
        /// Keyword for the type line. It is protected so that subclasses such as the skill data
        /// compiler write the same tag.
        /// </summary>
        protected static readonly string typeTag = "type";

        protected static readonly string dataTag = "data";

        #endregion

        #region Fields

        /// <summary>
        /// The object being compiled; it is set once in the constructor and is never null.
        /// </summary>
        protected StatObject statObject;

        #endregion

        #region Properties

        /// <summary>
        /// Subclasses may override this; the item-combination compiler returns false for objects
        /// that have a base class.
        /// </summary>
        public virtual bool CanCompile { get { return true; } }

        #endregion

        #region Constructors and Destructors

        public StatObjectCompiler(StatObject statObject)
        {
            if (statObject == null)
            {
                // A null statObject is rejected here, so Compile in every subclass can use the
                // field directly.
                throw new NullReferenceException("statObject");
            }

            this.statObject = statObject;
        }

        #endregion

        #region Public Methods and Operators

        public virtual void Compile(StreamWriter streamWriter)
        {
            // do this first, to set baseclass ValueAsString
            var nameItem = statObject.Container.Items["Name"];
            new NameStatObjectFieldCompiler(nameItem).Compile(streamWriter);

            // The type is the ExportType of the owner's owner definition, the same key the factory
            // uses to choose a compiler.
            streamWriter.WriteLine(string.Format("{0} \"{1}\"", typeTag, statObject.Owner.Owner.StatObjectDefinition.ExportType));

            statObject.Container.NonInternalItems
                .Where(item => item.StatObjectFieldDefinition.IsCompiled && item != nameItem)
                .OrderBy(item => item.Index)
                .ToList()
                .ForEach(delegate(StatObjectField e)
                    {
                        StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(e).Compile(streamWriter);
                    }
                );
        }

        #endregion
    }

    public sealed class StatObjectCompilerFactory
    {
        #region Static Fields

        /// <summary>
        /// Maps export type names to compiler types. It is filled once in the static constructor
        /// and only read afterwards.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, Type> statObjectCompilerTypes;

        #endregion

        #region Constructors and Destructors

        static StatObjectCompilerFactory()
        {
            statObjectCompilerTypes = new System.Collections.Generic.Dictionary<string, Type>();
            // IsSubclassOf leaves out StatObjectCompiler itself, which serves as the fallback in
            // Create.
            var statObjectCompilers = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsSubclassOf(typeof(StatObjectCompiler)));

            foreach (var statObjectCompilerType in statObjectCompilers)
            {
                // Inherit is false, so a subclass of a registered compiler is registered only if
                // it carries its own attribute.
                object[] attr = statObjectCompilerType.GetCustomAttributes(typeof(ExportTypeNameAttribute), false);
                if (attr.Any())
                {
                    string exportType = (attr.First() as ExportTypeNameAttribute).ExportTypeName;
                    // Add throws on a duplicate export type name, and an exception thrown in a
                    // static constructor leaves the factory type unusable.
                    statObjectCompilerTypes.Add(exportType, statObjectCompilerType);
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        public static StatObjectCompiler Create(StatObject statObject)
        {
            Type statObjectCompilerType = null;
            if (statObjectCompilerTypes.TryGetValue(statObject.Owner.Owner.StatObjectDefinition.ExportType, out statObjectCompilerType))
            {
                // Activator needs a public constructor that takes a single StatObject, and each
                // shown subclass provides one.
                return Activator.CreateInstance(statObjectCompilerType, new object[] { statObject }) as StatObjectCompiler;
            }

            return new StatObjectCompiler(statObject);
        }

        #endregion
    }
}
