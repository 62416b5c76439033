/*
 * Plugin that adds the Selection panel and the level view's interaction modes when the editor
 * starts. Start puts a button in the "Items" tool bar group, docks a hidden SelectionPanel at the
 * bottom, and registers the select, translate, rotate, scale and shape edit modes. The button
 * later shows and activates the panel. Level events are passed on to the panel, which is looked up
 * through the PanelService each time, so an event does nothing when the service or the panel is
 * missing.
 */
using System;
using LSFrameworkPluginCSharp;
using BelraLor;
using BelraLor.Controls;
using AlnoTix;

using EditorFramework.MVVM.ViewModels;

namespace DortaLor
{
    public class SelectionPlugin : IPlugin
    {
        public override bool Init()
        {
            return true;
        }
        public override bool Start()
        {

            // The level event handlers, CreatePanel and AddFilter all look up the panel that
            // RegisterPanel adds, and they do nothing until it exists.
            RegisterPanel();
            RegisterInteractionModes();

            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        public override bool AutoSave(System.String autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            // Returns false, so this plugin writes nothing at autosave.
            return false;
        }

        public override void OnGameExits(System.Object sender, System.EventArgs e)
        {
        }

        public override void OnLevelStarted(System.Object sender, System.EventArgs e)
        {
            // Level load is forwarded to the panel's Engine_OnLoaded handler.
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                SelectionPanel panel = panelService.GetPanel<SelectionPanel>();
                if (panel != null)
                    panel.Engine_OnLoaded(sender, e);
            }
        }

        public override void OnLevelUnloaded(System.Object sender, System.EventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                SelectionPanel panel = panelService.GetPanel<SelectionPanel>();
                if (panel != null)
                    panel.Engine_OnUnloaded(sender, e);
            }
        }

        public override void OnLevelTemplateLoaded(System.Object sender, System.EventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                SelectionPanel panel = panelService.GetPanel<SelectionPanel>();
                if (panel != null)
                    panel.OnLevelTemplateLoaded(sender, e);
            }
        }

        public void RegisterPanel()
        {
            ToolButtonViewModel btn = new ToolButtonViewModel();

            System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            // The button icon is read under the key "Selection" from the Icons resource embedded
            // in this assembly.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", a);
            btn.SetImageSource((System.Drawing.Image)rm.GetObject("Selection"));

            // The button's command opens the panel through CreatePanel.
            btn.Command = new BelraLor.Commands.DelegateCommand(new System.Action<object>(this.CreatePanel));
            btn.ToolTipText = "Current Selection";

            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(btn, "Items");

            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                SelectionPanel panel = new SelectionPanel();

                // The dark tool strip renderer is applied to the panel and its child controls
                // before the panel is docked.
                UiLibrary.Styles.StyleManager.SetToolstripRendererRecursive(panel, UiLibrary.DarkThemeRenderer.Instance);

                panelService.AddPanel(panel, EDockState.DockBottom);
                // The panel is docked at the bottom but starts hidden; the tool bar button shows
                // it.
                panelService.Hide(panel);
            }
        }

        public void CreatePanel(object sender)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();

            if (panelService != null)
            {
                SelectionPanel panel = panelService.GetPanel<SelectionPanel>();
                if (panel != null)
                {
                    // Shows and then activates the panel that RegisterPanel made; without that
                    // panel, nothing happens.
                    panelService.Show(panel);
                    panelService.Activate(panel);
                }
            }
        }

        public void AddFilter(TypeFilterBase filter)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();

            if (panelService != null)
            {
                SelectionPanel panel = panelService.GetPanel<SelectionPanel>();
                if (panel != null)
                {
                    // The filter is stored in its button's Tag and its name becomes the tooltip
                    // before the panel takes it; without a panel, the filter is not added.
                    filter.Button.Tag = filter;
                    filter.Button.ToolTipText = filter.Name;

                    panel.AddFilter(filter);
                }
            }
        }

        /// <summary>
        /// The selection modes of the level view, each with its gizmo: select (the default),
        /// translate, rotate, scale, and shape edit with its box, sphere and cylinder modes. They
        /// listen to the render form and get buttons in the "General" tool bar group.
        /// </summary>
        public unsafe void RegisterInteractionModes()
        {
            InteractionModeService modes = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
            ToolBarService toolBar = ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>();
            // If either service is missing, no mode is registered.
            if (modes == null || toolBar == null)
                return;

            object renderForm = ToolFramework.Instance.RenderForm;
            // Select is registered as the default mode, and the other modes join the "General"
            // group.
            modes.RegisterDefault(new SelectInteractionMode(new MSelectGizmo(), renderForm), toolBar);
            modes.Register(new TranslateInteractionMode(new MTranslateGizmo(), renderForm), "General", toolBar);
            modes.Register(new RotateInteractionMode(new MRotateGizmo(), renderForm), "General", toolBar);

            // The scale gizmo and the three shape gizmos take the native game render view; the
            // select, translate and rotate gizmos do not.
            ls.GameRenderView* renderView = Module1.GetGameRenderView();
            modes.Register(new ScaleInteractionMode(new MScaleGizmo(renderView), renderForm), "General", toolBar);

            ShapeEditInteractionMode shapeEdit = new ShapeEditInteractionMode(renderForm);
            // Besides its shape gizmo, each shape mode gets its own translate gizmo as its edit
            // gizmo.
            IShapeEditInteractionMode[] shapeModes =
            {
                new BoxEditInteractionMode(new MBoxGizmo(renderView), new MTranslateGizmo(), renderForm),
                new SphereEditInteractionMode(new MSphereGizmo(renderView), new MTranslateGizmo(), renderForm),
                new CylinderEditInteractionMode(new MCylinderGizmo(renderView), new MTranslateGizmo(), renderForm),
            };
            foreach (IShapeEditInteractionMode shapeMode in shapeModes)
            {
                // Each shape mode is linked to the shape edit mode in both directions before the
                // shape edit mode itself is registered with the service.
                shapeMode.SetParentMode(shapeEdit);
                shapeEdit.RegisterShapeInteractionMode(shapeMode);
            }
            modes.Register(shapeEdit, "General", toolBar);
        }
    }
}
