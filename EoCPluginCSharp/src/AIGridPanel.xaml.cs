using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using AlnoTix;
using ProtoTool;
using LSStaticFlags;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;


namespace EoCPluginCSharp
{
	public partial class AIGridPanel : UserControl
	{
		/// <summary>
		/// Button notifications with no payload. Each one is raised only when both m_Initialized
		/// and m_CanInvokeEvents are true, and only if it has subscribers.
		/// </summary>
		public event Action SaveAllClicked;
		public event Action LoadClicked;
		public event Action CheckoutClicked;
		public event Action ReloadClicked;

		public event ToggleEventHandler PaintModeSelectToggled;
		public event ToggleEventHandler PaintModeSquareToggled;
		public event ToggleEventHandler PaintModeCircleToggled;

		public event Action SeedfillClicked;

		/// <summary>
		/// Both generate events pass four flags in this order: AI grid, vision grid, material grid,
		/// navigation portals. A checkbox whose IsChecked is null counts as false.
		/// </summary>
		public event GenerateRequestedHandler	FullGenerateRequested;
		public event GenerateRequestedHandler	PartialGenerateRequested;

		public event UpdateMovementBrushHandler	MovementBrushChanged;

		/// <summary>
		/// These surface events carry more and more of the brush: the layer, then (layer, base),
		/// then (layer, base, adjective) or (layer, base, modifier). SurfaceBrushChanged carries
		/// all four values.
		/// </summary>
		public event SurfaceLayerChangedHandler SurfaceLayerChanged;
		public event SurfaceBaseChangedHandler SurfaceBaseChanged;
		public event SurfaceAdjectiveChangedHandler SurfaceAdjectiveChanged;
        public event SurfaceModifierChangedHandler SurfaceModifierChanged;
		public event UpdateSurfaceBrushHandler	SurfaceBrushChanged;
		public event Action						ClearSurfacesClicked;

		/// <summary>
		/// The constructor subscribes PanelData to ShowLayerChanged, VisibleGridChanged,
		/// GridOpacityChanged and GridViewDistanceChanged, so the metadata sees every change the
		/// user makes.
		/// </summary>
		public event ShowLayerEventHandler ShowLayerChanged;
		public event GridTypeEventHandler  VisibleGridChanged;

		public event SliderValueChangedHandler GridOpacityChanged;
		public event SliderValueChangedHandler GridViewDistanceChanged;

		/// <summary>
		/// Created in the constructor with progress reporting on. Cancellation support is set later
		/// by InitializeWorker.
		/// </summary>
		public BackgroundWorker m_Worker = null;
		/// <summary>
		/// Stays false while InitializeComponent runs, so the guarded handlers ignore any events
		/// raised while the XAML is built.
		/// </summary>
		private bool m_Initialized = false;
		private bool m_PartialGenerateAllowed = false;

		/// <summary>
		/// Suppression flag. SetLayerOptions and the adjective/modifier handlers clear it while
		/// they change controls, so the handlers that fire as a result return at once instead of
		/// raising events for the panel's own changes.
		/// </summary>
		private bool m_CanInvokeEvents = true;
		public bool CanInvokeEvents
		{
			get
			{
				return m_CanInvokeEvents;
			}
			set
			{
				m_CanInvokeEvents = value;
			}
		}

		/// <summary>
		/// ValueViewDistanceChanged compares against this to show "Max" in place of a number.
		/// </summary>
		public double ViewDistanceMax
		{
			get
			{
				return m_ViewDistanceSlider.Maximum;
			}
		}

		/// <summary>
		/// The setter also enables or disables the partial-generate button, so the two never
		/// disagree.
		/// </summary>
		public bool PartialGenerateAllowed
		{
			get
			{
				return m_PartialGenerateAllowed;
			}
			set
			{
				m_PartialGenerateAllowed = value;
				m_PartialGenerate.IsEnabled = m_PartialGenerateAllowed;
			}
		}

		public AIGridPanelMetadata PanelData { get; private set; }

		/// <summary>
		/// The path is recombined on every access. The constructor also uses it to tell whether
		/// settings were loaded from the legacy location.
		/// </summary>
		private string PanelDataPath
		{
			get
			{
				return BelraLor.Path.Combine(AlnoTix.FileAccess.ConfigFileFolder, "AIGridPanelMetadata.xml");
			}
		}

		/// <summary>
		/// Loading order matters here. PanelData is resolved first, then the controls are built,
		/// then ApplyMetadataToUI copies the metadata into them. Only after that are the metadata
		/// handlers and the save-on-PropertyChanged hook attached, so restoring the UI neither
		/// feeds values back into PanelData nor rewrites the file.
		/// </summary>
		public AIGridPanel()
			: base()
		{
			m_Worker = new BackgroundWorker();
			m_Worker.WorkerReportsProgress = true;

			AIGridPanelMetadata metadata = null;
			string oldPanelDataLocation = PanelDataPath;
			// If no file exists at the current path, fall back to the legacy file under the editor
			// data folder.
			if (!BelraLor.IO.File.Exists(PanelDataPath))
			{
				oldPanelDataLocation = ToolFramework.Instance.EditorDataPath + @"Config\AIGridPanel\PanelMetadata.xml";
			}
			// A missing or unreadable file gives default metadata. A successful read from the
			// legacy path is copied to the current path, so the next start finds it there.
			if (!AIGridPanelMetadata.TryDeserialize(oldPanelDataLocation, out metadata))
			{
				metadata = new AIGridPanelMetadata();
			}
			else
			{
				/* save the panel data in the new location */
				if (oldPanelDataLocation != PanelDataPath)
				{
					AIGridPanelMetadata.TrySerialize(metadata, PanelDataPath);
				}
			}
			PanelData = metadata;

			this.InitializeComponent();
			m_Initialized = true;

			// This runs with m_Initialized already true, so the slider and radio handlers it
			// triggers refresh the value labels. Grid handlers compare against PanelData before
			// writing, so restoring VisibleGrid changes nothing.
			ApplyMetadataToUI();

			// The AutoReloadCheckedChanged handler that fires here sees a value equal to the
			// configuration, so it does not save the configuration again.
			m_AutoReload.IsChecked = ToolFramework.Instance.Configuration.AutoReloadAIGrid;

			this.ShowLayerChanged += PanelData.OnShowLayerChanged;
			this.VisibleGridChanged += PanelData.OnVisibleGridChanged;
			this.GridOpacityChanged += PanelData.OnGridOpacityChanged;
			this.GridViewDistanceChanged += PanelData.OnGridViewDistanceChanged;

			PanelData.PropertyChanged += this.OnMetadataPropertyChanged;
		}

