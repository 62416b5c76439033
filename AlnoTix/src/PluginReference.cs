namespace AlnoTix
{
    /// <summary>
    /// Class encapsulating the plugin reference.
    /// </summary>
    public class PluginReference : IReference
    {
        /// <summary>
        /// Construct this reference to point to given <paramref name="plugin"/>.
        /// </summary>
        /// <param name="plugin">The plugin to which this reference will be pointing.</param>
        public PluginReference(IPlugin plugin)
        {
            m_Plugin = plugin;
        }
        #region IReference members
        /// <summary>
        /// The <see cref="AlnoTix.EReferenceType">type</see> of this reference, which is <see cref="AlnoTix.EReferenceType.EReferenceType_Plugin"/>.
        /// </summary>
        public virtual EReferenceType ReferenceType { get { return EReferenceType.EReferenceType_Plugin; } }

        /// <summary>
        /// The plugin object of this reference.
        /// </summary>
        public virtual object ReferenceObject { get { return m_Plugin; } }

        /// <summary>
        /// The plugin of this reference.
        /// </summary>
        public IPlugin ReferencePlugin { get { return m_Plugin; } }

        /// <summary>
        /// Checks if two references are equal.
        /// </summary>
        /// <param name="other">The reference to check for equality.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public virtual bool Equals(IReference other)
        {
            if (other.ReferenceType == ReferenceType)
            {
                PluginReference pluginReference = other as PluginReference;
                // Plugins are compared by object identity, not by any name or id.
                return pluginReference.m_Plugin == m_Plugin;
            }

            return false;
        }

        /// <summary>
        /// Gets information about this reference
        /// </summary>
        /// <param name="dependant">The object, towards which this reference was created.</param>
        /// <returns>Information text.</returns>
        public virtual string ToString(EditableObject dependant)
        {
            // The plugin is described by its own ToString, so the text depends on what the plugin
            // type prints.
            string message = string.Format("The {0} {1} is referenced in the {2} plugin",
                                           dependant.TypeId.ToString(),
                                           dependant.Name,
                                           ReferenceObject.ToString());

            return message;
        }
        #endregion

        #region Members
        private IPlugin m_Plugin;
        #endregion
    }
}
