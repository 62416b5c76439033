/*
 * Groups module factories of one module definition under a named, id-tagged category stored as a
 * "category" XML element. Load resolves each listed module id against the owning definition's
 * Modules, so the definition's modules must be loaded before its categories. Save writes back only
 * the ids, not the factories themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Module
{
    /// <summary>
    /// This class can be used for support hierarchical structure in properties list
    /// </summary>
    public class ModuleCategory
    {
        /// <summary>
        /// Name in list
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id in xml
        /// </summary>
        public Guid Id { get; set; }

        public ModuleDefinition ModuleDefinition { get { return this.moduleDefinition; } }

        /// <summary>
        /// Module factories, hosted in category
        /// </summary>
        public Dictionary<Guid, ModuleFactory> ModuleFactories { get { return this.moduleFactories; } }
        readonly Dictionary<Guid, ModuleFactory> moduleFactories = new Dictionary<Guid, ModuleFactory>();

        readonly ModuleDefinition moduleDefinition;

        public ModuleCategory(ModuleDefinition moduleDefinition)
        {
            if (moduleDefinition == null)
            {
                throw new ArgumentNullException("moduleDefinition");
            }

            this.moduleDefinition = moduleDefinition;
        }

        /// <summary>
        /// Resets the category to empty values but keeps the owning definition, which is fixed at
        /// construction.
        /// </summary>
        public void Clear()
        {
            this.Name = string.Empty;
            this.Id = Guid.Empty;
            this.ModuleFactories.Clear();
        }

        /// <summary>
        /// Load does not clear first, so loading twice into one instance adds factories again and a
        /// repeated id throws on Dictionary.Add. A missing name or id attribute fails with
        /// NullReferenceException when Value is read.
        /// </summary>
        public ModuleCategory Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            this.Name = item.Attribute("name").Value;
            this.Id = new Guid(item.Attribute("id").Value);

            item.Elements("module").ToList().ForEach(e =>
            {
                var id = new Guid(e.Attribute("id").Value);

                // An id with no factory aborts the whole load with ApplicationException; factories
                // added before it stay in the dictionary.
                if (!ModuleDefinition.Modules.ContainsKey(id))
                {
                    throw new ApplicationException("Category " + Name + " refers to the missing module " + id);
                }

                ModuleFactories.Add(id, ModuleDefinition.Modules[id]);
            });

            return this;
        }

        /// <summary>
        /// Each module element holds only the factory id, in the dictionary's enumeration order.
        /// </summary>
        public XElement Save()
        {
            var moduleElements = new List<XElement>();

            ModuleFactories.Values.ToList().ForEach(
                m => moduleElements.Add(new XElement("module", new XAttribute("id", m.Id.ToString()))));

            var item = new XElement("category",
                                    new XAttribute("name", Name),
                                    new XAttribute("id", Id.ToString()),
                                    moduleElements.ToArray());
            return item;
        }
    }
}
