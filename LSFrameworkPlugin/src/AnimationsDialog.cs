/*
 * Hosts the docked window that groups the panels for browsing, previewing and inspecting the
 * animations of one visual resource, and for wiring transitions between them. GetInstance creates
 * one shared dialog. LoadVisual shows the panels, loads a resource by id and brings the window
 * forward. Each panel is found by name through the framework's PanelService and cached in a field;
 * the Create methods build and register a panel when it is missing or disposed, and the Hide
 * methods detach it from the dock panel. Load clears the previous state, switches the preview to
 * the new resource, groups its animations by tab for the list panel and rebuilds the transition
 * grid from the checked names.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Messaging;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using AlnoTix;

namespace DortaLor
{
    public partial class AnimationsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared dialog returned by GetInstance. Release sets it back to null, so the next
        /// GetInstance call after disposal builds a new dialog.
        /// </summary>
        public static AnimationsDialog m_Instance = null;

        /// <summary>
        /// Resource currently loaded; Load sets it and Unload clears it. The transition getters and
        /// setters read its Transitions directly, so a resource must be loaded before they are
        /// called.
        /// </summary>
        private VisualResource                                          m_VisualResource = null;

        /// <summary>
        /// Type string of the loaded animation bank. It is stored even when empty, and
        /// LoadAnimations passes it to the template manager to get the descriptions for that type.
        /// </summary>
        private string                                                  m_AnimationListType = null;
        /// <summary>
        /// Name from the last InspectAnimation call that found its animation. The parameterless
        /// InspectAnimation and InspectTextKey(null) use it to show that animation again.
        /// </summary>
        private string                                                  m_InspectedAnimation = null;
        /// <summary>
        /// Animations of the loaded resource grouped by tab id, each list sorted after it is
        /// filled. The same dictionary object is kept for the dialog's lifetime and is only
        /// cleared.
        /// </summary>
        private Dictionary<string, List<CompactAnimationData>>          m_AllAnimationNames;
        /// <summary>
        /// Bank animation names that match a simple name in the template descriptions for the bank
        /// type. A name is added once for each tab entry that carries it.
        /// </summary>
        private List<string>                                            m_DefinedAnimationNames;
        /// <summary>
        /// Names checked for the transition grid. LoadTransitions sorts it in place, and Load
        /// empties it for each resource it loads.
        /// </summary>
        private List<string>                                            m_SelectedAnimationNames;

        /// <summary>
        /// Cached panel references, filled by the Get methods or the Create methods. A cached
        /// reference is returned even after its panel is disposed, so every use also tests
        /// IsDisposed.
        /// </summary>
        private AnimationListPanel                                      m_AnimationsListPanel = null;
        private AnimationPropertyPanel                                  m_AnimationPropertyPanel = null;
        private AnimationPreviewToolPanel                               m_AnimationPreviewToolPanel = null;
        private TransitionGridPanel                                     m_TransitionGridPanel = null;
        private AnimationPreviewPanel                                   m_AnimationPreviewPanel = null;

        private System.ComponentModel.Container                         components = null;
        private WeifenLuo.WinFormsUI.Docking.DockPanel                  dockPanel;
        
        private bool                                                    m_bUpdateCode = true;

        public AnimationsDialog()
        {
            InitializeComponent();

            // Replaces the DockingWindow style set in InitializeComponent with DockingSdi, so it
            // must run after InitializeComponent.
            if (null != dockPanel)
                dockPanel.DocumentStyle = DocumentStyle.DockingSdi;

            // These collections are created only here and are never reassigned, so the references
            // given to the list panel and returned by AllAnimationNames stay the same objects.
            m_AllAnimationNames = new Dictionary<string, List<CompactAnimationData>>();
            m_DefinedAnimationNames = new List<string>();
            m_SelectedAnimationNames = new List<string>();
        }

        public void CreatePreviewPanel()
        {
            // The assignment inside the condition refreshes the cached field from the
            // PanelService. A new panel is built only when the lookup gives null or a disposed
            // panel.
            if ((null == (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) || (m_AnimationPreviewPanel.IsDisposed))
            {
                m_AnimationPreviewPanel = new AnimationPreviewPanel(this);
                // Besides registering with the PanelService, the preview panel is added to the
                // TickService as an updateable object. The other panels are not added there.
                m_AnimationPreviewPanel.OnCustomVisualChange += new CustomVisualChangeEventHandler(OnCustomVisualChangeHandler);
                ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)))).AddPanel(m_AnimationPreviewPanel);

                ((TickService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(TickService)))).AddUpdateableObject(m_AnimationPreviewPanel);
            }

            // Whether the panel was reused or created, it is docked as the document area of this
            // dialog's dock panel.
            m_AnimationPreviewPanel.Show(dockPanel, DockState.Document, false);
        }

        public void CreatePreviewToolPanel()
        {
            // Same find-or-create pattern as the preview panel, without the event hookup or
            // TickService registration. The tool panel is docked at the top.
            if ((null == (m_AnimationPreviewToolPanel = GetAnimationPreviewToolPanel())) || (m_AnimationPreviewToolPanel.IsDisposed))
            {
                m_AnimationPreviewToolPanel = new AnimationPreviewToolPanel(this);
                ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)))).AddPanel(m_AnimationPreviewToolPanel);
            }

            m_AnimationPreviewToolPanel.Show(dockPanel, DockState.DockTop, false);
        }

        public void CreateListPanel()
        {
            // Find-or-create for the list panel, docked on the left. LoadAnimations uses this
            // cached field directly, so it needs this method to have run first.
            if ((null == (m_AnimationsListPanel = GetAnimationsListPanel())) || (m_AnimationsListPanel.IsDisposed))
            {
                m_AnimationsListPanel = new AnimationListPanel(this);
                ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)))).AddPanel(m_AnimationsListPanel);
            }

            m_AnimationsListPanel.Show(dockPanel, DockState.DockLeft, false);
        }

        public void CreatePropertyPanel()
        {
            // Find-or-create for the property panel, docked on the right.
            if ((null == (m_AnimationPropertyPanel = GetAnimationPropertyPanel())) || (m_AnimationPropertyPanel.IsDisposed))
            {
                m_AnimationPropertyPanel = new AnimationPropertyPanel(this);
                ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)))).AddPanel(m_AnimationPropertyPanel);
            }

            m_AnimationPropertyPanel.Show(dockPanel, DockState.DockRight, false);
        }

        public void CreateGridPanel()
        {
            // Unlike the other Create methods, this looks up the grid panel inline rather than
            // through GetTransitionGridPanel, so SetParent is not called on a reused panel here.
            // Without a PanelService nothing is created or shown.
            PanelService panelService = ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))));
            if (null != panelService)
            {
                if ((null == (m_TransitionGridPanel = ((TransitionGridPanel)(panelService.GetPanel("TransitionGridPanel"))))) || (m_TransitionGridPanel.IsDisposed))
                {
                    m_TransitionGridPanel = new TransitionGridPanel(this);
                    panelService.AddPanel(m_TransitionGridPanel);
                }

                m_TransitionGridPanel.Show(dockPanel, DockState.DockBottom, false);
            }
        }

        /// <summary>
        /// Builds or reuses every panel and docks it. LoadAnimations does nothing unless the list
        /// panel field is live, and Load(Guid) needs a live preview panel, so this has to run
        /// before loading.
        /// </summary>
        public void ShowPanels()
        {
            CreatePreviewPanel();
            CreatePreviewToolPanel();
            CreatePropertyPanel();
            CreateListPanel();
            CreateGridPanel();
        }

        public void HidePreviewPanel()
        {
            // Hide followed by clearing DockPanel detaches the panel from this dialog. The panel
            // object is not disposed, so a later Create call finds it and docks it again.
            if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                m_AnimationPreviewPanel.Hide();
                m_AnimationPreviewPanel.DockPanel = null;
            }
        }

        public void HidePreviewToolPanel()
        {
            if ((null != (m_AnimationPreviewToolPanel = GetAnimationPreviewToolPanel())) && (!m_AnimationPreviewToolPanel.IsDisposed))
            {
                m_AnimationPreviewToolPanel.Hide();
                m_AnimationPreviewToolPanel.DockPanel = null;
            }
        }

        public void HideListPanel()
        {
            if ((null != (m_AnimationsListPanel = GetAnimationsListPanel())) && (!m_AnimationsListPanel.IsDisposed))
            {
                m_AnimationsListPanel.Hide();
                m_AnimationsListPanel.DockPanel = null;
            }
        }

        public void HidePropertyPanel()
        {
            if ((null != (m_AnimationPropertyPanel = GetAnimationPropertyPanel())) && (!m_AnimationPropertyPanel.IsDisposed))
            {
                m_AnimationPropertyPanel.Hide();
                m_AnimationPropertyPanel.DockPanel = null;
            }
        }

        public void HideGridPanel()
        {
            if ((null != (m_TransitionGridPanel = GetTransitionGridPanel())) && (!m_TransitionGridPanel.IsDisposed))
            {
                m_TransitionGridPanel.Hide();
                m_TransitionGridPanel.DockPanel = null;
            }
        }

        /// <summary>
        /// Hides the panels in a different order from ShowPanels, then calls Unload. Unload still
        /// finds each panel through its Get method, so it can clear the preview visuals and the
        /// list.
        /// </summary>
        public void HidePanels()
        {
            HidePreviewPanel();
            HidePropertyPanel();
            HideListPanel();
            HideGridPanel();
            HidePreviewToolPanel();

            Unload();
        }

        public void Load(VisualResource visualResource)
        {
            // A null argument only clears this field. The panels keep whatever they were showing.
            m_VisualResource = visualResource;

            if (null != visualResource)
            {
                // Reload also runs through here, so reloading the same resource empties the grid
                // selection too.
                m_SelectedAnimationNames.Clear();

                UnloadAnimations();
                UnloadTransitions();

                // The preview switches to the new resource before the animations are read. A
                // missing or disposed preview panel is skipped, and loading continues.
                if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
                    m_AnimationPreviewPanel.SwitchActiveVisual(visualResource);

                // LoadAnimations returns false when the list panel is not live, the bank is null,
                // the type is empty, or an animation has no tab id. In those cases the grid stays
                // empty from UnloadTransitions and no repaint is forced.
                if (LoadAnimations(visualResource))
                {
                    LoadTransitions(visualResource);
                    Invalidate();
                    Refresh();
                }
            }
        }

        public void Load(Guid uuid)
        {
            // Nothing happens without a live preview panel. The resource is cast with as, so a
            // resource that is not a VisualResource reaches Load as null and only clears
            // m_VisualResource.
            if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                if (null != ResourceManager.Instance.GetResource(uuid))
                {
                    VisualResource visualResource = ResourceManager.Instance.GetResource(uuid) as VisualResource;
                    Load(visualResource);
                }
            }
        }

        public void Unload()
        {
            // The preview drops its active and grid visuals before m_VisualResource is cleared.
            // The list, the grid and the property panel are then emptied by the two unload calls.
            if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                m_AnimationPreviewPanel.RemoveActiveVisual();
                m_AnimationPreviewPanel.RemoveGridVisual();
            }

            m_VisualResource = null;

            UnloadAnimations();
            UnloadTransitions();

            Invalidate();
            Refresh();
        }

        public bool LoadAnimations(VisualResource visualResource)
        {
            // Reads the cached list panel field without a lookup, so a Create or Get call must
            // already have set it.
            if ((null != m_AnimationsListPanel) && (!m_AnimationsListPanel.IsDisposed))
            {
                AnimationBank animationBank = visualResource.AnimBank;
                if (null != animationBank)
                {
                    string type = animationBank.Type;
                    m_AnimationListType = type;

                    if (!string.IsNullOrEmpty(type))
                    {
                        // The loop runs over a new list built from the bank's animations rather
                        // than over the bank's own collection.
                        List<Animation> animations = new List<Animation>(animationBank.Animations.GetRange(0, animationBank.Animations.Count));
                        // The dictionary is cleared here, but m_DefinedAnimationNames is not. Its
                        // entries are cleared only by UnloadAnimations.
                        m_AllAnimationNames.Clear();

                        foreach (Animation animation in animations)
                        {
                            if (null == animation)
                                continue;

                            CompactAnimationData compactAnimationData = new CompactAnimationData();
                            compactAnimationData.AnimationName = animation.Name;
                            compactAnimationData.LayerId = animation.LayerId;

                            // An animation without a tab id stops the whole load after an error
                            // message. The dictionary keeps the tabs filled so far, and the list
                            // panel is not updated.
                            if (null == animation.TabId)
                            {
                                ((ErrorService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService)))).Msg("Please reopen the resource before loading the animations.");
                                return false;
                            }

                            // Groups entries by tab id in bank order. For example, A on tab x, B
                            // on tab y and C on tab x give {x: [A, C], y: [B]} before sorting.
                            if (!m_AllAnimationNames.ContainsKey(animation.TabId))
                                m_AllAnimationNames.Add(animation.TabId, new List<CompactAnimationData>());
                            m_AllAnimationNames[animation.TabId].Add(compactAnimationData);
                        }

                        List<AnimationDescription> animationDescriptions = FrameworkPlugin.TemplateManager.BuildAnimationListForType(m_AnimationListType, m_VisualResource);
                        foreach (KeyValuePair<string, List<CompactAnimationData>> keyValuePair in m_AllAnimationNames)
                        {
                            // Each tab's list is sorted in place with CompactAnimationData's
                            // default ordering before any name is matched or handed to the panel.
                            keyValuePair.Value.Sort();

                            foreach (CompactAnimationData compactAnimationData in keyValuePair.Value)
                            {
                                // An entry counts as defined when any description's simple name
                                // equals its animation name. The inner loop keeps scanning after a
                                // match, and a name found on two tabs is added twice.
                                bool defined = false;
                                foreach (AnimationDescription animationDescription in animationDescriptions)
                                {
                                    if (animationDescription.m_SimpleName == compactAnimationData.AnimationName)
                                        defined = true;
                                }

                                if (defined)
                                    m_DefinedAnimationNames.Add(compactAnimationData.AnimationName);
                            }
                        }

                        // Gives the panel the grouped names and the current selection list. On a
                        // fresh Load, the selection list has just been emptied.
                        m_AnimationsListPanel.SetAnimationsList(m_AllAnimationNames, m_SelectedAnimationNames);
                        return true;
                    }
                }
            }
            return false;
        }

        public void UnloadAnimations()
        {
            // The name collections are cleared only when a live list panel is found. Otherwise
            // they keep the previous resource's names.
            if ((null != (m_AnimationsListPanel = GetAnimationsListPanel())) && (!m_AnimationsListPanel.IsDisposed))
            {
                m_AnimationsListPanel.RemoveAll();
                m_AllAnimationNames.Clear();
                m_DefinedAnimationNames.Clear();
            }
        }

        public void UnloadTransitions()
        {
            if ((null != (m_TransitionGridPanel = GetTransitionGridPanel())) && (!m_TransitionGridPanel.IsDisposed))
            {
                // Null arguments make BuildGrid produce an empty grid. The following
                // InspectTransition call with a null resource passes null to the property panel,
                // clearing what it shows.
                m_TransitionGridPanel.BuildGrid(null, null);
            }

            InspectTransition(null, null, null);
        }

        public void LoadTransitions(VisualResource visualResource)
        {
            if ((null != (m_TransitionGridPanel = GetTransitionGridPanel())) && (!m_TransitionGridPanel.IsDisposed))
            {
                // Sorting makes the grid's row and column order follow the names rather than the
                // order they were checked. The grid reads m_VisualResource, which must be set
                // whenever a live grid panel exists.
                m_SelectedAnimationNames.Sort();
                m_TransitionGridPanel.BuildGrid(m_SelectedAnimationNames, m_VisualResource.Transitions.Transitions);
            }
        }

        public void UpdateTransitions()
        {
            if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                // Only asks the preview panel to rebuild its own transition grid. The dialog's
                // grid panel is left as it is.
                m_AnimationPreviewPanel.RebuildNativeTransitionGrid();
            }
        }

        public void RefreshTransitions(string fromName, string toName)
        {
            // Rebuilds the grid from the current selection, then shows the given transition in the
            // property panel again.
            LoadTransitions(m_VisualResource);
            InspectTransition(m_VisualResource, fromName, toName);
        }

        public Animation InspectAnimation(VisualResource visualResource, string animationName)
        {
            Animation result = null;
            // Returns null whenever the property panel is missing or disposed, even if the
            // animation exists.
            if ((null != (m_AnimationPropertyPanel = GetAnimationPropertyPanel())) && (!m_AnimationPropertyPanel.IsDisposed))
            {
                if (null != visualResource)
                {
                    List<Animation> al = new List<Animation>();
                    AnimationBank animationBank = visualResource.AnimBank;
                    // Looks the name up in a copy of the bank's animation list. When nothing
                    // matches, the property panel and m_InspectedAnimation keep their previous
                    // values.
                    al.AddRange(animationBank.Animations.GetRange(0, animationBank.Animations.Count));
                    if (null != (result = Animation.GetAnimation(al, animationName)))
                    {
                        m_InspectedAnimation = animationName;

                        m_AnimationPropertyPanel.InspectAnimation(result);
                    }
                }
            }
            return result;
        }

        public Animation InspectAnimation()
        {
            // Inspects again using the current resource and the name remembered by the last
            // successful inspection.
            return InspectAnimation(m_VisualResource, m_InspectedAnimation);
        }

        public Transition InspectTransition(VisualResource visualResource, string fromName, string toName)
        {
            Transition result = null;
            if ((null != (m_AnimationPropertyPanel = GetAnimationPropertyPanel())) && (!m_AnimationPropertyPanel.IsDisposed))
            {
                // The argument is used only as a null check. The lookup itself uses
                // m_VisualResource, so both must refer to a loaded resource.
                if (null != visualResource)
                {
                    result = m_VisualResource.Transitions.GetTransition(fromName, toName);
                }

                // The property panel is updated even when result is null, so a null resource or a
                // missing pair clears the panel.
                m_AnimationPropertyPanel.InspectTransition(result);
            }

            return result;
        }

        public void InspectTextKey(AnimationPreviewTextkeyControl dataTemplate)
        {
            if ((null != ((m_AnimationPropertyPanel = GetAnimationPropertyPanel()))) && (!m_AnimationPropertyPanel.IsDisposed))
            {
                // A non-null text key is shown directly. A null one makes the property panel fall
                // back to the last inspected animation.
                if (null != dataTemplate)
                {
                    m_AnimationPropertyPanel.InspectTextKey(dataTemplate);
                }
                else
                {
                    InspectAnimation(m_VisualResource, m_InspectedAnimation);
                }
            }
        }

        public void PlayAnimation(string animationName)
        {
            // With a live preview, the animation is first shown in the property panel and then
            // played. Without a live preview, neither step happens.
            if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                InspectAnimation(m_VisualResource, animationName);
                m_AnimationPreviewPanel.PlayAnimation(animationName);
            }
        }

        public void PlayTransition(string fromName, string toName)
        {
            // The list selection is cleared even when no preview panel exists.
            if ((null != (m_AnimationsListPanel = GetAnimationsListPanel())) && (!m_AnimationsListPanel.IsDisposed))
            {
                m_AnimationsListPanel.Deselect();
            }

            if ((null != (m_AnimationPreviewPanel = GetAnimationPreviewPanel())) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                // Whatever InspectTransition returns is played, including null when the property
                // panel is missing or the pair has no transition.
                Transition transition = InspectTransition(m_VisualResource, fromName, toName);
                m_AnimationPreviewPanel.PlayTransition(transition);
            }
        }

        public void IncludeAnimationInTransitionGrid(string animationName, bool @checked)
        {
            // Keeps the selection free of duplicates. Unchecking a name that is not selected
            // changes nothing, but the grid is rebuilt on every call.
            if (@checked)
            {
                if (!m_SelectedAnimationNames.Contains(animationName))
                    m_SelectedAnimationNames.Add(animationName);
            }
            else if (m_SelectedAnimationNames.Contains(animationName))
                m_SelectedAnimationNames.Remove(animationName);

            LoadTransitions(m_VisualResource);
        }

        public void RemoveAllAnimationsInTransitionGrid()
        {
            // Empties the selection, so the rebuilt grid has no rows or columns.
            m_SelectedAnimationNames.Clear();

            LoadTransitions(m_VisualResource);
        }

        public ETransitionType GetTransitionType(string fromName, string toName)
        {
            // This method and the three setters below hand the call straight to the loaded
            // resource's transitions, and need a resource to be loaded.
            return m_VisualResource.Transitions.GetTransitionType(fromName, toName);
        }

        public void SetTransitionDuration(string fromName, string toName, double duration)
        {
            m_VisualResource.Transitions.SetTransitionDuration(fromName, toName, duration);
        }

        public void SetTransitionOffset(string fromName, string toName, double offset)
        {
            m_VisualResource.Transitions.SetTransitionOffset(fromName, toName, offset);
        }

        public void SetTransitionCurve(string fromName, string toName, ETransitionCurve transitionCurve)
        {
            m_VisualResource.Transitions.SetTransitionCurve(fromName, toName, transitionCurve);
        }

        public void UpdateChain(TransitionChain transitionChain)
        {
            // A null chain is ignored. Otherwise the chained animations are stored for the chain's
            // from/to pair.
            if (null != transitionChain)
            {
                m_VisualResource.Transitions.SetTransitionChainData(transitionChain.From, transitionChain.To, transitionChain.ChainedAnimations);
            }
        }

        public void DoPropertyPanelAction()
        {
            if ((null != (m_AnimationPropertyPanel = GetAnimationPropertyPanel())) && (!m_AnimationPropertyPanel.IsDisposed))
            {
                // Runs the property panel's button action with a null argument, only when that
                // panel is live.
                m_AnimationPropertyPanel.DoPropertyButtonClicked(null);
            }
        }

        public void OnCustomVisualChangeHandler()
        {
        }

        public Dictionary<string, List<CompactAnimationData>> AllAnimationNames()
        {
            // Returns the dictionary itself, so callers see later Clear calls and refills.
            return m_AllAnimationNames;
        }

        public TransitionGridPanel GetTransitionGridPanel()
        {
            // The PanelService lookup happens only while the field is null. A cached panel is
            // returned even after disposal, and a panel registered under that name with another
            // type throws InvalidCastException on the cast.
            if (null == m_TransitionGridPanel)
            {
                PanelService panelService = ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))));
                if (null != panelService)
                {
                    m_TransitionGridPanel = ((TransitionGridPanel)(panelService.GetPanel("TransitionGridPanel")));
                }
            }

            // SetParent runs on every call while the panel is live, linking a panel found through
            // the service back to this dialog.
            if ((null != m_TransitionGridPanel) && (!m_TransitionGridPanel.IsDisposed))
            {
                m_TransitionGridPanel.SetParent(this);
            }

            return m_TransitionGridPanel;
        }

        /// <summary>
        /// Same lookup-and-reparent pattern for the list panel registered as AnimationListPanel.
        /// </summary>
        public AnimationListPanel GetAnimationsListPanel()
        {
            if (null == m_AnimationsListPanel)
            {
                PanelService panelService = ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))));
                if (null != panelService)
                {
                    m_AnimationsListPanel = ((AnimationListPanel)(panelService.GetPanel("AnimationListPanel")));
                }
            }

            if ((null != m_AnimationsListPanel) && (!m_AnimationsListPanel.IsDisposed))
            {
                m_AnimationsListPanel.SetParent(this);
            }

            return m_AnimationsListPanel;
        }

        /// <summary>
        /// Same lookup-and-reparent pattern for the preview panel. Load(Guid), Unload and the play
        /// methods all go through here.
        /// </summary>
        public AnimationPreviewPanel GetAnimationPreviewPanel()
        {
            if (null == m_AnimationPreviewPanel)
            {
                PanelService panelService = ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))));
                if (null != panelService)
                {
                    m_AnimationPreviewPanel = ((AnimationPreviewPanel)(panelService.GetPanel("AnimationPreviewPanel")));
                }
            }

            if ((null != m_AnimationPreviewPanel) && (!m_AnimationPreviewPanel.IsDisposed))
            {
                m_AnimationPreviewPanel.SetParent(this);
            }

            return m_AnimationPreviewPanel;
        }

        /// <summary>
        /// Same lookup-and-reparent pattern for the preview tool panel.
        /// </summary>
        public AnimationPreviewToolPanel GetAnimationPreviewToolPanel()
        {
            if (null == m_AnimationPreviewToolPanel)
            {
                PanelService panelService = ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))));
                if (null != panelService)
                {
                    m_AnimationPreviewToolPanel = ((AnimationPreviewToolPanel)(panelService.GetPanel("AnimationPreviewToolPanel")));
                }
            }

            if ((null != m_AnimationPreviewToolPanel) && (!m_AnimationPreviewToolPanel.IsDisposed))
            {
                m_AnimationPreviewToolPanel.SetParent(this);
            }

            return m_AnimationPreviewToolPanel;
        }

        /// <summary>
        /// Same lookup-and-reparent pattern for the property panel used by the Inspect methods.
        /// </summary>
        public AnimationPropertyPanel GetAnimationPropertyPanel()
        {
            if (null == m_AnimationPropertyPanel)
            {
                PanelService panelService = ((PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))));
                if (null != panelService)
                {
                    m_AnimationPropertyPanel = ((AnimationPropertyPanel)(panelService.GetPanel("AnimationPropertyPanel")));
                }
            }

            if ((null != m_AnimationPropertyPanel) && (!m_AnimationPropertyPanel.IsDisposed))
            {
                m_AnimationPropertyPanel.SetParent(this);
            }

            return m_AnimationPropertyPanel;
        }

        public VisualResource GetVisualResource()
        {
            return m_VisualResource;
        }

        /// <summary>
        /// Creates the dialog on first use. Release resets m_Instance on disposal, so a later call
        /// returns a new dialog.
        /// </summary>
        public static AnimationsDialog GetInstance()
        {
            if (null == m_Instance)
            {
                m_Instance = new AnimationsDialog();
            }

            return m_Instance;
        }

        /// <summary>
        /// Creates the dock panel that fills the client area, applies the VS2015 light theme and
        /// hooks FormClosing. The constructor then replaces the DocumentStyle set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.SuspendLayout();
            // 
            // dockPanel
            // 
            this.dockPanel.ActiveAutoHideContent = null;
            this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanel.Location = new System.Drawing.Point(0, 0);
            this.dockPanel.Name = "dockPanel";
            this.dockPanel.Size = new System.Drawing.Size(1309, 872);
            DockPanelSkin dps = new DockPanelSkin();
            AutoHideStripSkin ahs = new AutoHideStripSkin();
            DockPanelGradient ahsg = new DockPanelGradient();
            ahsg.StartColor = System.Drawing.SystemColors.ControlLight;
            ahsg.EndColor   = System.Drawing.SystemColors.ControlLight;
            ahs.DockStripGradient = ahsg;
            TabGradient ahtg = new TabGradient();
            ahtg.StartColor = System.Drawing.SystemColors.Control;
            ahtg.EndColor   = System.Drawing.SystemColors.Control;
            ahtg.TextColor  = System.Drawing.SystemColors.ControlDarkDark;
            ahs.TabGradient = ahtg;
            ahs.TextFont = new System.Drawing.Font("Segoe UI", 9f);
            dps.AutoHideStripSkin = ahs;
            DockPaneStripSkin dpss = new DockPaneStripSkin();
            DockPaneStripGradient dpsg = new DockPaneStripGradient();
            TabGradient tg = new TabGradient();
            tg.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tg.EndColor   = System.Drawing.SystemColors.ControlLightLight;
            tg.TextColor  = System.Drawing.SystemColors.ControlText;
            dpsg.ActiveTabGradient = tg;
            DockPanelGradient dpg = new DockPanelGradient();
            dpg.StartColor = System.Drawing.SystemColors.Control;
            dpg.EndColor   = System.Drawing.SystemColors.Control;
            dpsg.DockStripGradient = dpg;
            tg = new TabGradient();
            tg.StartColor = System.Drawing.SystemColors.ControlLight;
            tg.EndColor   = System.Drawing.SystemColors.ControlLight;
            tg.TextColor  = System.Drawing.SystemColors.ControlText;
            dpsg.InactiveTabGradient = tg;
            dpss.DocumentGradient = dpsg;
            dpss.TextFont = new System.Drawing.Font("Segoe UI", 9f);
            DockPaneStripToolWindowGradient dpstwg = new DockPaneStripToolWindowGradient();
            TabGradient tabGradient = new TabGradient();
            tabGradient.StartColor =  System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient.EndColor =  System.Drawing.SystemColors.ActiveCaption;
            tabGradient.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dpstwg.ActiveCaptionGradient = tabGradient;
            tabGradient = new TabGradient();
            tabGradient.StartColor =  System.Drawing.SystemColors.Control;
            tabGradient.EndColor =  System.Drawing.SystemColors.Control;
            tabGradient.TextColor =  System.Drawing.SystemColors.ControlText;
            dpstwg.ActiveTabGradient = tabGradient;
            dpg = new DockPanelGradient();
            dpg.StartColor =  System.Drawing.SystemColors.ControlLight;
            dpg.EndColor =  System.Drawing.SystemColors.ControlLight;
            dpstwg.DockStripGradient = dpg;
            tabGradient = new TabGradient();
            tabGradient.StartColor =  System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient.EndColor =  System.Drawing.SystemColors.InactiveCaption;
            tabGradient.LinearGradientMode =  System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient.TextColor =  System.Drawing.SystemColors.InactiveCaptionText;
            dpstwg.InactiveCaptionGradient = tabGradient;
            tabGradient = new TabGradient();
            tabGradient.StartColor =  System.Drawing.Color.Transparent;
            tabGradient.EndColor =  System.Drawing.Color.Transparent;
            tabGradient.TextColor =  System.Drawing.SystemColors.ControlDarkDark;
            dpstwg.InactiveTabGradient = tabGradient;
            dpss.ToolWindowGradient = dpstwg;
            dps.DockPaneStripSkin = dpss;
            this.dockPanel.Theme = new VS2015LightTheme();
            this.dockPanel.TabIndex = 0;
            // 
            // AnimationsDialog
            // 
            this.ClientSize = new System.Drawing.Size(1309, 872);
            this.Controls.Add(this.dockPanel);
            this.Name = "AnimationsDialog";
            this.Text = "Animation Preview";
            this.FormClosing += new FormClosingEventHandler(AnimationsDialogFormClosing);
            this.ResumeLayout(false);
        }
        #region FormClosing
        private void AnimationsDialogFormClosing(object obj, FormClosingEventArgs e)
        {
            // When called off the UI thread, the handler runs itself again through Invoke with the
            // same arguments. It then sets Cancel on those same arguments.
            if (InvokeRequired)
            {
                Invoke(new FormClosingEventHandler(AnimationsDialogFormClosing), new object[] { obj, e });
                e.Cancel = true;
            }
            else
            {
                // The panels are detached and the resource is unloaded before the form closes. The
                // panel objects are kept for the next Create calls.
                HidePanels();
                e.Cancel = false; // close the form
            }
        }
        #endregion
        public static void LoadVisual(Guid guid, AnimationsDialog animationDialog, IWin32Window owner)
        {
            // A null dialog is ignored. ShowPanels runs before Load because Load(Guid) does
            // nothing without a live preview panel.
            if (null != animationDialog)
            {
                animationDialog.ShowPanels();
                animationDialog.Load(guid);
                animationDialog.BringToFront();
                // Show and TopMost are applied only when the dialog is hidden. A visible dialog is
                // just brought to the front.
                if (!animationDialog.Visible)
                {
                    animationDialog.Show();
                    animationDialog.TopMost = true;
                }
            }
        }

        public void Reload()
        {
            // Loads the current resource again, which also empties the grid selection. With no
            // resource loaded it only assigns null.
            Load(m_VisualResource);
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release runs inside try so base.Dispose still runs if Release throws.
                try
                {
                    Release();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Drops every panel reference so the dialog no longer holds them. The preview panel first
        /// clears its initial visual resource.
        /// </summary>
        private void Release()
        {
            m_AnimationsListPanel = null;
            m_AnimationPropertyPanel = null;

            if (null != m_AnimationPreviewPanel)
                m_AnimationPreviewPanel.ClearInitialVisualResource();
            m_AnimationPreviewPanel = null;
            m_AnimationPreviewToolPanel = null;
            m_TransitionGridPanel = null;

            if (null != components)
            {
                components.Dispose();
            }

            // Resetting the shared instance makes GetInstance build a new dialog instead of
            // returning this disposed one.
            m_Instance = null;
        }
        #endregion
    }
}
