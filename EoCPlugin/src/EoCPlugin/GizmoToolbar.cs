/*
 * Builds the gizmo dropdown's checkable menu items and two toolbar toggles for trigger visuals,
 * and keeps the per-type menu items in step with the gizmo manager. User clicks on the nine typed
 * items all go through one handler, which reads the item's Tag as the gizmo type and shows or
 * hides that type. The dummy, overhead-text and reference items instead call toggle methods on
 * their managers. In the other direction, the constructor subscribes to the gizmo manager's
 * visibility event, and the handler finds the item for that type in the dictionary and sets its
 * check mark, hopping onto the WPF UI thread when needed. The dictionary is only filled by
 * CreateGizmoToggles, so visibility events update nothing until that has run.
 */
using EditorFramework.MVVM.ViewModels;
using AlnoTix;
using System;

using BelraLor.Commands;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;

namespace EoCPlugin {
	public partial class GizmoToolbar {
		/// <summary>
		/// Subscribes to the gizmo manager singleton at construction, before any menu item exists;
		/// until CreateGizmoToggles runs, TryGetValue misses for every type and visibility events
		/// are ignored.
		/// </summary>
		public GizmoToolbar() {
			m_GizmoToggleButtons = new Dictionary<DortaLor.EGizmoType, MenuItemViewModel>();
			DortaLor.MGizmoManager.Instance.GizmoVisibilityChanged += OnGizmoVisibilityChanged;
		}

