/*
 * Keeps a managed view of the engine's resource banks: packages by name and resources by GUID,
 * both rebuilt from disk by Load. Load walks the content folders of the active module's load order
 * and registers each package folder that holds a matching .lsb file. It then has the engine load
 * that bank and wraps each resource the engine reports. SavePackage checks write access before the
 * engine writes a bank, and Save retries every package still marked dirty. A per-file P4 status
 * cache is filled on demand and copied onto resources by ApplyP4Status, and visuals'
 * action-template maps can be refreshed and saved, or only checked.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AlnoTix;
using System.IO;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// Resourcebank class, each resource is described in an xml file, these files are saved in logical packages.
    /// This class maintains a list of all available packages, holds them all
    /// </summary>
    public partial class ResourceBank
    {   
        /// <summary>
        /// Holds all resources, if you need to know what resources there currently are use this, don't add resources but call SaveResource!
        /// </summary>
        protected Dictionary<Guid, Resource> m_Resources;

        /// <summary>
        /// Holds the resourcepackages, the string is the packagename.
        /// </summary>
        protected Dictionary<string, ResourcePackage> m_Packages;

        /// <summary>
        /// Caches P4 status per file name so each file is queried once. UpdateP4Status drops the
        /// entry for one file and UpdateP4StatusAll clears them all.
        /// </summary>
        private Dictionary<string, AlnoTix.P4.EP4Status> m_FileStatus;

        /// <summary>
        /// Constructor
        /// </summary>
        public ResourceBank()
        {
            m_Resources = new Dictionary<Guid, Resource>();
            m_Packages = new Dictionary<string, ResourcePackage>();
            m_FileStatus = new Dictionary<string, AlnoTix.P4.EP4Status>();
        }

        public void Unload()
        {
            // Only resources are cleared; the package map keeps its entries until the next Load.
            m_Resources.Clear();
        }

        public void Save()
        {
            foreach (ResourcePackage package in m_Packages.Values)
            {
                // A package whose save fails stays dirty, so a later Save tries it again.
                if (package.Dirty)
                {
                    if (!SavePackage( package.GetName() ) ) continue;
                    package.Dirty = false;
                }
            }
        }

        public bool RenamePackage(string oldName, string newName)
        {
            return false;
        }
        
        /// <summary>
        /// Checks whether the supplied package can be opened for writing.
        /// </summary>
        public bool CanEditPackage(string name)
        {
            // An unknown package name counts as editable.
            ResourcePackage package = null;
            if (m_Packages.ContainsKey(name))
                package = m_Packages[name];                
            
            if (package != null)
            {
                string xmlFile = package.GetXMLFile();
                // A package whose file doesn't exist yet also counts as editable; only an existing
                // file must open with write rights.
                if(File.Exists(xmlFile))
                {
                    EFileRights rights = AlnoTix.FileAccess.Instance.OpenFile(xmlFile, true);
                    if (rights != EFileRights.Write)
                        return false;
                }
            }
            
            return true;
        }

        public bool IsSafeToEditPackage(string name)
        {
            // Unlike CanEditPackage, this refuses an unknown package and does not skip the check
            // when the file is missing.
            ResourcePackage package = null;
            if (m_Packages.ContainsKey(name))
                package = m_Packages[name];
            
            if (package != null)
            {
                // The using block disposes the ScopedFileAccess once its rights have been read.
                using (AlnoTix.ScopedFileAccess access = new AlnoTix.ScopedFileAccess(package.GetXMLFile(), true))
                {
                    return access.FileRights == EFileRights.Write ? true : false;
                }
            }            
            return false;
        }

        public void UpdateP4Status(string fileName)
        {
            // A null or empty name is ignored entirely, and no status is re-applied.
            if (!String.IsNullOrEmpty(fileName))
            {
                // The old entry is removed first because Add throws on a duplicate key, and the
                // fresh status must replace it.
                if(m_FileStatus.ContainsKey(fileName))
                    m_FileStatus.Remove(fileName);

                AlnoTix.P4.EP4Status result = AlnoTix.P4Gateway.Instance.GetStatus(fileName);
                m_FileStatus.Add(fileName, result);
                // This re-applies the whole cache, so every resource is revisited, not only those
                // using this file.
                ApplyP4Status();
            }
        }

        public void UpdateP4StatusAll()
        {
             // Clearing first makes ApplyP4Status query every resource's file afresh.
             m_FileStatus.Clear();
             ApplyP4Status();
        }

        public void ApplyP4Status()
        {                  
            foreach (Resource resource in m_Resources.Values)
            {
                string name = resource.FileName;
                // A resource with no file name is marked OutSync without any query.
                if (String.IsNullOrEmpty(name))
                {
                    resource.P4Status = AlnoTix.P4.EP4Status.OutSync;                    
                }
                else
                {
                    if (m_FileStatus.ContainsKey(name))
                    {                        
                        resource.P4Status = m_FileStatus[name];
                    }
                    else
                    {
                        // A cache miss queries the gateway once and stores the result, so
                        // resources sharing a file reuse it.
                        AlnoTix.P4.EP4Status result = AlnoTix.P4Gateway.Instance.GetStatus(name);
                        m_FileStatus.Add(name, result);
                        resource.P4Status = result;                        
                    }
                }
            }
        }

        /// <summary>
        /// Get the resourcepackages
        /// </summary>
        public Dictionary<string, ResourcePackage> GetPackageList()
        {
            // Returns the live dictionary, so callers see later Load results and their own changes
            // affect the bank.
            return m_Packages;
        }

        public ResourcePackage GetPackage(string name)
        {
            if (m_Packages.ContainsKey(name))
                return m_Packages[name];

            return null;
        }

        public Resource GetResource( Guid id )
        {
            if (m_Resources.ContainsKey(id))
                return m_Resources[id];

            return null;
        }

        public Dictionary<Guid, Resource> GetResources()
        {
            return m_Resources;
        }

        public void debugFill()
        {
            List<string> feedback = new List<string>();            
            Module1.RecurseFix((string)(ToolFramework.Instance.GameDataPath + "Public\\Main\\Resources"), feedback);            
        }

        /// <summary>
        /// Saves all resource packages.
        /// </summary>
        public void ForceSaveAllVisualResources()
        {            
            foreach (ResourcePackage package in m_Packages.Values)
            {
                foreach (Resource resource in package.GetResources())
                {
                    if (resource.GetResourceType() != ls.EResourceType.VISUAL)
                        continue;
                }

                // A package that saves is marked clean, and one that fails keeps its dirty flag
                // for the next Save.
                if (SavePackage(package.GetName()))
                {
                    package.Dirty = false;
                }
            }
        }

        /// <summary>
        /// Saves every package that holds material resources.
        /// </summary>
        public void ForceSaveAllMaterialResources()
        {
            foreach (ResourcePackage package in m_Packages.Values)
            {
                // The scan stops at the first material resource, and a package without one is not
                // saved.
                bool hasMaterial = false;
                foreach (Resource resource in package.GetResources())
                {
                    if (resource.GetResourceType() != ls.EResourceType.MATERIAL)
                        continue;

                    hasMaterial = true;
                    break;
                }

                // The && short-circuits, so SavePackage runs only for packages that hold a
                // material.
                if (hasMaterial && SavePackage(package.GetName()))
                {
                    package.Dirty = false;
                }
            }
        }

        /// <summary>
        /// Refreshes all the actiontemplates for all the visuals in the bank
        /// </summary>
        public unsafe void RefreshActionTemplates()
        {
            // Changed maps are kept for saving, and their files are tracked separately because
            // several maps can share one file.
            List<MActionMap> updatedMaps = new List<MActionMap>();

            List<string> updatedFiles = new List<string>();

            foreach(Resource res in m_Resources.Values)
            {
                if(res.GetResourceType() == ls.EResourceType.VISUAL)
                {
                    Guid id = res.GUID;
                    // Maps are looked up by the visual's GUID in string form, and a visual without
                    // a map is skipped.
                    MActionMap map = ActionTemplateManager.GetActionMap(id.ToString());
                    if (map != null)
                    {
                        // A map is kept only when RefreshActionTemplates reports that it changed.
                        if (map.RefreshActionTemplates())
                        {
                            if (!updatedFiles.Contains(map.FilePath))
                            {
                                updatedFiles.Add(map.FilePath);  
                            }
                            updatedMaps.Add(map);
                        }
                    }
                }
            }

  
            MessageService ms = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));

            {
                int i = 0;
                // A manual index is needed because unwritable files are removed from the list in
                // place. After a removal the index stays put, and after a success it advances.
                while (i < updatedFiles.Count)
                {
                    string filename = updatedFiles[i];
                    // A file that can't be opened for writing is dropped, which also keeps its
                    // maps from being saved below.
                    if (AlnoTix.FileAccess.Instance.OpenFile(filename, true) != EFileRights.Write)
                    {
                        ms.PostWarningMessage("Could not update '" + filename + "', file could not be opened.");
                        updatedFiles.Remove(filename);
                    }
                    else
                    {
                        ms.PostInfoMessage("Updated actiontemplate file '" + filename + "'.");
                        i = i + 1;
                    }
                }
            }

            foreach (MActionMap map in updatedMaps)
            {
                // Only maps whose file passed the write check are saved, and a failed save is
                // reported without stopping the rest.
                if (updatedFiles.Contains(map.FilePath))
                {
                    if(!map.Save())
                    {
                        ms.PostWarningMessage("Failed to update '" + map.FilePath + "'.");
                    }
                }
            }

            // Reloading comes after the saves, so the engine reads the files as they were just
            // written.
            Module1.ActionTemplateManager_Reload( Module1.GetActionTemplateManager() );
            Module1.ReloadRootTemplates( FrameworkPlugin.ModManager );

            // The dialog appears only when at least one file passed the write check.
            if (updatedFiles.Count > 0)
            {
                System.Windows.Forms.MessageBox.Show("Action templates updated, see messagepanel for more info.");
            }
        }

        /// <summary>
        /// Checks all the actiontemplates for all the visuals in the bank
        /// </summary>
        public unsafe void CheckActionTemplates()
        {
            List<string> updatedFiles = new List<string>();

            List<VisualResource> faultVisualResources = new List<VisualResource>();

            foreach (Resource res in m_Resources.Values)
            {
                if (res.GetResourceType() == ls.EResourceType.VISUAL)
                {
                    Guid id = res.GUID;
                    MActionMap map = ActionTemplateManager.GetActionMap(id.ToString());
                    if (map != null)
                    {
                        // The same refresh call serves as a staleness test here, and nothing is
                        // saved afterwards.
                        if (map.RefreshActionTemplates())
                        {   
                            // Files and visuals are added in pairs, so index i in both lists
                            // refers to the same map, and one file can appear more than once.
                            updatedFiles.Add(map.FilePath);
                            faultVisualResources.Add((VisualResource)res);
                        }
                    }
                }
            }

            if (faultVisualResources.Count > 0)
            {
                string outlist = "Actiontemplates out of date:" + "\n\n";
                int numFiles = faultVisualResources.Count;
                for (int i = 0; i < numFiles; i++)
                {
                    // Each line joins the visual's name, its GUID and the map file's name without
                    // folder, separated by " - ".
                    outlist += faultVisualResources[i].Name  + " - " + faultVisualResources[i].GUID.ToString() + " - " + System.IO.Path.GetFileName(updatedFiles[i]) + "\n";
                }
                System.Windows.Forms.MessageBox.Show(outlist);
            }

            // The engine reloads its templates whether or not anything was listed.
            Module1.ActionTemplateManager_Reload( Module1.GetActionTemplateManager() );
            Module1.ReloadRootTemplates( FrameworkPlugin.ModManager );
        }

        
        private AlnoTix.P4.EP4Status GetAndUpdateFileStatus(string fileName)
        {
            if( String.IsNullOrEmpty( fileName ) ) return AlnoTix.P4.EP4Status.OutSync;            
            
            if(m_FileStatus.ContainsKey(fileName))
            {
                return m_FileStatus[fileName];
            }

            AlnoTix.P4.EP4Status result = AlnoTix.P4Gateway.Instance.GetStatus(fileName);
            m_FileStatus.Add(fileName, result);
            return result;
        }

        /// <summary>
        /// Finds the packages of the loaded module and of the modules it depends on, in load
        /// order; a package of a later module replaces one of the same name. Each bank is handed
        /// to the engine, and the resources it reports are wrapped by type.
        /// </summary>
        public void Load()
        {
            // Both maps are emptied first, so resources of packages that vanished from disk don't
            // linger.
            m_Resources.Clear();
            m_Packages.Clear();

            foreach (string contentFolder in GetContentFolders())
            {
                if (!Directory.Exists(contentFolder))
                    continue;

                // Package folders are matched by prefix at any depth below the content folder.
                foreach (string dir in Directory.GetDirectories(contentFolder, ResourcePackage.FolderPrefix + "*", SearchOption.AllDirectories))
                {
                    // The package name is the folder name minus the prefix, and the bank file must
                    // bear that name inside the folder; a folder without that .lsb file is
                    // skipped.
                    string name = System.IO.Path.GetFileName(dir).Substring(ResourcePackage.FolderPrefix.Length);
                    string file = System.IO.Path.Combine(dir, name + ".lsb");
                    if (!File.Exists(file))
                        continue;

                    ResourcePackage package = new ResourcePackage(name, file);
                    // Assigning through the indexer lets a later module's package of the same name
                    // replace the earlier one in the map.
                    m_Packages[name] = package;
                    LoadPackageResources(package);
                }
            }
        }

        /// <summary>
        /// The content folders of the loaded module's load order; "Main" alone while no module
        /// is loaded.
        /// </summary>
        private List<string> GetContentFolders()
        {
            List<string> folders = new List<string>();
            string publicPath = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public");
            // A missing mod manager is treated the same as no active module.
            MModule active = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (active == null)
            {
                // With no active module, only Main's content folder is scanned.
                folders.Add(System.IO.Path.Combine(publicPath, "Main", "Content"));
                return folders;
            }
            // Folders follow the load order, so later modules are loaded last.
            foreach (MModule module in active.GetLoadOrderedModules())
            {
                folders.Add(System.IO.Path.Combine(publicPath, module.Folder, "Content"));
            }
            return folders;
        }

        private unsafe void LoadPackageResources(ResourcePackage package)
        {
            ls.ResourceManager* manager = LSFrameworkInstances.GetResourceManager();
            // The engine loads the bank under the package name and returns how many resources it
            // holds, and each one is then fetched by index.
            int count = ls.Globals.ResourceManager_LoadBank(manager, package.GetName(), package.GetXMLFile());
            for (int i = 0; i < count; ++i)
            {
                Resource resource = Resource.Create(ls.Globals.ResourceManager_GetBankResource(manager, package.GetName(), i));
                // Resource.Create can return null, and such resources are left out of both the
                // package and the GUID map.
                if (resource == null)
                    continue;
                package.GetResources().Add(resource);
                // A GUID that is already present is overwritten, so the last loaded package's
                // resource wins.
                m_Resources[resource.GUID] = resource;
            }
        }

        /// <summary>
        /// Writes the package's bank through the engine; refused when the file can't be opened
        /// for writing.
        /// </summary>
        public bool SavePackage(string name)
        {
            ResourcePackage package = GetPackage(name);
            if (package == null)
                return false;

            string file = package.GetXMLFile();
            // A file that doesn't exist yet may be written. An existing file must open with write
            // rights, otherwise false is returned without calling the engine.
            if (File.Exists(file) && AlnoTix.FileAccess.Instance.OpenFile(file, true) != EFileRights.Write)
                return false;

            unsafe
            {
                return ls.Globals.ResourceManager_SaveBank(LSFrameworkInstances.GetResourceManager(), name, file);
            }
        }

        /// <summary>
        /// Removes the resource from its package and from the engine; the package is saved at
        /// once.
        /// </summary>
        public bool RemoveResource(Resource resource)
        {
            ResourcePackage package = GetPackage(resource.PackageName);
            // Removal is refused when the resource's package is unknown or can't be edited.
            if (package == null || !CanEditPackage(package.GetName()))
                return false;

            package.GetResources().Remove(resource);
            // The managed entries are removed before the engine releases the native resource.
            m_Resources.Remove(resource.GUID);
            unsafe
            {
                ls.Globals.ResourceManager_releaseResource(LSFrameworkInstances.GetResourceManager(), resource.GetResource());
            }
            package.Dirty = true;
            // If the save fails, false is returned and the package stays dirty, so a later Save
            // writes it again.
            if (!SavePackage(package.GetName()))
                return false;
            package.Dirty = false;
            return true;
        }

        #region Dependency Feedback

        /// <summary>
        /// Posts each feedback line as its own info message.
        /// </summary>
        protected void WarnDependency(List<string> feedback)
        {            
            MessageService ms = (MessageService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.MessageService));
            foreach (string s in feedback)
                ms.PostInfoMessage(s);
        }
        #endregion
    }
}