		/// <summary>
		/// Radio buttons are set through SetShowLayer. Layer checkboxes are set through
		/// SetLayerOptions, which suppresses ShowLayerChanged.
		/// </summary>
		private void ApplyMetadataToUI()
		{
			this.SetShowLayer(this.PanelData.VisibleGrid);
			this.SetLayerOptions(this.PanelData.GenLayer, this.PanelData.MovLayer, this.PanelData.ShowPainted, this.PanelData.ShowSurfaces, this.PanelData.ShowDynamics);
			this.m_GridOpacitySlider.Value = PanelData.Opacity;
			this.m_ViewDistanceSlider.Value = PanelData.ViewDistance;
		}

		/// <summary>
		/// Every PropertyChanged from PanelData rewrites the whole metadata file at PanelDataPath.
		/// </summary>
		private void OnMetadataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			AIGridPanelMetadata.TrySerialize(this.PanelData, this.PanelDataPath);
		}

		/// <summary>
		/// Walks the visual tree depth-first and sets IsEnabled on every descendant, children
		/// before the parent. Only elements currently in the visual tree are visited. Because every
		/// visited descendant gets an explicit value, enabling a subtree also re-enables controls
		/// that Set*Enabled calls had turned off.
		/// </summary>
		public void SetContentEnabled(UIElement uiObject, bool enable)
		{
			/* first recurse */
			int amountUIElements = VisualTreeHelper.GetChildrenCount(uiObject);
			for (int uiElementIndex = 0; uiElementIndex < amountUIElements; ++uiElementIndex)
			{
				UIElement child = VisualTreeHelper.GetChild(uiObject, uiElementIndex) as UIElement;
				if (child != null)
				{
					SetContentEnabled(child, enable);
				}
			}

			/* then set the enabled state of the UIElement itself */
			uiObject.IsEnabled = enable;
		}

		/// <summary>
		/// The checkout button is always the inverse of editable. Save and the interaction-mode
		/// panel follow editable directly.
		/// </summary>
		public void SetIsEditable(bool editable)
		{
			SetContentEnabled(this.m_TabControl, editable);

			this.m_CheckoutButton.IsEnabled = !editable;
			this.m_SaveButton.IsEnabled = editable;
			this.m_InteractionModesPanel.IsEnabled = editable;
		}

		/// <summary>
		/// Forces the AI grid to be visible, plus the layer that the active tab paints: painted for
		/// Movement, surfaces for Surfaces. When lockAppropriateLayers is true it also disables
		/// those controls and the four grid radio buttons, so the user can't hide the grid while
		/// painting.
		/// </summary>
		private void ShowAppropriateLayers(bool lockAppropriateLayers = false)
		{
			if (this.m_TabControl.SelectedItem == this.m_TabGenerate)
			{
				this.m_ShowGridAI.IsChecked = true;
			}
			else if (this.m_TabControl.SelectedItem == this.m_TabMovement)
			{
				this.m_ShowGridAI.IsChecked = true;
				this.m_LayerShowPainted.IsChecked = true;
				this.m_LayerShowPainted.IsEnabled = !lockAppropriateLayers;
			}
			else if (this.m_TabControl.SelectedItem == this.m_TabSurfaces)
			{
				this.m_ShowGridAI.IsChecked = true;
				this.m_LayerShowSurfaces.IsChecked = true;
				this.m_LayerShowSurfaces.IsEnabled = !lockAppropriateLayers;
			}

			this.m_ShowGridNone.IsEnabled = !lockAppropriateLayers;
			this.m_ShowGridAI.IsEnabled = !lockAppropriateLayers;
			this.m_ShowGridMaterial.IsEnabled = !lockAppropriateLayers;
			this.m_ShowGridVision.IsEnabled = !lockAppropriateLayers;
		}

		/// <summary>
		/// Undoes every lock that ShowAppropriateLayers can apply, whichever tab set it.
		/// </summary>
		private void UnlockVisibleLayerSelection()
		{
			this.m_LayerShowPainted.IsEnabled = true;
			this.m_LayerShowSurfaces.IsEnabled = true;
			this.m_LayerShowDynamics.IsEnabled = true;
			this.m_ShowGridNone.IsEnabled = true;
			this.m_ShowGridAI.IsEnabled = true;
			this.m_ShowGridMaterial.IsEnabled = true;
			this.m_ShowGridVision.IsEnabled = true;
		}

