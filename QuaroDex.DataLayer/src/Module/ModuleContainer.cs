/*
 * Holds the modules instantiated for one component, built from the shared module definition's
 * factories and stored as id–module pairs in insertion order. Create makes a module for every
 * factory enabled for the component's name that permits creation, and CreateDefault does the same
 * for required factories only. Load starts from those defaults and appends each optional module
 * listed in the XML, loading its saved state. Save writes the modules in list order, and two index
 * helpers read the modules' Index values to find the next free slot or the highest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Module
{
    /// <summary>
    /// ModuleContainer contain all of a component's modules.
    /// </summary>
    public class ModuleContainer
    {
        readonly ModuleDefinition moduleDefinition;
        readonly ComponentBase component;

        public ComponentBase Component
        {
            get { return component; }
        }

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from it does not change the
        /// container; edit ModulesWithId instead.
        /// </summary>
        public List<Module> Modules
        {
            get
            {
                return ModulesWithId.Select(keyValePair => keyValePair.Value).ToList();
            }
        }

        /// <summary>
        /// A list rather than a dictionary, so one id can appear more than once; Load guards
        /// against this only for required factories.
        /// </summary>
        public readonly List<KeyValuePair<Guid, Module>>
            ModulesWithId = new List<KeyValuePair<Guid, Module>>();

        public ModuleContainer(ComponentBase component, ModuleDefinition moduleDefinition)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            if (moduleDefinition == null)
            {
                throw new ArgumentNullException("moduleDefinition");
            }

            this.component = component;
            this.moduleDefinition = moduleDefinition;
        }

        /// <summary>
        /// Returns the first gap above the lowest used index, or one past the highest when the
        /// indices run without a gap. Indices 3, 1, 4 sort to 1, 3, 4 and give 2; indices 1, 2 give
        /// 3; duplicates 1, 1 also break the run and give 2. A gap below the lowest index is not
        /// found, and an empty container makes Last throw InvalidOperationException.
        /// </summary>
        public int FirstAvailableIndex
        {
            get
            {
                List<int> indices = Modules.Select(pair => pair.Index).ToList();
                indices.Sort();
                for (int i = 1; i < indices.Count; i++)
                    if (indices[i] != (indices[i - 1] + 1))
                        return indices[i - 1] + 1;
                return indices.Last() + 1;
            }
        }

        /// <summary>
        /// Returns 0 for an empty container, so that case looks the same as one whose highest index
        /// is 0.
        /// </summary>
        public int LastIndex
        {
            get
            {
                List<int> indices = Modules.Select(pair => pair.Index).ToList();
                if (indices.Count > 0)
                    return indices.Max();
                return 0;
            }
        }

        public void Clear()
        {
            this.ModulesWithId.Clear();
        }

        /// <summary>
        /// Replaces all contents; each module is passed through InitializeAttributes before being
        /// stored under its factory id, in the definition's dictionary order.
        /// </summary>
        public ModuleContainer Create()
        {
            this.Clear();
            this.ModulesWithId.AddRange(
                moduleDefinition.Modules.Where(
                    pair => pair.Value.IsEnabledForComponent(Component.Name) && pair.Value.CanCreateModule(Component))
                                .Select(
                                    pair =>
                                    new KeyValuePair<Guid, Module>(
                                        pair.Value.Id, pair.Value.CreateModule(this.Component).InitializeAttributes())));

            return this;
        }

        /// <summary>
        /// Same as Create but limited to factories marked Required; Load relies on it to seed every
        /// required module before adding optional ones.
        /// </summary>
        public ModuleContainer CreateDefault()
        {
            this.Clear();
            this.ModulesWithId.AddRange(
                moduleDefinition.Modules.Where(
                    pair =>
                    pair.Value.IsEnabledForComponent(Component.Name) && pair.Value.Required &&
                    pair.Value.CanCreateModule(Component) &&
                    ModulesWithId.All(existing => existing.Key != pair.Value.Id)).Select(
                        pair =>
                        new KeyValuePair<Guid, Module>(
                            pair.Value.Id, pair.Value.CreateModule(this.Component).InitializeAttributes())));

            return this;
        }

        /// <summary>
        /// Each optional module is created, loaded from its element and then initialized, in that
        /// order, without the enabled and CanCreateModule checks that Create applies.
        /// </summary>
        public ModuleContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            this.CreateDefault();

            item.Elements("module").ToList().ForEach(m =>
                                                         {
                                                             var id = new Guid(m.Attribute("id").Value);
                                                             // Required modules come only from CreateDefault, so
                                                             // a required module listed in the XML is skipped and
                                                             // its saved state is not read. An id unknown to the
                                                             // definition throws KeyNotFoundException, leaving
                                                             // the defaults and earlier optional modules in
                                                             // place.
                                                             if (!moduleDefinition.FindModuleFactory(id).Required)
                                                             {
                                                                 this.ModulesWithId.Add(new KeyValuePair<Guid, Module>(id,
                                                                                                                       moduleDefinition
                                                                                                                           .
                                                                                                                           FindModuleFactory
                                                                                                                           (id)
                                                                                                                           .
                                                                                                                           CreateModule(
                                                                                                                                this.
                                                                                                                                    Component)
                                                                                                                           .
                                                                                                                           Load(
                                                                                                                                m)
                                                                                                                           .
                                                                                                                           InitializeAttributes
                                                                                                                           ()));
                                                             }
                                                         });
            return this;
        }

        /// <summary>
        /// The "modules" element has no attributes of its own; each child comes from the module's
        /// Save, and Load reads its id attribute back.
        /// </summary>
        public XElement Save()
        {
            var modulesElement = new XElement("modules");

            Modules.ForEach(m => modulesElement.Add(m.Save()));

            return modulesElement;
        }
    }
}
