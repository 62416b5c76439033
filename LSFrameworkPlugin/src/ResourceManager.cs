/*
 * Exposes the resource bank through one shared instance. Look-ups, removals and edit checks are
 * forwarded to the ResourceBank it owns, while adding resources is handled here. Adding a resource
 * hands the source file to the engine, saves dirty packages and reloads the whole bank, and each
 * reload through FlagResourcesUpdated raises ResourcesUpdated for listeners. The instance
 * registers itself for file events on five source-asset extensions under the game data folder.
 * Init loads the bank once; before it runs, the bank is empty.
 */
using System.Collections.Generic;
using AlnoTix;
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// Manager for finding resources
    /// </summary>
    public partial class ResourceManager : AlnoTix.FileEventListener
    {
        #region Singleton
        /// <summary>
        /// Built during type initialization, and the constructor uses the tool framework's service
        /// manager, so that must already be available.
        /// </summary>
        private static readonly ResourceManager s_Instance = new ResourceManager();

        public static ResourceManager Instance
        {
            get { return s_Instance; }
        }

        public unsafe ls.ResourceManager* GetManager()
        {
            return LSFrameworkInstances.GetResourceManager();
        }
        #endregion


        
        /// <summary>
        /// Raised after FlagResourcesUpdated reloads the bank, and after a single file's P4 status
        /// is updated.
        /// </summary>
        public event EventHandler ResourcesUpdated;

        private List<Resource> m_SelectedResources;



        private bool m_Initialized;
        ResourceBank m_ResourceBank;

        #region City Editor
        public void LoadSource(string path)
        {
        }

        public void CloneResource( VisualResource resource )
        {            
        }

        #endregion
                

        /// <summary>
        /// Starts as the editor bank, and SwitchResourceBank only stores the new value.
        /// </summary>
        private ls.EResourceBankType m_BankType = ls.EResourceBankType.BankEditor;

        /// <summary>
        /// The bank the resources are read from: the editor's, or the module cache's.
        /// </summary>
        public ls.EResourceBankType GetResourceBankType()
        {
            return m_BankType;
        }

        public void SwitchResourceBank(ls.EResourceBankType bankType)
        {
            m_BankType = bankType;
        }

        public bool CanEditPackage( string name )
        {
            return m_ResourceBank.CanEditPackage( name );
        }

        public bool IsSafeToEditPackage(string name)
        {
            return m_ResourceBank.IsSafeToEditPackage(name);
        }

        public bool RemoveResources( List<Resource> resources )
        {
            // The &= operator keeps going after a failure, so every resource is attempted, and the
            // result is true only if all succeeded.
            bool rv = true;
            
            foreach(Resource resource in resources)
                rv &= RemoveResource(resource);

            // The bank is reloaded and listeners are told only when every removal worked.
            if(rv)
                FlagResourcesUpdated();

            return rv;
        }

        public bool RemoveResource(Resource resource)
        {            
            return m_ResourceBank.RemoveResource( resource );
        }

        public Resource GetResource( Guid id )
        {
            return m_ResourceBank.GetResource( id );
        }

        public Dictionary<Guid, Resource> GetResources()
        {
            return m_ResourceBank.GetResources();
        }

        public void FlagResourcesUpdated()
        {
            // Everything is reloaded from disk before the event fires, so handlers see the fresh
            // bank.
            m_ResourceBank.Load();
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call can't leave a null delegate to invoke.
            EventHandler handler = ResourcesUpdated;
            if (handler != null)
                handler(this, new EventArgs());
        }

        public ResourceBank ResourceBank
        {
            get{ return m_ResourceBank; }
        }

        public List<Resource> SelectedResources
        {
            get { return m_SelectedResources; }
            set { m_SelectedResources = value; }
        }

        /// <summary>
        /// Initializes the resource manager, scanning the correct directories and creating the correct resources
        /// </summary>
        public void Init()
        {
            // Later calls do nothing, so rereading needs Load or FlagResourcesUpdated.
            if(!m_Initialized)
            {
                m_ResourceBank.Load();
                m_Initialized = true;
            }
        }

        /// <summary>
        /// Add a resource, give a relative path
        /// </summary>
        unsafe private void AddSource(string path, string package, string name, ls.EResourceType* type)
        {
            AddSource(path, package, name, type, false);
        }
        
        /// <summary>
        /// Hands the source file to the engine as a new resource of the package, then saves the
        /// package and reloads the bank.
        /// </summary>
        unsafe private void AddSource(string path, string package, string name, ls.EResourceType* type, bool localized)
        {
            // A package that can't be edited makes this return silently, and the caller is not
            // told.
            if (!CanEditPackage(package))
                return;

            // The engine creates the resource, and the managed bank only learns of it through the
            // reload below.
            ls.Globals.ResourceManager_AddResource(GetManager(), *type, path, package, name, localized);
            ResourcePackage resourcePackage = m_ResourceBank.GetPackage(package);
            // Only a package the bank already knows is flagged, and Save writes only dirty
            // packages.
            if (resourcePackage != null)
                resourcePackage.Dirty = true;
            // Save writes every dirty package, not just this one, and the reload then rebuilds the
            // managed maps.
            Save();
            FlagResourcesUpdated();
        }

        private unsafe void AddSource(string path, string package, string name, ls.EResourceType type, bool localized)
        {
            // Taking the address of a by-value parameter is allowed because parameters are fixed
            // variables, and the pointer is valid only during this call.
            AddSource(path, package, name, &type, localized);
        }

        public void AddVisual(string path, string package, string name, bool localized)
        {
            AddSource(path, package, name, ls.EResourceType.VISUAL, localized);
        }

        public void AddAnimation(string path, string package, string name, bool localized)
        {
            AddSource(path, package, name, ls.EResourceType.ANIMATION, localized);
        }

        public void AddTexture(string path, string package, string name, ImportResourceExtraData extraData, bool localized)
        {
            AddSource(path, package, name, ls.EResourceType.TEXTURE, localized);
        }

        public void AddMaterial(string path, string package, string name, bool localized)
        {
            AddSource(path, package, name, ls.EResourceType.MATERIAL, localized);
        }

        public void AddPhysics(string path, string package, string name, ImportResourceExtraData extraData, bool localized)
        {
            AddSource(path, package, name, ls.EResourceType.PHYSICS, localized);
        }

        /// <summary>
        /// Effects and sounds are named after their source file.
        /// </summary>
        public void AddEffect(string path, string package, bool localized)
        {
            // For a path ending in "sparks.xml", the resource is named "sparks".
            AddSource(path, package, System.IO.Path.GetFileNameWithoutExtension(path), ls.EResourceType.EFFECT, localized);
        }

        public void AddScript(string path, string package, string name, bool localized)
        {
            AddSource(path, package, name, ls.EResourceType.SCRIPT, localized);
        }

        public void AddSound(string path, string package, bool localized)
        {
            AddSource(path, package, System.IO.Path.GetFileNameWithoutExtension(path), ls.EResourceType.SOUND, localized);
        }

        /// <summary>
        /// Lists each resource that names the given one among its dependencies.
        /// </summary>
        public void FindReferences(IResource resource, List<string> out_Feedback)
        {
            foreach (Resource res in m_ResourceBank.GetResources().Values)
            {
                // Reference comparison skips the resource itself.
                if (res == resource)
                    continue;
                List<string> dependencies = new List<string>();
                res.ListDependencies(dependencies);
                // A resource counts as a referrer when its dependencies name either the resource's
                // name or its GUID string. Each match is added as "package: name".
                if (dependencies.Contains(resource.Name) || dependencies.Contains(resource.GUID.ToString()))
                    out_Feedback.Add(res.PackageName + ": " + res.Name);
            }
        }

        public void Load()
        {
            m_ResourceBank.Load();
        }

        public void Unload()
        {
            m_ResourceBank.Unload();
        }

        public bool Save()
        {
            m_ResourceBank.Save();
            // Returns true whatever the bank managed to save, and packages that failed stay dirty.
            return true;
        }

        public void UpdateP4Status(string fileName)
        {
            // Listeners are told without a bank reload, since only status changed.
            m_ResourceBank.UpdateP4Status(fileName);

            EventHandler handler = ResourcesUpdated;
            if (handler != null)
                handler(this, new EventArgs());
        }

        private void debugFill(string path, string fileToSave)
        {
            
            m_ResourceBank.debugFill();
        }


        private ResourceManager()
        {
            m_ResourceBank = new ResourceBank();
            m_Initialized = false; 

            AlnoTix.FileEventService service = (FileEventService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(FileEventService));

            // Registers this instance as listener for five source-asset extensions under the game
            // data folder.
            service.RegisterListener(ToolFramework.Instance.GameDataPath, "*.dds", this);
            service.RegisterListener(ToolFramework.Instance.GameDataPath, "*.tga", this);
            service.RegisterListener(ToolFramework.Instance.GameDataPath, "*.gr2", this);
            service.RegisterListener(ToolFramework.Instance.GameDataPath, "*.lsm", this);
            service.RegisterListener(ToolFramework.Instance.GameDataPath, "*.bullet", this);
        }
    }
}
