namespace AlreRio
{
    using System.Collections.Generic;

    /// <summary>
    /// Generic interface for dialog node construction info instances that provide information about a certain node
    /// type that can be created from script. Also serves to create instances of dialog
    /// nodes.
    /// </summary>
    public abstract class IDialogNodeConstructionInfo
    {
        /// <summary>
        /// Returns the node construction name
        /// </summary>
        public abstract string GetName();

        /// <summary>
        /// Node wants to know if it can receive inputs from other nodes
        /// </summary>
        public abstract bool HasInputs();

        /// <summary>
        /// Node wants to know if it can send outputs to other nodes
        /// </summary>
        public abstract bool HasOutputs();

        /// <summary>
        /// Create an instance of a node based on the construction info at hand
        /// </summary>
        public abstract MDialogNode CreateInstance(IDialog parentDialog, bool loadedFromSerializedState);

        /// <summary>
        /// Destroys an instance (in case the destr. logic is tied to the construction logic)
        /// </summary>
        public abstract void DestroyInstance(MDialogNode node);

        /// <summary>
        /// Display node construction name
        /// </summary>
        public override string ToString()
        {
            return GetName();
        }
    }

    /// <summary>
    /// Factory class that registers IDialogNodeConstructionInfo instances for easy
    /// loading of node types from external sources. 
    /// </summary>
    public class MDialogNodeFactory
    {
        /// <summary>
        /// Created lazily on first use; nothing here locks, so the first call must come from a
        /// single thread.
        /// </summary>
        private static MDialogNodeFactory s_Instance = null;
        private List<IDialogNodeConstructionInfo> m_RegisteredDialogInfos;

        /// <summary>
        /// Provide singleton
        /// </summary>
        public static MDialogNodeFactory GetInstance()
        {
            // Every caller shares one registry, so node types registered anywhere can be seen by
            // every dialog.
            if (s_Instance == null)
            {
                s_Instance = new MDialogNodeFactory();
            }

            return s_Instance;
        }

        /// <summary>
        /// Construction info for a specific node type
        /// </summary>
        public IDialogNodeConstructionInfo GetRegisteredNodeInfo( string constructor )
        {
            // A linear search with case-sensitive name comparison; with duplicate names, the first
            // one registered wins.
            foreach (IDialogNodeConstructionInfo info in m_RegisteredDialogInfos)
            {
                if (info.GetName() == constructor)
                {
                    return info;
                }
            }

            // Callers must handle null for a name that was never registered.
            return null;
        }

        /// <summary>
        /// Returns the full construction info list
        /// </summary>
        public List<IDialogNodeConstructionInfo> GetRegisteredNodeInfos()
        {
            // This returns the live list, so any change a caller makes to it changes the registry
            // itself.
            return m_RegisteredDialogInfos;
        }

        /// <summary>
        /// Register a dialog construction info instance
        /// </summary>
        public void RegisterDialogNodeConstructionInfo( IDialogNodeConstructionInfo info )
        {
            // Duplicates are not rejected; a second info with the same name can never be found by
            // lookup.
            m_RegisteredDialogInfos.Add(info);
        }

        /// <summary>
        /// Private initialization of singleton
        /// </summary>
        private MDialogNodeFactory()
        { 
            m_RegisteredDialogInfos = new List<IDialogNodeConstructionInfo>();
        }
    }
}
