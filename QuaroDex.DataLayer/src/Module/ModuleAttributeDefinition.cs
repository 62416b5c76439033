using System;
using System.Collections.Generic;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;

namespace QuaroDex.DataLayer.Module
{
    /// <summary>
    /// Describes one module attribute and ties it to a property by PropertyId. It builds
    /// ModuleAttribute instances from a property container.
    /// </summary>
    public class ModuleAttributeDefinition
    {
        /// <summary>
        /// Prázdný konstruktor pro vytvoření definice atributu. Inicializuje data.
        /// </summary>
        public ModuleAttributeDefinition()
        {
            Clear();
        }
        /// <summary>
        /// Metoda pro vytvoření konkrétního atributu podle ID vlastnosti a definice. (Používá se pro vytvoření atributů v modulech)
        /// </summary>
        public ModuleAttribute CreateModuleAttribute(PropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }
            Property.Property property;
            // Throws if the container has no property with this PropertyId.
            if (!propertyContainer.Properties.TryGetValue(PropertyId, out property))
            {
                throw new KeyNotFoundException("PropertyContainter doesn't contain property with id = " + PropertyId.ToString());
            }
            return new ModuleAttribute(Name, property, this);
        }
        private ModuleFactory moduleFactory;
        /// <summary>
        /// Vlastnost definuje v jaké továrně se atribut vytvořil (popř. bude vytvořen)
        /// </summary>
        public ModuleFactory ModuleFactory
        {
            get { return moduleFactory; }
            set
            {
                // Assigning the factory the definition already belongs to does nothing. Otherwise
                // it is removed from the old factory and added to the new one.
                if (!object.ReferenceEquals(value, moduleFactory))
                {
                    if (moduleFactory != null)
                    {
                        // The entry is looked up by the current ComponentName and PropertyId.
                        // These must not change while a factory is assigned, or the old entry
                        // cannot be found here.
                        moduleFactory.ModuleAttributeDefinitions[ComponentName].Remove(PropertyId);
                    }
                    moduleFactory = value;
                    if (value != null)
                    {
                        if (!value.ModuleAttributeDefinitions.ContainsKey(ComponentName))
                        {
                            value.ModuleAttributeDefinitions.Add(ComponentName, new Dictionary<Guid, ModuleAttributeDefinition>());
                        }
                        // Dictionary.Add throws ArgumentException if this factory already holds a
                        // definition with the same PropertyId under the same component.
                        value.ModuleAttributeDefinitions[ComponentName].Add(PropertyId, this);
                    }
                }
            }
        }
        /// <summary>
        /// Jméno atributu
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// ID vlastnosti k atributu
        /// </summary>
        public Guid PropertyId { get; private set; }
        /// <summary>
        /// Jméno definice komponenty (jméno modulu). Používá se pro rozlišení třídy, kam patří.
        /// </summary>
        public string ComponentName { get; set; }
        /// <summary>
        /// Počet parametrů, se kterými operace pracuje.
        /// </summary>
        public int NumberOfParameters { get; private set; }
        /// <summary>
        /// Zda-li je atribut viditelný v modulu.
        /// </summary>
        public bool IsVisible { get; private set; }
        /// <summary>
        /// Typ operace s parametry
        /// </summary>
        public ExposingParametersOperations Operation { get; private set; }
        /// <summary>
        /// Výchozí hodnota atributu.
        /// </summary>
        public string DefaultValue { get; private set; }
        /// <summary>
        /// Metoda pro vyčištění dat do defaultního stavu.
        /// </summary>
        public void Clear()
        {
            Name = string.Empty;
            ComponentName = string.Empty;
            PropertyId = Guid.Empty;
            IsVisible = true;
            DefaultValue = string.Empty;
        }
        /// <summary>
        /// Metoda pro načtení atributu z XML uzlu.
        /// </summary>
        public ModuleAttributeDefinition Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Clearing first makes missing optional attributes fall back to the defaults: visible
            // is true and the value is empty.
            Clear();
            // The name, id and component attributes are required. If one is missing, accessing
            // Value throws. The id must parse as a Guid.
            Name = item.Attribute("name").Value;
            PropertyId = new Guid(item.Attribute("id").Value);
            ComponentName = item.Attribute("component").Value;
            // The operation and number_of_parameters attributes are read as a pair, so
            // number_of_parameters must be present whenever operation is.
            if (item.Attribute("operation") != null)
            {
                Operation = (ExposingParametersOperations)Enum.Parse(typeof(ExposingParametersOperations), item.Attribute("operation").Value);
                NumberOfParameters = int.Parse(item.Attribute("number_of_parameters").Value);
            }
            if (item.Attribute("visible") != null)
            {
                IsVisible = bool.Parse(item.Attribute("visible").Value);
            }
            if (item.Attribute("value") != null)
            { 
                DefaultValue = item.Attribute("value").Value;
            }
            return this;
        }
        /// <summary>
        /// Metoda pro uložení atributu do XML uzlu.
        /// </summary>
        public XElement Save()
        {
            // XElement skips null content, so each conditional attribute is written only when its
            // condition holds. The operation pair is written only when NumberOfParameters is above
            // zero, which matches what Load reads.
            return new XElement("property",
                new XAttribute("name", Name), 
                new XAttribute("id", PropertyId), 
                new XAttribute("component", ComponentName), 
                IsVisible ? null : new XAttribute("visible", IsVisible.ToString()),
                string.IsNullOrEmpty(DefaultValue) ? null : new XAttribute("value", DefaultValue.ToString()),
                NumberOfParameters > 0 ? new XAttribute("operation", Operation.ToString()) : null,
                NumberOfParameters > 0 ? new XAttribute("number_of_parameters", NumberOfParameters.ToString()) : null);
        }
    }
}
