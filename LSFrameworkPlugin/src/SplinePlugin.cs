/*
 * Hooks spline editing into the editor's plugin lifecycle. Start builds the spline interaction
 * mode and its sidebar button, subscribes to selection changes, and registers a toolbar entry plus
 * a hidden docked SplinePanel; Stop removes only the selection subscriptions. Level events are
 * forwarded to the panel looked up through PanelService, and game exit and level unload clear the
 * spline tool. Selecting or deselecting any spline adds or removes the interaction mode button in
 * the sidebar, and CreatePanel shows the panel and switches to that mode. CategoryCollection
 * separately formats a list of tag categories as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EditorFramework.MVVM.ViewModels;
using BelraLor.Commands;
using BelraLor.Controls;
using AlnoTix;

using UiLibrary;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DortaLor
{
    public abstract class SplinePlugin : IPlugin
    {
        /// <summary>
        /// Given to the panel as its controller, and used for clearing and for the reference
        /// searches.
        /// </summary>
        protected MSplineTool m_SplineTool;

        private SplineInterectionMode m_SplineInteractionMode;
        private ToolButton m_SplineInteractionModeButton;
        /// <summary>
        /// Bool results are marshaled as one byte for native callers; Start reports true in every
        /// case once it has registered.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            m_SplineInteractionMode = new SplineInterectionMode(ToolFramework.Instance.RenderForm);
            m_SplineInteractionModeButton = new ToolButton(m_SplineInteractionMode.Button);
            m_SplineInteractionModeButton.Image = m_SplineInteractionMode.Icon;

            // add selection functionality
            SelectionManager.Instance.ObjectsSelected += SelectManagerOnObjectsSelected;
            SelectionManager.Instance.ObjectsDeselected += SelectManagerOnObjectsDeselected;
            RegisterPanel();

            return true;
        }

        /// <summary>
        /// Only the selection handlers are detached; the panel and the toolbar entry stay
        /// registered.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            SelectionManager.Instance.ObjectsSelected -= SelectManagerOnObjectsSelected;
            SelectionManager.Instance.ObjectsDeselected -= SelectManagerOnObjectsDeselected;

            return true;
        }

        /// <summary>
        /// Called when the plugin is told to save tmp save file
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            // Writes nothing and reports false for every autosave request.
            return false;
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            m_SplineTool.Clear(true);
        }

        public override void OnLevelStarted(object sender, EventArgs e)
        {
            var panel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>()?.GetPanel<SplinePanel>();
            panel?.Engine_OnStarted(sender, e);
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            // The panel is updated before the tool is cleared.
            var panel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>()?.GetPanel<SplinePanel>();
            panel?.Engine_OnUnloaded(sender, e);
            m_SplineTool.Clear(true);
        }

        public override void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
            var panel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>()?.GetPanel<SplinePanel>();
            panel?.OnLevelTemplateLoaded(sender, e);
        }

        /// <summary>
        /// Both reference searches are handed to the spline tool, which fills the caller's list.
        /// </summary>
        public override void FindResourceReferences(IResource resource, ref List<IReference> out_Feedback)
        {
            m_SplineTool.FindResourceReferences(resource, ref out_Feedback);
        }

        public override void FindTemplateReferences(Entity templateEntity, ref List<TemplateReference> out_Feedback)
        {
            m_SplineTool.FindTemplateReferences(templateEntity, ref out_Feedback);
        }

        /// <summary>
        /// Called from Start to add a toolbar button under Lists that runs CreatePanel, then create
        /// the panel docked at the bottom and hide it until it is asked for; without PanelService
        /// no panel is made, and CreatePanel then does nothing.
        /// </summary>
        public void RegisterPanel()
        {
            ToolButtonViewModel tb = new ToolButtonViewModel();
            {
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", Assembly.GetExecutingAssembly());
                tb.SetImageSource((System.Drawing.Bitmap)resources.GetObject("Spline"));
            }

            tb.Command = new DelegateCommand(CreatePanel);
            tb.ToolTipText = "Splines";


            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(tb, "Lists");
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                var spline = new SplinePanel(m_SplineTool, null);

                panelService.AddPanel(spline, EDockState.DockBottom);
                panelService.Hide(spline);
            }
        }

        public void CreatePanel(object sender)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                // Looks up the panel that RegisterPanel created rather than building a new one.
                SplinePanel spline = panelService.GetPanel<SplinePanel>();
                if (spline != null)
                {
                    panelService.Show(spline);
                    panelService.Activate(spline);
                    ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>().Activate(m_SplineInteractionMode);
                }
            }
        }

        /// <summary>
        /// Expects sender to be a ToolStripItem whose Name becomes the spline target. The tool's
        /// selected spline is preferred; otherwise a single selected MSpline is used, and with
        /// neither nothing changes. The sidebar is refreshed so it shows the new target.
        /// </summary>
        public void SetTarget(object sender, EventArgs e)
        {
            if (sender != null)
            {
                MSpline selectedSpline = MSplineTool.Instance.GetSelectedSpline();
                if (selectedSpline == null)
                {
                    SelectionSet SelectionSet = SelectionManager.Instance.CurrentSelection;
                    if (SelectionSet.Count == 1)
                        selectedSpline = SelectionSet[0] as MSpline;
                    if (selectedSpline == null)
                        return;
                }
                selectedSpline.Target = ((ToolStripItem)sender).Name;
                SideBarService sideBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>();
                if (sideBarService != null)
                {
                    sideBarService.RefreshSelection();
                }
            }
        }
        /// <summary>
        /// Adds the interaction mode button whenever the new selection holds at least one MSpline.
        /// </summary>
        private void SelectManagerOnObjectsSelected(object sender, SelectionEventArgs args)
        {
            SideBarService sideBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>();
            if (sideBarService != null && args.Selection.OfType<MSpline>().Any())
            {
                sideBarService.SidebarPanel.AddToolStripItem(m_SplineInteractionModeButton);
            }
        }

        /// <summary>
        /// Removes the button only when the deselected objects include an MSpline.
        /// </summary>
        private void SelectManagerOnObjectsDeselected(object sender, SelectionEventArgs args)
        {
            SideBarService sideBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>();
            if (sideBarService != null && args.Selection.OfType<MSpline>().Any())
            {
                sideBarService.SidebarPanel.RemoveToolStripItem(m_SplineInteractionModeButton);
            }
        }
    }

    /// <summary>
    /// Represents a list of categories that this entity belongs to
    /// </summary>
    public class CategoryCollection : List<ETagCategories>
    {
        public CategoryCollection()
            : base()
        {
        }

        /// <summary>
        /// Returns &lt;unassigned&gt; for an empty list, and otherwise the category names joined by
        /// commas without spaces, so categories A and B give A,B.
        /// </summary>
        public override string ToString()
        {
            if (Count == 0)
                return "<unassigned>";

            string result = "";
            foreach (ETagCategories category in this)
            {
                if (result.Length > 0)
                {
                    result += "," + category.ToString();
                }
                else
                {
                    result += category.ToString();
                }
            }
            return result;
        }
    }


}
