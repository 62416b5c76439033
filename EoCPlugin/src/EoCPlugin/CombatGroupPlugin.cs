/*
 * Adds a combat group tool to the editor: Start puts a toolbar button in "Tools" and creates a
 * docked panel that stays hidden until that button's command shows it. The panel's events are
 * wired to this class's group and export handlers, and each one is passed the same panel's
 * CombatGroups collection. Level start and unload are passed on to the panel, and the group list
 * is filled again after each level start.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;

using System.Windows;

using System.Windows.Controls;
using BelraLor.Commands;

using AlnoTix;
using EditorFramework.MVVM.ViewModels;
using EoCPluginCSharp;
using System.Resources;
using System.Runtime.InteropServices;
using System.Drawing;



namespace EoCPlugin
{
    public partial class CombatGroupPlugin : IEoCPlugin
    {
        /// <summary>
        /// The bool is marshalled as a single byte for the host that calls these lifecycle methods.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            // Init does no work, so the button and panel exist only after Start has run.
            RegisterPanel();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        public override void OnLevelStarted(object sender, EventArgs e)
        {
            // If the panel service or panel is not there, for example before Start, the level
            // event is ignored.
            var panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                var panel = panelService.GetFrameworkElement<CombatGroupPanel>();
                if (panel != null)
                {
                    panel.OnLevelStarted();
                    // The panel handles the level start first, and then its CombatGroups
                    // collection is filled again.
                    ListGroups(panel.CombatGroups);
                }
            }
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            var panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                var panel = panelService.GetFrameworkElement<CombatGroupPanel>();
                if (panel != null)
                {
                    // On unload only the panel is told, and the groups are not listed again.
                    panel.OnLevelUnloaded();
                }
            }
        }

        public void RegisterPanel()
        {
            var toolButton = new ToolButtonViewModel();
            ResourceManager res_man;
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The icon is loaded by name from the "EoCPlugin.Icons" resources in this assembly and
            // cast to a System.Drawing image.
            res_man = new ResourceManager("EoCPlugin.Icons", myAssembly);
            toolButton.SetImageSource((System.Drawing.Image)res_man.GetObject("combatgroup"));
            toolButton.Command = new DelegateCommand(ShowPanel);
            toolButton.ToolTipText = "Combat Group Panel";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(toolButton, "Tools");

            var panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                var panel = new CombatGroupPanel();
                panel.XMLExportGroups += ExportGroupsToExcel;
                panel.WikiExportGroups += ExportGroupsToWiki;
                // These lambdas capture the new panel, so each handler works on that panel's own
                // CombatGroups.
                panel.AddGroup += () => AddGroup(panel.CombatGroups);
                panel.AddEditorSelected += group => AddEditorSelected(panel.CombatGroups, group);
                panel.ModifyGroup += ModifyGroup;
                panel.DeleteGroup += items => DeleteGroup(panel.CombatGroups, items);
                panel.SelectGroup += SelectGroup;
                // "Add selected" is offered while characters are selected in the editor.
                SelectionManager.Instance.SelectionChanged += (sender, e) => panel.GroupItemAddEnabled = SelectionManager.Instance.CurrentSelection.OfType<MCharacter>().Any();
                panelService.AddPanel(panel, "Combat Group Panel", EDockState.Document);
                // The panel is registered as a document and hidden at once, so ShowPanel is the
                // way it appears.
                panelService.Hide(panel);
            }
        }

        public void ShowPanel(object sender)
        {
            var panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                var panel = panelService.GetFrameworkElement<CombatGroupPanel>();
                if (panel != null)
                {
                    // Show makes the panel visible, and Activate then brings it to the front.
                    panelService.Show(panel);
                    panelService.Activate(panel);
                }
            }
        }
    }

}
