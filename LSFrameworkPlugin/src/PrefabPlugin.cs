/*
 * Adds a Create Prefab item and Group/Ungroup items to the editor's right-click menu whenever
 * objects are selected, and empties the prefab manager when a level unloads. Init must run first:
 * it caches the prefab manager and the render form, and it hooks AddMenuItems to the menu-opening
 * event. The Group and Ungroup handlers walk the current selection and change the group ID only on
 * entities that can be edited. They gather the file names of locked entities into one error
 * message, then refresh the side bar.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
   public class PrefabPlugin : IPlugin
    {
        /// <summary>
        /// Cached in Init; OnLevelUnloaded relies on it, so Init must have run before a level
        /// unloads.
        /// </summary>
        MPrefabManager m_PrefabManager;

        /// <summary>
        /// Taken from the framework plugin's render form during Init.
        /// </summary>
        System.Windows.Forms.Form m_RenderForm;


        public override bool Init()
        {
            // The handler hooked just after this line makes AddMenuItems run each time the
            // right-click menu opens.
            m_PrefabManager = MPrefabManager.Instance;

            ((RightClickService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(RightClickService))).ContextMenuOpening += new EventHandler<RightClickEventArgs>(AddMenuItems);

            // get the renderform
            FrameworkPlugin plugin = (FrameworkPlugin)((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(FrameworkPlugin));
            m_RenderForm = plugin.RenderFrm;

            return true;
        }

        public override bool Start()
        {
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Writes nothing during autosave and reports false.
        /// </summary>
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        /// <summary>
        /// The prefabs are templates of the level, so they go with it.
        /// </summary>
        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            m_PrefabManager.Clear();
        }

        public override bool MouseUp(object b, System.Windows.Forms.MouseEventArgs c)
        {
            return false;
        }

        public void CreatePrefabClicked(object sender, MouseEventArgs e)
        {
            // Show with an owner opens the wizard modeless, so this handler returns at once while
            // the wizard stays open.
            CreatePrefabWizard createDialog = new CreatePrefabWizard();

            createDialog.Show(ToolFramework.Instance.MainForm);
        }

        public void GroupClicked(object sender, MouseEventArgs e)
        {
            SelectionSet selSet = SelectionManager.Instance.CurrentSelection;
            // One new ID is fetched per click, so every editable entity in the selection ends up
            // sharing it. The ID is fetched even when no entity turns out to be editable.
            uint groupID = GroupIDGetter.GetNextGroupID();

            string notEditableString = "";
            // Selected items that are not Entity objects are skipped silently.
            foreach (ISelectable ent in selSet)
            {
                Entity entity = ent as Entity;
                if (entity != null)
                {
                    if (entity.CanEdit())
                    {
                        ent.GroupID = groupID;
                    }
                    else
                    {
                        // For example, two locked files a.x and b.x build "a.x\nb.x\n", and the
                        // message becomes "Files:\na.x\nb.x\nare not open for edit!".
                        notEditableString += entity.FileName + "\n";
                    }
                }
            }

            // A single message is reported after the loop instead of one message per locked file.
            if (!string.IsNullOrEmpty(notEditableString))
            {
                ((ErrorService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService)))).Msg("Files:\n" + notEditableString + "are not open for edit!");
            }
            
            // Refresh the selection in the side bar
            SideBarService sideBarService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService)) as SideBarService;
            // If no side bar service is registered, the refresh is simply skipped.
            if (sideBarService != null)
            {
                sideBarService.RefreshSelection();
            }
        }

        public void UngroupClicked(object sender, MouseEventArgs e)
        {
            SelectionSet selSet = SelectionManager.Instance.CurrentSelection;

            string notEditableString = "";
            foreach (ISelectable ent in selSet)
            {
                Entity entity = ent as Entity;
                if (entity != null)
                {
                    if (entity.CanEdit())
                    {
                        // Setting 0 clears the grouping on each editable entity, whatever group it
                        // was in.
                        ent.GroupID = 0;
                    }
                    else
                    {
                        notEditableString += entity.FileName + "\n";
                    }
                }
            }

            if (!string.IsNullOrEmpty(notEditableString))
            {
                ((ErrorService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService)))).Msg("Files:\n" + notEditableString + "are not open for edit!");
            }

            // Refresh the selection in the side bar
            SideBarService sideBarService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService)) as SideBarService;
            if (sideBarService != null)
            {
                sideBarService.RefreshSelection();
            }
        }

        /// <summary>
        /// A static pass-through to the framework's group ID source, used by GroupClicked.
        /// </summary>
        public static IGroupIDGetter GroupIDGetter
        {
            get
            {
                return ToolFramework.Instance.GroupIDGetter;
            }
        }

        private void AddMenuItems(object sender, RightClickEventArgs e)
        {
            List<ToolStripItem> toolList = new List<ToolStripItem>();

            // With nothing selected, the menu gets none of these items.
            if (SelectionManager.Instance.HasSelectedObjects)
            {

                // create a menu item for creating a prefab
                ToolStripMenuItem createPrefabItem = new ToolStripMenuItem();

                System.Drawing.Size createPrefabSize = new System.Drawing.Size(152, 22);
                createPrefabItem.Size = createPrefabSize;
                createPrefabItem.Text = "Create Prefab";
                createPrefabItem.Name = "createPrefabItem";

                toolList.Add(createPrefabItem);

                // Create Prefab is handed over in its own call. The list is then cleared so it can
                // be reused for the Group and Ungroup batch without sending Create Prefab twice.
                e.AddMenuItems(toolList);
                toolList.Clear();

                // create menu items for grouping and ungrouping
                ToolStripMenuItem groupItem = new ToolStripMenuItem();

                System.Drawing.Size groupSize = new System.Drawing.Size(152, 22);
                groupItem.Size = groupSize;
                groupItem.Text = "Group";
                groupItem.Name = "groupItem";

                toolList.Add(groupItem);

                ToolStripMenuItem ungroupeditm = new ToolStripMenuItem();

                System.Drawing.Size ungroupSize = new System.Drawing.Size(152, 22);
                ungroupeditm.Size = ungroupSize;
                ungroupeditm.Text = "Ungroup";
                ungroupeditm.Name = "ungroupItem";

                toolList.Add(ungroupeditm);

                e.AddMenuItems(toolList);

                // Handlers are hooked on MouseUp rather than Click, so only a mouse release on an
                // item triggers them. The items are created fresh each time the menu opens.
                createPrefabItem.MouseUp += new MouseEventHandler(CreatePrefabClicked);
                groupItem.MouseUp += new MouseEventHandler(GroupClicked);
                ungroupeditm.MouseUp += new MouseEventHandler(UngroupClicked);
            }
        }
    }
}
