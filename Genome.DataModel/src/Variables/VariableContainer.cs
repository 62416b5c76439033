/*
 * Holds a blueprint's list of variables and converts it to and from a "variables" XML element.
 * Load picks each variable's factory from its stored type name. When a variable is marked external
 * and the global variables manager is loaded, Load adds the matching instance from the global list
 * instead of building a new one. The container also generates "NewVar_" names, creates fresh
 * variables with new Ids and checks names for uniqueness.
 */
namespace Genome.DataModel.Variables
{
    using BelraLor.Helpers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public class VariableContainer
    {
        private static readonly string newNamePrefix = "NewVar_";
        public static readonly string Tag = "variables";

        /// <summary>
        /// Type.GetType matches names without regard to case and throws when nothing matches. A
        /// name without an assembly qualifier is found only in the calling assembly or the core
        /// library.
        /// </summary>
        private static Variable.Factory FindFactory(string variableTypeName)
        {
            if (string.IsNullOrEmpty(variableTypeName))
            {
                throw new ArgumentNullException("variableTypeName");
            }
            return FindFactory(Type.GetType(variableTypeName, true, true));
        }

        public static Variable.Factory FindFactory(Type type)
        {
            // Instantiates every class that derives directly from Variable.Factory to compare its
            // Type with the requested one, then creates a fresh instance of the match. First
            // throws InvalidOperationException when no factory handles the type.
            Type factoryType = (from t in AppDomain.CurrentDomain.GetAssemblies().SelectMany<Assembly, Type>(BelraLor.AssemblyExtension.GetLoadableTypes) where t.BaseType == typeof(Variable.Factory) select t).First<Type>(t => (((Variable.Factory) t.Assembly.CreateInstance(t.FullName)).Type == type));
            return (factoryType.Assembly.CreateInstance(factoryType.FullName) as Variable.Factory);
        }

        public VariableContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load an animation blueprint because item is invalid");
            }
            // Existing variables are dropped first, so the result reflects only this element.
            this.Variables.Clear();
            item.Elements(Variable.Tag).ToList<XElement>().ForEach(delegate (XElement e) {
                // Prefers the assembly-qualified full_type attribute and falls back to type.
                // Elements with neither attribute are skipped without error.
                XAttribute typeNameAttribute = (e.Attribute(Variable.Factory.FullTag) != null) ? e.Attribute(Variable.Factory.FullTag) : ((e.Attribute(Variable.Factory.Tag) != null) ? e.Attribute(Variable.Factory.Tag) : null);
                if (typeNameAttribute != null)
                {
                    // If the manager is not loaded, an external variable is built from its own
                    // element like a local one.
                    if ((e.Attribute(Variable.IsExternalTag) != null) && (bool.Parse(e.Attribute(Variable.IsExternalTag).Value) && GlobalVariablesManager.Instance.IsLoaded))
                    {
                        // The global instance itself is added rather than a copy, so changes to it
                        // appear in every container that holds it.
                        Variable variableExternal = GlobalVariablesManager.Instance.Variables.Variables.Find(var => var.Id == Guid.Parse(e.Attribute(Variable.IdTag).Value));
                        if (variableExternal == null)
                        {
                            throw new InvalidDataException("Cannot load an animation blueprint: blueprint contains unknown external variable");
                        }
                        this.Variables.Add(variableExternal);
                    }
                    else
                    {
                        this.Variables.Add(FindFactory(typeNameAttribute.Value.ToString()).CreateVariable().Load(e));
                    }
                }
            });
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, from v in this.Variables select v.Save());
        }

        /// <summary>
        /// Counts only names that contain the prefix anywhere, plus any excluded names, and leaves
        /// the choice of the next name to NextNameGeneratorHelper.
        /// </summary>
        public string GetUniqueVariableName(IEnumerable<string> excludedNames = null)
        {
            List<string> names = (from variable in this.Variables
                where variable.Name.Contains(newNamePrefix)
                select variable.Name).ToList<string>();
            if (excludedNames != null)
            {
                names.AddRange(excludedNames);
            }
            return NextNameGeneratorHelper.CreateNextName(names, newNamePrefix);
        }

        /// <summary>
        /// The new variable is not added to Variables; the caller must add it.
        /// </summary>
        public Variable CreateNewVariable(Type variableType)
        {
            Variable result = FindFactory(variableType).CreateVariable();
            result.Name = this.GetUniqueVariableName(null);
            result.Id = Guid.NewGuid();
            return result;
        }

        /// <summary>
        /// Keeping the current name is valid even if it is blank. Any other name must be non-blank
        /// and differ, case-sensitively, from every variable's name, external ones included.
        /// </summary>
        public bool IsNameValid(Variable variable, string newName)
        {
            if (variable.Name == newName)
            {
                return true;
            }
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }
            if (this.Variables.Any<Variable>(var => (var.Name == newName)))
            {
                return false;
            }
            return true;
        }

        public List<Variable> Variables { get; } = new List<Variable>();

        /// <summary>
        /// Each access builds a new list, so adding to it does not change Variables; the same holds
        /// for GlobalVariables.
        /// </summary>
        public List<Variable> LocalVariables =>
            (from @var in this.Variables
                where !@var.IsExternal
                select var).ToList<Variable>();

        public List<Variable> GlobalVariables =>
            (from @var in this.Variables
                where @var.IsExternal
                select var).ToList<Variable>();

        public bool IsCollapsed { get; set; }
    }
}
