/*
 * Holds the catalogue of module factories and the categories that group them, read from and
 * written to one XML root carrying a version attribute. Load parses modules first and categories
 * second, since each category looks its module ids up among the factories just loaded. The file
 * overload opens the file through BelraLor.IO and hands the document root to the element overload.
 * Lookups find a factory by id or scan every factory's attribute definitions for a property id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelraLor.IO;

using Path = BelraLor.Path;

namespace QuaroDex.DataLayer.Module
{
    /// <summary>
    /// This class describe available component's modules.
    /// </summary>
    public class ModuleDefinition
    {
        readonly Dictionary<Guid, ModuleFactory> modules = new Dictionary<Guid, ModuleFactory>();
        readonly Dictionary<Guid, ModuleCategory> categories = new Dictionary<Guid, ModuleCategory>();

        public ModuleDefinition()
        {
            ModuleVersion = new Version(0, 0);
        }

        public Version ModuleVersion { get; set; }

        public Dictionary<Guid, ModuleFactory> Modules
        {
            get
            {
                return modules;
            }
        }

        public Dictionary<Guid, ModuleCategory> Categories
        {
            get { return categories; }
        }

        /// <summary>
        /// Unlike indexing Modules directly, a missing id throws KeyNotFoundException with the id
        /// in its message.
        /// </summary>
        public ModuleFactory FindModuleFactory(Guid id)
        {
            ModuleFactory moduleFactory;
            if (!Modules.TryGetValue(id, out moduleFactory))
            {
                throw new KeyNotFoundException("Module Definition doesn't contain a module factory with id = " + id);
            }

            return moduleFactory;
        }

        /// <summary>
        /// Walks factories, then their per-component groups, then the definitions in each,
        /// returning the first whose PropertyId matches or null if none does; when several share a
        /// property id, which comes first depends on dictionary order.
        /// </summary>
        public ModuleAttributeDefinition FindModuleAttributeDefinition(Guid propertyId)
        {
            return
                (from module in Modules.Values
                from propertyTypes in module.ModuleAttributeDefinitions.Values
                from moduleAttributeDefinition in propertyTypes.Values
                where moduleAttributeDefinition.PropertyId == propertyId
                select moduleAttributeDefinition).FirstOrDefault();
        }

        public ModuleDefinition Load(XElement item)
        {
           if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Clearing comes before parsing, so a failure partway leaves only what was read until
            // then; a missing version attribute or modules or categories element fails with
            // NullReferenceException.
            Clear();
            ModuleVersion = Version.Parse(item.Attribute("version").Value);

            // Factories are keyed by the same id attribute that ModuleFactory.Load reads into its
            // Id, so key and factory Id agree; a repeated id throws on Add.
            item.Element("modules").Elements("module").ToList().ForEach(
                e => modules.Add(new Guid(e.Attribute("id").Value), new ModuleFactory().Load(e)));

            item.Element("categories").Elements("category").ToList().ForEach(
                c => categories.Add(new Guid(c.Attribute("id").Value), new ModuleCategory(this).Load(c)));

            return this;
        }

        public ModuleDefinition Load(string fileName)
        {
            // An empty name is reported with ArgumentNullException as well.
            if (string.IsNullOrEmpty(fileName))
	        {
                throw new ArgumentNullException("fileName");
	        }        

            if (!BelraLor.IO.File.Exists((Path)fileName))
            {
                throw new FileNotFoundException(fileName);
            }

            // The stream is disposed when loading ends, whether or not it succeeds.
            using (FileStream stream = BelraLor.IO.File.Open((Path)fileName, FileMode.Open, FileAccess.Read))
            {
                var doc = XDocument.Load(stream);
                if (doc == null)
                {
                    throw new NullReferenceException("doc");
                }

                return this.Load(doc.Root);
            }
        }

        /// <summary>
        /// Writes modules before categories, the order Load needs, under an element named root.
        /// </summary>
        public XElement Save()
        {
            var modulesItem = new XElement("modules");
            Modules.Values.ToList().ForEach(m => modulesItem.Add(m.Save()));
            
            var categoriesItem = new XElement("categories");
            Categories.Values.ToList().ForEach(c => categoriesItem.Add(c.Save()));

            return new XElement("root",
                                new XAttribute("version", ModuleVersion.ToString()),
                                modulesItem,
                                categoriesItem);
        }

        public void Clear()
        {
            categories.Clear();
            modules.Clear();
        }
    }
}
