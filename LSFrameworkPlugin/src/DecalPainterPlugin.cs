/*
 * A plugin that, at Start, hooks the decal manager's removal and property-change events, adds a
 * toolbar button and a single hidden panel, and joins the TickService so the painted-decal manager
 * is updated every tick. It queues painted decals whose transform changes while painting is
 * inactive. The queued decals are regenerated on mouse-up, and the queue is emptied on the next
 * mouse-down and on level unload. Level events go to the panel first and then to the painted-decal
 * manager. A control-scheme key regenerates the painted decals that are currently selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using EditorFramework.MVVM.ViewModels;

using BelraLor;
using BelraLor.Commands;
using BelraLor.Controls;

using LSFrameworkPluginCSharp;

using AlnoTix;


using MaterialDesc = LSFrameworkPluginCSharp.MaterialDesc;
using PropertyChangedEventArgs = AlnoTix.PropertyChangedEventArgs;

namespace DortaLor
{
    #pragma warning disable 1591
    public class DecalPainterPlugin : IPlugin, IUpdateable
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            // The event subscriptions come before RegisterPanel, and the panel is created before
            // ticking starts. If there is no TickService, Update is never driven from here.
            MDecalManager mDecalManager = MDecalManager.Instance;
            mDecalManager.ObjectRemoved         += DecalEntityRemoved;
            mDecalManager.ObjectPropertyChangedEvent          += DecalEntityChanged;

            this.RegisterPanel();
            TickService service = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (service != null)
                service.AddUpdateableObject(this);

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnGamePaused(object sender, EventArgs e) { }

        public override void OnGameExits(object sender, EventArgs e) { }

        public override void OnLevelStarted(object sender, EventArgs e)
        {
            PanelService service = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (service != null)
            {
                var panel = service.GetPanel<DecalPainterPanel>();
                if (panel != null)
                    panel.OnLevelStarted();
            }

            var painter = MPaintedDecalManager.Instance;
            if(painter != null)
                painter.OnLevelStarted();
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            // The queue is emptied first, so decals from the unloaded level cannot be regenerated
            // on a later mouse-up.
            m_CurrentlyTransformingDecals.Clear();
            PanelService service = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (service != null)
            {
                var panel = service.GetPanel<DecalPainterPanel>();
                if (panel != null)
                    panel.OnLevelUnloaded();
            }

            var painter = MPaintedDecalManager.Instance;
            if(painter != null)
                painter.OnLevelUnloaded();
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // The key is read from the current control scheme on every key press, so changes to
            // the scheme take effect at once.
            if (e.KeyCode == ToolFramework.Instance.CurrentControlScheme.RegeneratePaintedDecal)
                RegenerateSelectedDecal();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool MouseUp(object sender, MouseEventArgs e)
        {
            var painter = MPaintedDecalManager.Instance;
            // Regenerates every decal queued since the last mouse-down. The set is not emptied
            // here, so one press, drag and release regenerates each moved decal once.
            foreach(var decal in m_CurrentlyTransformingDecals)
            {
                painter.RegenerateDecal(decal.DecalUUID);
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            // Starts a new gesture by dropping the decals queued during the previous one.
            m_CurrentlyTransformingDecals.Clear();
            return false;
        }

        public void DecalEntityRemoved(object sender, RemovedObjectEventArgs e)
        {
            // After any decal object is removed, the panel's counts are refreshed if the panel
            // exists.
            var charPanel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel<DecalPainterPanel>();
            if (charPanel != null)
                charPanel.UpdateMemoryInfo();
        }

        public void DecalEntityChanged(object sender, PropertyChangedEventArgs e)
        {
            var charPanel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel<DecalPainterPanel>();
            // This runs only when the painting mode is missing or inactive, so changes made by
            // painting itself are not queued. For example, dragging a painted decal with the
            // transform gizmo raises several TransformProp changes; the decal is queued once and
            // regenerated at mouse-up.
            if (charPanel != null && (charPanel.GetInteractionMode() == null || charPanel.GetInteractionMode().IsActive == false))
            {
                charPanel.UpdateMemoryInfo();

                // Check if this is a transform change
                if (e.m_PropertyName == "TransformProp")
                {
                    // Add any painted decals to be updated on mouseup
                    MDecal decal = (MDecal)e.m_Source;
                    // Only decals with a non-empty DecalUUID are queued. The HashSet already rejects
                    // duplicates, so the Contains check only saves a second lookup.
                    if (null != decal && null != decal.DecalUUID && decal.DecalUUID.Length > 0 && !m_CurrentlyTransformingDecals.Contains(decal))
                    {
                        m_CurrentlyTransformingDecals.Add(decal);
                    }
                }
            }
        }

        // PLUGIN LOGIC

        private readonly HashSet<MDecal> m_CurrentlyTransformingDecals = new HashSet<MDecal>();

        // GENERAL LOGIC

        public void RegisterPanel()
        {
            // The icon comes from the embedded "LSFrameworkPlugin.Icons" resource, and the button
            // runs CreatePanel. The button goes into the "Paint" toolbar group.
            ToolButtonViewModel toolButton = new ToolButtonViewModel();
            var manager = new System.Resources.ResourceManager(
                "LSFrameworkPlugin.Icons",
                Assembly.GetExecutingAssembly());
            toolButton.SetImageSource((Bitmap)manager.GetObject("DecalPainter"));
            toolButton.Command = new DelegateCommand(CreatePanel);
            toolButton.ToolTipText = "Decal Painter Panel";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(toolButton, "Paint");

            PanelService service = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (service != null)
            {
                // The one panel instance is created here, docked left and hidden; CreatePanel
                // later finds this same instance through GetPanel.
                DecalPainterPanel panel = new DecalPainterPanel();
                service.AddPanel(panel, EDockState.DockLeft);
                service.Hide(panel);
            }
        }

        /// <summary>
        /// Shows and activates the existing panel. If it was never registered, nothing happens.
        /// </summary>
        public void CreatePanel(object sender)
        {
            var panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                var charPanel = panelService.GetPanel<DecalPainterPanel>();
                if (charPanel != null)
                {
                    panelService.Show(charPanel);
                    panelService.Activate(charPanel);
                }
            }
        }

        /// <summary>
        /// Forwards each tick's time values to the painted-decal manager.
        /// </summary>
        public virtual void Update(double currentTime, float deltaTime)
        {
            MPaintedDecalManager mDecalManager = MPaintedDecalManager.Instance;
            mDecalManager.Update(currentTime, deltaTime);
        }

        private void RegenerateSelectedDecal()
        {
            // Regenerates each painted decal in the current selection, each one once.
            var decals = GetSelectedPaintedDecals();
            var painter = MPaintedDecalManager.Instance;
            foreach(var decal in decals)
            {
                painter.RegenerateDecal(decal.DecalUUID);
            }
        }

        /// <summary>
        /// Walks the selection by index and keeps only MDecal entities with a non-empty DecalUUID.
        /// Collecting them in a HashSet merges any repeated entries.
        /// </summary>
        private HashSet<MDecal> GetSelectedPaintedDecals()
        {
            SelectionSet currentSelection = SelectionManager.Instance.CurrentSelection;
            int length = currentSelection.Count;
            var decals = new HashSet<MDecal>();
            for (int i = 0; i < length; ++i)
            {
                Entity entity = currentSelection[i] as Entity;
                if(entity != null)
                {
                    MDecal decal = entity as MDecal;
                    if (null != decal && null != decal.DecalUUID && decal.DecalUUID.Length > 0)
                    {
                        decals.Add(decal);
                    }
                }
            }
            return decals;
        }
    }
}
