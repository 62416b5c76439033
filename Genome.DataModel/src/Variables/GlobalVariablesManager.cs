/*
 * Keeps one shared manager, created lazily on first access to Instance, whose variable container
 * is filled from an XML element and flagged as loaded afterwards.
 */
using System.Xml.Linq;

namespace Genome.DataModel.Variables
{
    public class GlobalVariablesManager
    {
        public bool IsLoaded { get; private set; }

        private static GlobalVariablesManager instance;

        /// <summary>
        /// Объект класса GlobalVariablesManager (одиночка)
        /// </summary>
        public static GlobalVariablesManager Instance
        {
            get
            {
                // The first read creates the instance, and every later read returns that same
                // object.
                if (instance == null)
                    instance = new GlobalVariablesManager();
                return instance;
            }
        }

        /// <summary>
        /// Переменные
        /// </summary>
        public VariableContainer Variables { get; } = new VariableContainer();

        public void Load(XElement item)
        {
            // Clearing the flag first means that if Variables.Load throws, IsLoaded stays false
            // rather than keeping an earlier true.
            IsLoaded = false;
            Variables.Load(item);
            IsLoaded = true;
        }
    }
}