		/// <summary>
		/// Creates all the gizmo toggle buttons for the left-most button in the Toggle Gizmos toolbar.
		/// </summary>
		/// <param name="owner">The owner of the gizmo buttons (the left-most button).</param>
		public void CreateGizmoToggles(DropDownToolButtonViewModel owner) {
			// Particle gizmos
			m_ParticleGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide particle gizmos",
				IsChecked = true,
				Tag = DortaLor.EGizmoType.cPARTICLE_EFFECT,
				IsCheckable = true,
				Text = "Show/Hide particle gizmos",
			};
			// All nine typed toggles share this handler, which takes the gizmo type from Tag, so
			// any item wired to it must carry an EGizmoType in Tag.
			m_ParticleGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Item Uses gizmos
			m_ItemUsesGizmoToggle = new MenuItemViewModel() {
				ToolTipText  = "Show/Hide item uses gizmos",
				IsChecked    = false,
				Tag          = DortaLor.EGizmoType.cITEM_USES,
				IsCheckable  = true,
				Text         = "Show/Hide item uses gizmos",
			};
			// Of the nine typed toggles, only the item-uses one starts unchecked.
			m_ItemUsesGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Light gizmos
			m_LightGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide light gizmos",
				IsChecked   = true,
				Tag         = DortaLor.EGizmoType.cLIGHT,
				IsCheckable = true,
				Text        = "Show/Hide light gizmos",
			};
			m_LightGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Light probe gizmos
			m_LightProbeGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide light probe gizmos",
				IsChecked = true,
				Tag = DortaLor.EGizmoType.cLIGHT_PROBE,
				IsCheckable = true,
				Text = "Show/Hide light probe gizmos",
			};
			m_LightProbeGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Decal gizmos
			m_DecalGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide decal gizmos",
				IsChecked   = true,
				Tag         = DortaLor.EGizmoType.cDECAL,
				IsCheckable = true,
				Text        = "Show/Hide decal gizmos",
			};
			m_DecalGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Spline gizmos
			m_SplineGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide spline gizmos",
				IsChecked   = true,
				Tag         = DortaLor.EGizmoType.cCATMULL_ROM,
				IsCheckable = true,
				Text        = "Show/Hide spline gizmos",
			};
			m_SplineGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Trigger gizmos
			m_TriggerGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide trigger gizmos",
				IsChecked   = true,
				Tag         = DortaLor.EGizmoType.cTRIGGER,
				IsCheckable = true,
				Text        = "Show/Hide trigger gizmos",
			};
			m_TriggerGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Wall gizmos
			m_WallGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide wall gizmos",
				IsChecked   = true,
				Tag         = DortaLor.EGizmoType.cWALL,
				IsCheckable = true,
				Text        = "Show/Hide wall gizmos",
			};
			m_WallGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Level template dummy gizmos
			m_LevelTemplateDummyGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide level template dummy gizmos",
				IsChecked   = true,
				Tag         = DortaLor.EGizmoType.cLEVEL_TEMPLATE_DUMMY,
				IsCheckable = true,
				Text        = "Show/Hide level template dummy gizmos",
			};
			m_LevelTemplateDummyGizmoToggle.OnCheckedChanged += OnGizmoToggleCheckedChanged;

			// Setup gizmo toggles
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_ParticleGizmoToggle.Tag,           m_ParticleGizmoToggle);
			// Keys come from each item's Tag, so this dictionary is the only link from a gizmo
			// type back to its menu item; Dictionary.Add throws ArgumentException on a duplicate
			// key, so a second call to this method on the same instance fails here.
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_ItemUsesGizmoToggle.Tag,           m_ItemUsesGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_LightGizmoToggle.Tag,              m_LightGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_LightProbeGizmoToggle.Tag,         m_LightProbeGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_DecalGizmoToggle.Tag,              m_DecalGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_SplineGizmoToggle.Tag,             m_SplineGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_TriggerGizmoToggle.Tag,            m_TriggerGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_WallGizmoToggle.Tag,               m_WallGizmoToggle);
			m_GizmoToggleButtons.Add((DortaLor.EGizmoType)m_LevelTemplateDummyGizmoToggle.Tag, m_LevelTemplateDummyGizmoToggle);


			// Dummy gizmo toggles
			m_DummyGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide dummy gizmos",
				IsChecked = true,
				IsCheckable = true,
				Text = "Show/Hide dummy gizmos"
			};
			// The dummy, overhead-text and reference items have no Tag and are not in the
			// dictionary, so visibility events never change their check marks.
			m_DummyGizmoToggle.OnCheckedChanged += OnDummyGizmoToggleClick;

			// Like the dummy item, this one has a handler that toggles the manager's state without
			// reading IsChecked, so the check mark and the real state agree only while both start
			// out matching.
			m_DummyOverheadTextToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide dummy overhead text",
				IsChecked = true,
				IsCheckable = true,
				Text = "Show/Hide dummy overhead text"
			};
			m_DummyOverheadTextToggle.OnCheckedChanged += OnDummyOverheadTextToggleClick;


			// Reference gizmo toggles
			m_ReferenceGizmoToggle = new MenuItemViewModel() {
				ToolTipText = "Show/Hide reference gizmos",
				IsChecked = true,
				IsCheckable = true,
				Text = "Show/Hide reference gizmos"
			};
			m_ReferenceGizmoToggle.OnCheckedChanged += OnReferenceGizmoToggleClick;

			// Add gizmo and mesh toggles
			owner.Items.Add(m_ParticleGizmoToggle);
			// Items appear in the dropdown in the order they are added here.
			owner.Items.Add(m_ItemUsesGizmoToggle);
			owner.Items.Add(m_LightGizmoToggle);
			owner.Items.Add(m_LightProbeGizmoToggle);
			owner.Items.Add(m_DecalGizmoToggle);
			owner.Items.Add(m_SplineGizmoToggle);
			owner.Items.Add(m_TriggerGizmoToggle);
			owner.Items.Add(m_WallGizmoToggle);
			owner.Items.Add(m_LevelTemplateDummyGizmoToggle);
			owner.Items.Add(m_DummyGizmoToggle);
			owner.Items.Add(m_DummyOverheadTextToggle);
			owner.Items.Add(m_ReferenceGizmoToggle);
		}


		/// <summary>
		/// Creates all the additional tool buttons that don't fit into the Toggle Gizmos toolbar's dropdown menu.
		/// </summary>
		public void CreateActionButtons(string toolbar) {
			// Resource (Image) Resolution
			System.Resources.ResourceManager resourceManager;
			{
				// Icons are looked up in the executing assembly's resources under the base name
				// "EoCPlugin.Icons".
				Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
				resourceManager  = new System.Resources.ResourceManager("EoCPlugin.Icons", thisExe);
			}

			ToolBarService toolBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>();
			m_SelectedTriggersVisibilityToggle = new ToolToggleViewModel();
			// GetObject returns null for a missing resource name, and the as-cast gives null if
			// the object is not an Image.
			m_SelectedTriggersVisibilityToggle.SetImageSource(resourceManager.GetObject("ToggleTriggerRegionSelectedActive") as System.Drawing.Image);
			m_SelectedTriggersVisibilityToggle.ToolTipText     = "Switch selected triggers visibility";
			// DelegateCommand invokes the handler with the command parameter as its single
			// argument.
			m_SelectedTriggersVisibilityToggle.Command         = new DelegateCommand(OnSelectedTriggersVisibilityToggleClick);

			m_AllTriggersVisibilityToggle = new ToolToggleViewModel();
			m_AllTriggersVisibilityToggle.SetImageSource(resourceManager.GetObject("ToggleTriggerRegionActive") as System.Drawing.Image);
			m_AllTriggersVisibilityToggle.ToolTipText     = "Show/Hide all triggers visibility";
			m_AllTriggersVisibilityToggle.Command         = new DelegateCommand(OnAllTriggersVisibilityToggleClick);

			// Both toggles go onto the toolbar named by the caller, selected-triggers first.
			toolBarService.AddItem(m_SelectedTriggersVisibilityToggle, toolbar);
			toolBarService.AddItem(m_AllTriggersVisibilityToggle, toolbar);
		}

		/// <summary>
		/// Runs whenever a typed toggle's check state changes, whether from a user click or from
		/// ChangeButton.
		/// </summary>
		private void OnGizmoToggleCheckedChanged(object sender, EventArgs args) {
			MenuItemViewModel menu = sender as MenuItemViewModel;
			// A sender that is not a MenuItemViewModel is ignored.
			if (menu != null) {
				// Unboxing cast: throws if Tag is null or holds something other than an
				// EGizmoType.
				DortaLor.EGizmoType gizmoType = (DortaLor.EGizmoType)menu.Tag;
				if (menu.IsChecked) {
					DortaLor.MGizmoManager.Instance.ShowGizmos(gizmoType);
				} else {
					DortaLor.MGizmoManager.Instance.HideGizmos(gizmoType);
				}
			}
		}

		private void OnDummyGizmoToggleClick(object sender, EventArgs args) {
			DortaLor.MDummyManager.Instance.ToggleDummies();
		}

		private void OnDummyOverheadTextToggleClick(object sender, EventArgs args) {
			DortaLor.MDummyManager.Instance.ToggleDummiesOverhead();
		}

		private void OnReferenceGizmoToggleClick(object sender, EventArgs args) {
			DortaLor.MReferenceManager.Instance.ToggleReferences();
		}

		/// <summary>
		/// Decides the new state from the native visualizer, not from the button: if any trigger is
		/// hidden, all are shown and the button is checked; otherwise all are hidden and it is
		/// unchecked.
		/// </summary>
		private unsafe void OnAllTriggersVisibilityToggleClick(object sender) {
			// Invert the currently set variable value.
			mon.EoCTriggerVisualizer* triggerVisualizer = NativeGlobals.TriggerVisualizer;
			if (mon.UtilFunctions.HasHiddenTriggers(triggerVisualizer)) {
				m_AllTriggersVisibilityToggle.Checked = true;
				mon.UtilFunctions.HideAllTriggerVisuals(triggerVisualizer, false);

				// Update gizmos visibility for the selected entity in the current shape edit interaction mode.
				if (ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>().CurrentInteractionMode.GetType() == typeof(ShapeEditInteractionMode)) {
					// Assumes the selection holds at least one item while shape edit mode is
					// active; a first item that is not an Entity gives null and is skipped.
					Entity entity = SelectionManager.Instance.CurrentSelection[0] as Entity;
					// Restart the shape edit interaction mode for the currently selected entity, which will in turn update the entity gizmos.
					if (entity != null) {
						// Restarting shape edit rebuilds the gizmos of the selected entity, so its
						// shape gizmos reappear along with the now-visible triggers.
						entity.StartShapeEdit();
					}
				}
			} else {
				// No trigger was hidden, so this branch hides them all.
				m_AllTriggersVisibilityToggle.Checked = false;
				mon.UtilFunctions.HideAllTriggerVisuals(triggerVisualizer, true);
			}
		}

		/// <summary>
		/// Handler for clicking on the toggles of the individual gizmo toggle buttons.
		/// </summary>
		/// <param name="button">The button to which the toggle belongs.</param>
		/// <param name="gizmoType">The gizmo type of the toggle.</param>
		private void OnGizmoToggleClick(System.Windows.Forms.ToolStripButton button, DortaLor.EGizmoType gizmoType) {
			// Calls the manager only when its state differs from the button, e.g. Checked with
			// gizmos already visible does nothing; Indeterminate is ignored.
			if (button != null) {
				switch (button.CheckState) {
					case System.Windows.Forms.CheckState.Unchecked: {
						if (DortaLor.MGizmoManager.Instance.GizmosVisible(gizmoType)) {
							DortaLor.MGizmoManager.Instance.HideGizmos(gizmoType);
						}
					}
					break;
					case System.Windows.Forms.CheckState.Checked: {
						if (!DortaLor.MGizmoManager.Instance.GizmosVisible(gizmoType)) {
							DortaLor.MGizmoManager.Instance.ShowGizmos(gizmoType);
						}
					}
					break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Gizmo types without a registered menu item are ignored.
		/// </summary>
		private void OnGizmoVisibilityChanged(DortaLor.EGizmoType gizmoType, bool newVisibility) {
			MenuItemViewModel button = null;
			if (m_GizmoToggleButtons.TryGetValue(gizmoType, out button)) {
				ChangeButton(button, newVisibility);
			}
		}

		/// <summary>
		/// Safe to call from any thread; the check mark is always set on the WPF application's UI
		/// thread.
		/// </summary>
		private void ChangeButton(MenuItemViewModel button, bool newVisibility) {
			// CheckAccess is false off the UI thread; BeginInvoke queues this same method with the
			// same arguments, and that second run passes the check and sets IsChecked, after this
			// call has already returned.
			if (!System.Windows.Application.Current.Dispatcher.CheckAccess()) {
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<MenuItemViewModel, bool>(ChangeButton), button, newVisibility);
				return;
			}
			button.IsChecked = newVisibility;
		}

		/// <summary>
		/// Particle gizmos.
		/// </summary>
		private MenuItemViewModel m_ParticleGizmoToggle;
		/// <summary>
		/// Item Uses gizmos.
		/// </summary>
		private MenuItemViewModel m_ItemUsesGizmoToggle;
		/// <summary>
		/// Light gizmos.
		/// </summary>
		private MenuItemViewModel m_LightGizmoToggle;
		/// <summary>
		/// Light probe gizmos.
		/// </summary>
		private MenuItemViewModel m_LightProbeGizmoToggle;
		/// <summary>
		/// Decal gizmos.
		/// </summary>
		private MenuItemViewModel m_DecalGizmoToggle;
		/// <summary>
		/// Spline gizmos.
		/// </summary>
		private MenuItemViewModel m_SplineGizmoToggle;
		/// <summary>
		/// Trigger gizmos.
		/// </summary>
		private MenuItemViewModel m_TriggerGizmoToggle;
		/// <summary>
		/// Wall gizmos.
		/// </summary>
		private MenuItemViewModel m_WallGizmoToggle;
		/// <summary>
		/// Level template dummy gizmos.
		/// </summary>
		private MenuItemViewModel m_LevelTemplateDummyGizmoToggle;
		/// <summary>
		/// Dummy gizmos.
		/// </summary>
		private MenuItemViewModel m_DummyGizmoToggle;
		/// <summary>
		/// Dummy overhead text.
		/// </summary>
		private MenuItemViewModel m_DummyOverheadTextToggle;
		/// <summary>
		/// Reference gizmos.
		/// </summary>
		private MenuItemViewModel m_ReferenceGizmoToggle;


		/// <summary>
		/// Both stay null until CreateActionButtons runs; the all-triggers click handler writes to
		/// its toggle's Checked.
		/// </summary>
		private ToolToggleViewModel m_SelectedTriggersVisibilityToggle;
		private ToolToggleViewModel m_AllTriggersVisibilityToggle;

		/// <summary>
		/// Filled by CreateGizmoToggles and read by OnGizmoVisibilityChanged to map a gizmo type to
		/// its menu item.
		/// </summary>
		private Dictionary<DortaLor.EGizmoType, MenuItemViewModel> m_GizmoToggleButtons;
	}
}