		/// <summary>
		/// Checking this mode unchecks Square and Circle, so at most one paint mode is set from
		/// here, and locks the visible layers. Unchecking it unlocks them. The toggle event gets
		/// the new checked state, with null reported as false.
		/// </summary>
		private void OnPaintSelectChecked(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (this.m_PaintSelect.IsChecked == true)
				{
					this.m_PaintCircle.IsChecked = false;
					this.m_PaintSquare.IsChecked = false;

					ShowAppropriateLayers(true);
				}
				else
				{
					UnlockVisibleLayerSelection();
				}

				if (null != this.PaintModeSelectToggled)
					this.PaintModeSelectToggled(this.m_PaintSelect.IsChecked == true);
			}
		}

		/// <summary>
		/// Same pattern as OnPaintSelectChecked, with Square as the active mode.
		/// </summary>
		private void OnPaintSquareChecked(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (this.m_PaintSquare.IsChecked == true)
				{
					this.m_PaintCircle.IsChecked = false;
					this.m_PaintSelect.IsChecked = false;

					ShowAppropriateLayers(true);
				}
				else
				{
					UnlockVisibleLayerSelection();
				}

				if (null != this.PaintModeSquareToggled)
					this.PaintModeSquareToggled(this.m_PaintSquare.IsChecked == true);
			}
		}

		/// <summary>
		/// Same pattern as OnPaintSelectChecked, with Circle as the active mode.
		/// </summary>
		private void OnPaintCircleChecked(object sender, RoutedEventArgs e)
		{
            if (this.m_Initialized && this.m_CanInvokeEvents)
            {
				if (this.m_PaintCircle.IsChecked == true)
				{
					this.m_PaintSelect.IsChecked = false;
					this.m_PaintSquare.IsChecked = false;
					
					ShowAppropriateLayers(true);
				}
				else
				{
					UnlockVisibleLayerSelection();
				}

                if (null != this.PaintModeCircleToggled)
                    this.PaintModeCircleToggled(this.m_PaintCircle.IsChecked == true);
            }
        }

		private void OnSaveAllClicked(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.SaveAllClicked)
					this.SaveAllClicked();
			}
		}

		private void OnLoadClicked(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.LoadClicked)
					this.LoadClicked();
			}
		}

		private void OnCheckoutClicked(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.CheckoutClicked)
					this.CheckoutClicked();
			}
		}

		public void SetPaintSelectChecked(bool isChecked)
		{
			this.m_PaintSelect.IsChecked = isChecked;
		}

		public void SetPaintCircleChecked(bool isChecked)
		{
			this.m_PaintCircle.IsChecked = isChecked;
		}

		public void SetPaintSquareChecked(bool isChecked)
		{
			this.m_PaintSquare.IsChecked = isChecked;
		}

		/// <summary>
		/// Disabling also clears the check, so a disabled mode can't stay active. Enabling keeps
		/// whatever check state the button already has.
		/// </summary>
		public void SetPaintCircleEnabled(bool isEnabled)
		{
			this.m_PaintCircle.IsChecked = isEnabled ? this.m_PaintCircle.IsChecked : false;
			this.m_PaintCircle.IsEnabled = isEnabled;
		}

		public void SetPaintSquareEnabled(bool isEnabled)
		{
			this.m_PaintSquare.IsChecked = isEnabled ? this.m_PaintSquare.IsChecked : false;
			this.m_PaintSquare.IsEnabled = isEnabled;
		}

		/// <summary>
		/// Which modes are allowed depends on the selected tab: Select only on Generate, Square and
		/// Circle only on Movement or Surfaces, and nothing on any other tab. Every mode that is
		/// not allowed is unchecked as well as disabled. For example, on the Movement tab with
		/// enabled=true, Select is unchecked and disabled while Square and Circle keep their
		/// checks.
		/// </summary>
		public void SetPaintingEnabled(bool enabled)
		{
			bool paintSelectEnabled = (this.m_TabControl.SelectedItem == this.m_TabGenerate) && enabled;
			bool paintSquareEnabled = ((this.m_TabControl.SelectedItem == this.m_TabMovement) || (this.m_TabControl.SelectedItem == this.m_TabSurfaces)) && enabled;
			bool paintCircleEnabled = ((this.m_TabControl.SelectedItem == this.m_TabMovement) || (this.m_TabControl.SelectedItem == this.m_TabSurfaces)) && enabled;
			this.m_PaintSelect.IsChecked = paintSelectEnabled ? this.m_PaintSelect.IsChecked : false;
			this.m_PaintSelect.IsEnabled = paintSelectEnabled;
			this.m_PaintSquare.IsChecked = paintSquareEnabled ? this.m_PaintSquare.IsChecked : false;
			this.m_PaintSquare.IsEnabled = paintSquareEnabled;
			this.m_PaintCircle.IsChecked = paintCircleEnabled ? this.m_PaintCircle.IsChecked : false;
			this.m_PaintCircle.IsEnabled = paintCircleEnabled;
		}

		/// <summary>
		/// A three-state null counts as false. The configuration is written and saved only when the
		/// value actually differs.
		/// </summary>
		private void AutoReloadCheckedChanged(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				bool value = (this.m_AutoReload.IsChecked == null) ? false : (bool)this.m_AutoReload.IsChecked;
				if (value != ToolFramework.Instance.Configuration.AutoReloadAIGrid)
				{
					ToolFramework.Instance.Configuration.AutoReloadAIGrid = value;
					ToolFramework.Instance.Configuration.Save();
				}
			}
		}

		private void OnTabChanged(object sender, SelectionChangedEventArgs e)
		{
			// Disabling first clears every paint-mode check. Re-enabling then opens only the modes
			// valid for the new tab, so no paint mode carries over from one tab to another.
			this.SetPaintingEnabled(false);
			this.SetPaintingEnabled(true);

			TabItem selectedTabItem = (TabItem)(sender as TabControl).SelectedItem;
			if (selectedTabItem == this.m_TabGenerate)
			{
				this.m_LayerShowMovement.IsEnabled = true;
				this.m_LayerShowProjectile.IsEnabled = true;
			}
			else if (selectedTabItem == this.m_TabMovement)
			{
				this.m_LayerShowMovement.IsChecked = m_PaintMovementMovement.IsChecked;
				this.m_LayerShowProjectile.IsChecked = m_PaintMovementProjectile.IsChecked;
				this.m_LayerShowMovement.IsEnabled = false;
				this.m_LayerShowProjectile.IsEnabled = false;
				this.m_LayerShowPainted.IsChecked = true;

				this.UpdateMovementBrushSettings(null, null);
			}
			else if (selectedTabItem == this.m_TabSurfaces)
			{
				this.m_LayerShowMovement.IsEnabled = true;
				this.m_LayerShowProjectile.IsEnabled = true;
				this.m_LayerShowSurfaces.IsChecked = true;

				this.UpdateSurfaceBrushSettings(null, null);
			}
		}

		private void ClickFullGenerate(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				// Only OK starts a generate. Cancel or closing the dialog raises nothing.
				MessageBoxResult r = MessageBox.Show("Start a full generate? This might take a while", "Full Generate", MessageBoxButton.OKCancel);
				if (r == MessageBoxResult.OK)
				{
					if (null != this.FullGenerateRequested)
						this.FullGenerateRequested(
						this.m_GenerateAIGrid.IsChecked == true,
						this.m_GenerateVisionGrid.IsChecked == true,
						this.m_GenerateMaterialGrid.IsChecked == true,
						this.m_GenerateNavigationPortals.IsChecked == true);
				}
			}
		}

		/// <summary>
		/// Unlike the full generate, this asks for no confirmation. The button is only enabled
		/// while PartialGenerateAllowed is true.
		/// </summary>
		private void ClickPartialGenerate(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.PartialGenerateRequested)
					this.PartialGenerateRequested(
					this.m_GenerateAIGrid.IsChecked == true,
					this.m_GenerateVisionGrid.IsChecked == true,
					this.m_GenerateMaterialGrid.IsChecked == true,
					this.m_GenerateNavigationPortals.IsChecked == true);
			}
		}

		private void ClickSeedfill(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.SeedfillClicked)
					this.SeedfillClicked();
			}
		}

		/// <summary>
		/// Mirrors the brush's layer toggles into the show-layer toggles. Within each pair the
		/// first checked toggle wins: Movement before Projectile, Allow before Block, with None
		/// when neither is checked.
		/// </summary>
		private void UpdateMovementBrushSettings(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				this.m_LayerShowMovement.IsChecked = m_PaintMovementMovement.IsChecked;
				this.m_LayerShowProjectile.IsChecked = m_PaintMovementProjectile.IsChecked;
				EMovementLayer layer = m_PaintMovementMovement.IsChecked.Value ? EMovementLayer.eMovementLayerMovement : m_PaintMovementProjectile.IsChecked.Value ? EMovementLayer.eMovementLayerProjectile : EMovementLayer.eMovementLayerNone;
				EMovementType type = m_PaintMovementAllow.IsChecked.Value ? EMovementType.eMovementTypeAllow : m_PaintMovementBlock.IsChecked.Value ? EMovementType.eMovementTypeBlock : EMovementType.eMovementTypeNone;

				if (null != this.MovementBrushChanged)
					this.MovementBrushChanged(layer, type);
			}
		}

		/// <summary>
		/// eSurfaceLayerCloud if the cloud toggle is checked, otherwise eSurfaceLayer.
		/// </summary>
		public ESurfaceLayer GetActiveSurfaceLayer()
		{
			return this.m_PaintSurfaceCloud.IsChecked == true ? ESurfaceLayer.eSurfaceLayerCloud : ESurfaceLayer.eSurfaceLayer;
		}

		/// <summary>
		/// The first checked toggle in the listed order wins. For example, with both Water and Fire
		/// checked the result is Water. If nothing is checked the result is eSurfaceBaseNone.
		/// </summary>
		public ESurfaceBase GetActiveSurfaceBase()
		{
			return this.m_PaintSurfaceTypeWater.IsChecked == true ? ESurfaceBase.eSurfaceBaseWater :
				this.m_PaintSurfaceTypeFire.IsChecked == true ? ESurfaceBase.eSurfaceBaseFire :
				this.m_PaintSurfaceTypeOil.IsChecked == true ? ESurfaceBase.eSurfaceBaseOil :
				this.m_PaintSurfaceTypeBlood.IsChecked == true ? ESurfaceBase.eSurfaceBaseBlood :
				this.m_PaintSurfaceTypePoison.IsChecked == true ? ESurfaceBase.eSurfaceBasePoison :
				this.m_PaintSurfaceTypeSource.IsChecked == true ? ESurfaceBase.eSurfaceBaseSource :
				this.m_PaintSurfaceTypeWeb.IsChecked == true ? ESurfaceBase.eSurfaceBaseWeb :
				this.m_PaintSurfaceTypeLava.IsChecked == true ? ESurfaceBase.eSurfaceBaseLava :
				this.m_PaintSurfaceTypeSulfurium.IsChecked == true ? ESurfaceBase.eSurfaceBaseSulfurium :
				this.m_PaintSurfaceTypeSmoke.IsChecked == true ? ESurfaceBase.eSurfaceBaseSmoke :
				this.m_PaintSurfaceTypeExplosion.IsChecked == true ? ESurfaceBase.eSurfaceBaseExplosion :
				this.m_PaintSurfaceTypeFrost.IsChecked == true ? ESurfaceBase.eSurfaceBaseFrost :
				this.m_PaintSurfaceTypeDeathfog.IsChecked == true ? ESurfaceBase.eSurfaceBaseDeathfog :
				this.m_PaintSurfaceTypeIrreplacable.IsChecked == true ? ESurfaceBase.eSurfaceBaseIrreplaceable :
				ESurfaceBase.eSurfaceBaseNone;
		}

		/// <summary>
		/// Blessed is tested before Cursed. None is returned when neither is checked.
		/// </summary>
		public ESurfaceAdjective GetActiveSurfaceAdjective()
		{
			return this.m_PaintSurfaceAdjectiveBlessed.IsChecked == true ? ESurfaceAdjective.eSurfaceAdjectiveBlessed :
				this.m_PaintSurfaceAdjectiveCursed.IsChecked == true ? ESurfaceAdjective.eSurfaceAdjectiveCursed :
				ESurfaceAdjective.eSurfaceAdjectiveNone;
		}

        /// <summary>
        /// Electrified is tested before Frozen. None is returned when neither is checked.
        /// </summary>
        public ESurfaceModifier GetActiveSurfaceModifier()
        {
            return this.m_PaintSurfaceModifierElectrified.IsChecked == true ? ESurfaceModifier.eSurfaceModifierElectrified :
                this.m_PaintSurfaceModifierFrozen.IsChecked == true ? ESurfaceModifier.eSurfaceModifierFrozen :
                ESurfaceModifier.eSurfaceModifierNone;
        }

		/// <summary>
		/// Raises the layer event, then the base event for that layer, then the full brush, so
		/// subscribers see the layer before anything that depends on it.
		/// </summary>
		private void UpdateSurfaceLayer(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				ESurfaceLayer layer = this.GetActiveSurfaceLayer();
				if (null != this.SurfaceLayerChanged)
					this.SurfaceLayerChanged(layer);
                
                ESurfaceBase Type = this.GetActiveSurfaceBase();
                if (null != this.SurfaceBaseChanged)
                    this.SurfaceBaseChanged(layer, Type);

				UpdateSurfaceBrushSettings(sender, e);
			}
		}

		private void UpdateSurfaceBase(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
                ESurfaceLayer layer = this.GetActiveSurfaceLayer();
                ESurfaceBase Type = this.GetActiveSurfaceBase();
                if (null != this.SurfaceBaseChanged)
                    this.SurfaceBaseChanged(layer, Type);

				UpdateSurfaceBrushSettings(sender, e);
			}
		}

        /// <summary>
        /// Blessed and Cursed act as an exclusive pair that can both be off. When one is checked
        /// the other is unchecked with events suppressed, so its handler does nothing while the
        /// state is half updated. The adjective and full-brush events are raised on checking and on
        /// unchecking alike.
        /// </summary>
        private void UpdateSurfaceAdjective(object sender, RoutedEventArgs e)
        {
            if (this.m_Initialized && this.m_CanInvokeEvents)
            {
                bool isChecked = (bool)(sender as ToggleButton)?.IsChecked;
                if (isChecked)
                {
                    this.m_CanInvokeEvents = false;
                    if (sender == this.m_PaintSurfaceAdjectiveBlessed)
                    {
                        this.m_PaintSurfaceAdjectiveCursed.IsChecked = false;
                    }
                    else if (sender == this.m_PaintSurfaceAdjectiveCursed)
                    {
                        this.m_PaintSurfaceAdjectiveBlessed.IsChecked = false;
                    }

                    // The property writes the same m_CanInvokeEvents field, so this re-enables
                    // events exactly as the modifier handler does.
                    this.CanInvokeEvents = true;
                }

                ESurfaceLayer layer = this.GetActiveSurfaceLayer();
                ESurfaceBase type = this.GetActiveSurfaceBase();
                ESurfaceAdjective adjective = this.GetActiveSurfaceAdjective();
                if (null != this.SurfaceAdjectiveChanged)
                {
                    this.SurfaceAdjectiveChanged(layer, type, adjective);
                }

                UpdateSurfaceBrushSettings(sender, e);
            }
        }

        /// <summary>
        /// Frozen and Electrified form the same kind of exclusive pair as the adjectives, with the
        /// same suppression while the partner is cleared.
        /// </summary>
        private void UpdateSurfaceModifier(object sender, RoutedEventArgs e)
        {
            if (this.m_Initialized && this.m_CanInvokeEvents)
            {
                bool isChecked = (bool)(sender as ToggleButton)?.IsChecked;
                if (isChecked)
                {
                    this.m_CanInvokeEvents = false;
                    if (sender == this.m_PaintSurfaceModifierFrozen)
                    {
                        this.m_PaintSurfaceModifierElectrified.IsChecked = false;
                    }
                    else if (sender == this.m_PaintSurfaceModifierElectrified)
                    {
                        this.m_PaintSurfaceModifierFrozen.IsChecked = false;
                    }

                    this.m_CanInvokeEvents = true;
                }

                ESurfaceLayer layer = this.GetActiveSurfaceLayer();
                ESurfaceBase type = this.GetActiveSurfaceBase();
                ESurfaceModifier modifier = this.GetActiveSurfaceModifier();
                if (null != this.SurfaceModifierChanged)
                {
                    this.SurfaceModifierChanged(layer, type, modifier);
                }

                UpdateSurfaceBrushSettings(sender, e);
            }
        }

        /// <summary>
        /// Public so host code can re-send the current brush. OnTabChanged calls it with null
        /// arguments, which the method never reads.
        /// </summary>
        public void UpdateSurfaceBrushSettings(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
                ESurfaceLayer layer = this.GetActiveSurfaceLayer();
                ESurfaceBase type = this.GetActiveSurfaceBase();
                ESurfaceAdjective adjective = this.GetActiveSurfaceAdjective();
                ESurfaceModifier modifier = this.GetActiveSurfaceModifier();

                if (null != this.SurfaceBrushChanged)
                    this.SurfaceBrushChanged(layer, type, adjective, modifier);
			}
		}

		private void ClickClearSurfaces(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.ClearSurfacesClicked)
					this.ClearSurfacesClicked();
			}
		}

		/// <summary>
		/// Disabling a base also unchecks it, and enabling keeps its current check. Values with no
		/// case here, such as eSurfaceBaseNone, change nothing.
		/// </summary>
		public void SetSurfaceBaseEnabled(ESurfaceBase surfaceBase, bool enabled)
		{
			switch (surfaceBase)
			{
				case ESurfaceBase.eSurfaceBaseWater:
					m_PaintSurfaceTypeWater.IsChecked = enabled ? this.m_PaintSurfaceTypeWater.IsChecked : false;
					m_PaintSurfaceTypeWater.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseFire:
					m_PaintSurfaceTypeFire.IsChecked = enabled ? this.m_PaintSurfaceTypeFire.IsChecked : false;
					m_PaintSurfaceTypeFire.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseOil:
					m_PaintSurfaceTypeOil.IsChecked = enabled ? this.m_PaintSurfaceTypeOil.IsChecked : false;
					m_PaintSurfaceTypeOil.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseBlood:
					m_PaintSurfaceTypeBlood.IsChecked = enabled ? this.m_PaintSurfaceTypeBlood.IsChecked : false;
					m_PaintSurfaceTypeBlood.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBasePoison:
					m_PaintSurfaceTypePoison.IsChecked = enabled ? this.m_PaintSurfaceTypePoison.IsChecked : false;
					m_PaintSurfaceTypePoison.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseSource:
					m_PaintSurfaceTypeSource.IsChecked = enabled ? this.m_PaintSurfaceTypeSource.IsChecked : false;
					m_PaintSurfaceTypeSource.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseWeb:
					m_PaintSurfaceTypeWeb.IsChecked = enabled ? this.m_PaintSurfaceTypeWeb.IsChecked : false;
					m_PaintSurfaceTypeWeb.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseLava:
					m_PaintSurfaceTypeLava.IsChecked = enabled ? this.m_PaintSurfaceTypeLava.IsChecked : false;
					m_PaintSurfaceTypeLava.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseSulfurium:
					m_PaintSurfaceTypeSulfurium.IsChecked = enabled ? this.m_PaintSurfaceTypeSulfurium.IsChecked : false;
					m_PaintSurfaceTypeSulfurium.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseSmoke:
					m_PaintSurfaceTypeSmoke.IsChecked = enabled ? this.m_PaintSurfaceTypeSmoke.IsChecked : false;
					m_PaintSurfaceTypeSmoke.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseExplosion:
					m_PaintSurfaceTypeExplosion.IsChecked = enabled ? this.m_PaintSurfaceTypeExplosion.IsChecked : false;
					m_PaintSurfaceTypeExplosion.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseFrost:
					m_PaintSurfaceTypeFrost.IsChecked = enabled ? this.m_PaintSurfaceTypeFrost.IsChecked : false;
					m_PaintSurfaceTypeFrost.IsEnabled = enabled;
					break;
				case ESurfaceBase.eSurfaceBaseDeathfog:
					m_PaintSurfaceTypeDeathfog.IsChecked = enabled ? this.m_PaintSurfaceTypeDeathfog.IsChecked : false;
					m_PaintSurfaceTypeDeathfog.IsEnabled = enabled;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Passes each integer from 0 to 3, cast to ESurfaceAdjective, to
		/// SetSurfaceAdjectiveEnabled. Only values that match the Blessed or Cursed case change a
		/// button; the rest fall through.
		/// </summary>
		public void DisableSurfaceAdjectives()
		{
			int maxIndex = 4;
			for (int i = 0; i < maxIndex; ++i)
			{
				this.SetSurfaceAdjectiveEnabled((ESurfaceAdjective)i, false);
			}
		}

		/// <summary>
		/// Disabling unchecks the button as well. eSurfaceAdjectiveNone and unmatched values are
		/// ignored.
		/// </summary>
		public void SetSurfaceAdjectiveEnabled(ESurfaceAdjective surfaceAdjective, bool enabled)
		{
			switch (surfaceAdjective)
			{
				case ESurfaceAdjective.eSurfaceAdjectiveNone:
					break;
				case ESurfaceAdjective.eSurfaceAdjectiveBlessed:
					m_PaintSurfaceAdjectiveBlessed.IsChecked = enabled ? this.m_PaintSurfaceAdjectiveBlessed.IsChecked : false;
					m_PaintSurfaceAdjectiveBlessed.IsEnabled = enabled;
					break;
				case ESurfaceAdjective.eSurfaceAdjectiveCursed:
					m_PaintSurfaceAdjectiveCursed.IsChecked = enabled ? this.m_PaintSurfaceAdjectiveCursed.IsChecked : false;
					m_PaintSurfaceAdjectiveCursed.IsEnabled = enabled;
					break;
				default:
					break;
			}
		}

        /// <summary>
        /// Passes each integer from 0 to 2, cast to ESurfaceModifier, to SetSurfaceModifierEnabled.
        /// Only values that match the Electrified or Frozen case change a button.
        /// </summary>
        public void DisableSurfaceModifiers()
        {
            int maxIndex = 3;
            for (int i = 0; i < maxIndex; ++i)
            {
                this.SetSurfaceModifierEnabled((ESurfaceModifier)i, false);
            }
        }

        /// <summary>
        /// Disabling also unchecks the button, and enabling keeps its check. None and unmatched
        /// values are ignored.
        /// </summary>
        public void SetSurfaceModifierEnabled(ESurfaceModifier surfaceModifier, bool enabled)
        {
            switch (surfaceModifier)
            {
                case ESurfaceModifier.eSurfaceModifierNone:
                    break;
                case ESurfaceModifier.eSurfaceModifierElectrified:
                    m_PaintSurfaceModifierElectrified.IsChecked = enabled ? this.m_PaintSurfaceModifierElectrified.IsChecked : false;
                    m_PaintSurfaceModifierElectrified.IsEnabled = enabled;
                    break;
                case ESurfaceModifier.eSurfaceModifierFrozen:
                    m_PaintSurfaceModifierFrozen.IsChecked = enabled ? this.m_PaintSurfaceModifierFrozen.IsChecked : false;
                    m_PaintSurfaceModifierFrozen.IsEnabled = enabled;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collapsed removes the button from the layout. Checked and enabled state are left as they
        /// are, and GetActiveSurfaceBase reads IsChecked regardless of visibility.
        /// </summary>
        public void SetSFIButtonVisible(bool visible)
        {
            m_PaintSurfaceTypeSulfurium.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

		/// <summary>
		/// Generation layer: Merged wins over Generated, otherwise None. Movement layer: Movement
		/// wins over Projectile, otherwise None. Through the constructor's subscription the result
		/// reaches PanelData.OnShowLayerChanged.
		/// </summary>
		private void ShowLayerOptionsChanged(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				EGenerationLayer genLayer = this.m_LayerShowMerged.IsChecked.Value ? EGenerationLayer.eGenerationLayerMerged : this.m_LayerShowGenerated.IsChecked.Value ? EGenerationLayer.eGenerationLayerGenerated : EGenerationLayer.eGenerationLayerNone;
				EMovementLayer movLayer = this.m_LayerShowMovement.IsChecked.Value ? EMovementLayer.eMovementLayerMovement : this.m_LayerShowProjectile.IsChecked.Value ? EMovementLayer.eMovementLayerProjectile : EMovementLayer.eMovementLayerNone;

				bool showPainted = this.m_LayerShowPainted.IsChecked.Value;
				bool showSurfaces = this.m_LayerShowSurfaces.IsChecked.Value;
				bool showDynamics = this.m_LayerShowDynamics.IsChecked.Value;

				if (null != this.ShowLayerChanged)
					this.ShowLayerChanged(genLayer, movLayer, showPainted, showSurfaces, showDynamics);
			}
		}

		/// <summary>
		/// Events are suppressed while the checkboxes are set, so restoring options does not echo
		/// ShowLayerChanged back to PanelData. At the end the flag is set to true whatever it was
		/// before the call.
		/// </summary>
		public void SetLayerOptions(EGenerationLayer genLayer, EMovementLayer movLayer, bool showPainted, bool showSurfaces, bool showDynamics)
		{
			this.m_CanInvokeEvents = false;
			this.m_LayerShowMerged.IsChecked = genLayer == EGenerationLayer.eGenerationLayerMerged;
			this.m_LayerShowGenerated.IsChecked = genLayer == EGenerationLayer.eGenerationLayerGenerated;
			this.m_LayerShowMovement.IsChecked = movLayer == EMovementLayer.eMovementLayerMovement;
			this.m_LayerShowProjectile.IsChecked = movLayer == EMovementLayer.eMovementLayerProjectile;
			this.m_LayerShowPainted.IsChecked = showPainted;
			this.m_LayerShowSurfaces.IsChecked = showSurfaces;
			this.m_LayerShowDynamics.IsChecked = showDynamics;
			this.m_CanInvokeEvents = true;
		}

		/// <summary>
		/// This handler has no m_Initialized/m_CanInvokeEvents guard, so it reacts even while
		/// events are suppressed. It hides the layer options and only raises VisibleGridChanged
		/// when the stored grid actually changes.
		/// </summary>
		private void OnHideGrid(object sender, RoutedEventArgs e)
		{
			this.m_ShowLayerBox.Visibility = Visibility.Hidden;
			if (this.PanelData.VisibleGrid != EGridType.eGridTypeNone)
			{
				this.PanelData.VisibleGrid = EGridType.eGridTypeNone;
				if (null != this.VisibleGridChanged)
					this.VisibleGridChanged(this.PanelData.VisibleGrid);
			}
		}

		/// <summary>
		/// Only the AI grid shows the layer-options box. PanelData is updated directly and also
		/// told through VisibleGridChanged, and both happen only on a real change.
		/// </summary>
		private void OnShowAIGrid(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				this.m_ShowLayerBox.Visibility = Visibility.Visible;
				if (this.PanelData.VisibleGrid != EGridType.eGridTypeAIGrid)
				{
					this.PanelData.VisibleGrid = EGridType.eGridTypeAIGrid;
					if (null != this.VisibleGridChanged)
						this.VisibleGridChanged(this.PanelData.VisibleGrid);
				}
			}
		}

		/// <summary>
		/// Hides the layer-options box. The grid type is stored and the event raised only when it
		/// differs from the current one.
		/// </summary>
		private void OnShowVisionGrid(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				this.m_ShowLayerBox.Visibility = Visibility.Hidden;
				if (this.PanelData.VisibleGrid != EGridType.eGridTypeVisionGrid)
				{
					this.PanelData.VisibleGrid = EGridType.eGridTypeVisionGrid;
					if (null != this.VisibleGridChanged)
						this.VisibleGridChanged(this.PanelData.VisibleGrid);
				}
			}
		}

		/// <summary>
		/// Hides the layer-options box. The grid type is stored and the event raised only when it
		/// differs from the current one.
		/// </summary>
		private void OnShowMaterialGrid(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				this.m_ShowLayerBox.Visibility = Visibility.Hidden;
				if (this.PanelData.VisibleGrid != EGridType.eGridTypeMaterialGrid)
				{
					this.PanelData.VisibleGrid = EGridType.eGridTypeMaterialGrid;
					if (null != this.VisibleGridChanged)
						this.VisibleGridChanged(this.PanelData.VisibleGrid);
				}
			}
		}

		private void ValueOpacityChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				// The label truncates while the event carries the raw double. For example, 55.9
				// shows as "55%" but 55.9 is sent.
				int opacity = (int)e.NewValue;
				this.m_OpacityValueLabel.Content = opacity.ToString() + "%";
				if (null != this.GridOpacityChanged)
					this.GridOpacityChanged(e.NewValue);
			}
		}

		private void ValueViewDistanceChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				// An exact match with the slider maximum shows "Max". Any other value is
				// truncated, so 42.7 shows "42". The raw value is still sent either way.
				if (e.NewValue == this.ViewDistanceMax)
				{
					this.m_ViewDistanceValueLabel.Content = "Max";
				}
				else
				{
					int viewDistance = (int)e.NewValue;
					this.m_ViewDistanceValueLabel.Content = viewDistance.ToString();
				}
				if (null != this.GridViewDistanceChanged)
					this.GridViewDistanceChanged(e.NewValue);
			}
		}

		/// <summary>
		/// Checking a radio button triggers its handler, which updates PanelData and raises
		/// VisibleGridChanged when the grid differs and the guards allow it. Unknown values leave
		/// the selection unchanged.
		/// </summary>
		public void SetShowLayer(EGridType layerType)
		{
			switch (layerType)
			{
				case EGridType.eGridTypeNone:
					this.m_ShowGridNone.IsChecked = true;
					break;
				case EGridType.eGridTypeAIGrid:
					this.m_ShowGridAI.IsChecked = true;
					break;
				case EGridType.eGridTypeMaterialGrid:
					this.m_ShowGridMaterial.IsChecked = true;
					break;
				case EGridType.eGridTypeVisionGrid:
					this.m_ShowGridVision.IsChecked = true;
					break;
				default:
					break;
			}
		}

		private void ClickReload(object sender, RoutedEventArgs e)
		{
			if (this.m_Initialized && this.m_CanInvokeEvents)
			{
				if (null != this.ReloadClicked)
					this.ReloadClicked();
			}
		}

		/// <summary>
		/// Collapsed rather than Hidden, so a hidden popup takes no layout space.
		/// </summary>
		public void SetNeedsReload(bool needsReload)
		{
			this.m_NeedsReloadPopup.Visibility = needsReload ? Visibility.Visible : Visibility.Collapsed;
		}

		public void UpdateStats_Internal(int width, int height, long aiSize, long visionSize, long matSize, long surfaceRendererSize)
		{
			// AI and vision sizes are counted twice, material and surface-renderer sizes once. For
			// example, ai=300000, vision=200000, mat=100000, surface=50000 gives 1150000.
			long totalSize = aiSize * 2 + visionSize * 2 + matSize + surfaceRendererSize;

			bool isMb = false;
			float size = 0.0f;
			// Totals strictly above 1000000 switch to Mb using decimal units: 1150000 / 1000 /
			// 1000 = 1.15, shown as "1.15 Mb". A total of exactly 1000000 stays in Kb and shows
			// 1000 with two decimals and the culture's group separator.
			if (totalSize > 1000000)
			{
				isMb = true;
				size = (totalSize / 1000.0f) / 1000.0f;
			}
			else
			{
				size = (totalSize / 1000.0f);
			}

			this.m_SizeLabel.Content = width + " x " + height;
			this.m_MemLabel.Content = size.ToString("n2") + (isMb ? " Mb" : " Kb");
		}

		/// <summary>
		/// Must be called before starting the worker with cancellation. Progress reporting was
		/// already enabled in the constructor.
		/// </summary>
		public void InitializeWorker(bool cancelEnabled)
		{
			m_Worker.WorkerSupportsCancellation = cancelEnabled;
		}
	}
}
