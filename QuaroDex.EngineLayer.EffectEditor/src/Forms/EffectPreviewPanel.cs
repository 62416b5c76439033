/*
 * Builds a dockable preview window around an effect previewer control, with a main toolbar for
 * playback, speed, camera view, background colour, centring, grid and render modes, and a second
 * bottom toolbar for emitter rotation settings that is hidden until rotation is switched on.
 * InitializeComponent creates every control, including the previewer. The constructor then sets
 * the clear colour, registers the previewer for ticking, re-raises its events as the panel's own
 * and copies the slider defaults into it. The public state properties read through to the
 * previewer. The last loaded file path is kept so that play can reload it after an unload.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
using BelraLor;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;
using AlnoTix;
using DortaLor;

using QuaroDex.EngineLayer.EffectEditor.Properties;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Forms
{
	/// <summary>
	/// Dockable preview panel; every button and slider forwards to one EffectEditorPreviewer, which
	/// InitializeComponent must create before the constructor wires its events.
	/// </summary>
	public class EffectPreviewPanel : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// Starting value of the radius slider, whose marks run 0 to 20; the constructor copies the
		/// slider value into the previewer.
		/// </summary>
		private const float defaultEmitterRotationRadus = 5f;
		/// <summary>
		/// Starting value of the velocity slider, whose marks run 0 to 2.
		/// </summary>
		private const float defaultEmitterRotationVelocity = 0.1f;

		#region Member variables

		/// <summary>
		/// Its DockBackColor is what the colour swatch paints and what the colour dialog opens on.
		/// </summary>
		private DockPanel effectPreviewDockPanel;
		private EffectEditorPreviewer effectPreviewer;
		private ToolStrip toolStrip;
		private ToolStripButton stopButton;
		private ToolStripButton playPauseButton;
		private ToolStripButton nextPhaseButton;

		private Slider effectSlider;
		private ToolStripControlHost effectSliderHost;

		private ToolStripDropDownButton cameraViewsDropDownButton;
		private ToolStripSplitButton chooseColorButton;
		private ToolStripButton centerEffectButton;
		private ToolStripButton showGridButton;

		private ToolStripButton defaultButton;
		private ToolStripButton wireframeButton;
		private ToolStripButton textureDensityButton;
		private ToolStripButton textureDensityNoAlphaButton;
		private ToolStripButton shaderComplexityButton;
		private ToolStripButton shaderComplexityNoAlphaButton;

		private ToolStripButton showEmitterRotationButton;

		/// <summary>
		/// Docked at the bottom and hidden at creation; OnShowEmitterRotationButtonClick is the
		/// only code that shows it.
		/// </summary>
		private ToolStrip emitterRotationSettingsToolStrip;
		private Slider emitterRotationVelocitySlider;
		private ToolStripControlHost emitterRotationVelocitySliderHost;

		private Slider emitteRotationRadiusSlider;
		private ToolStripControlHost emitterRotationRadiusSliderHost;

		#endregion

		#region Events

		#region EffectUpdate

		/// <summary>
		/// Re-raised from the previewer's EffectUpdate with this panel as sender.
		/// </summary>
		public event EventHandler EffectUpdate;
	
		#endregion

		#region EffectStateChanged

		public event EventHandler EffectStateChanged;

		#endregion

		#region EffectPlayingSpeedChanged

		public event EventHandler EffectPlayingSpeedChanged;

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Set by LoadPreviewEffect and read by OnPlayPauseButtonClick to reload after
		/// UnloadEffect.
		/// </summary>
		private string PlayingEffectFile { get; set; }

		public float CurrentPlayingTime
		{
			// The getters fall back to a stopped, not playing, not paused, speed 1.0 state when
			// there is no previewer.
			get { return effectPreviewer != null ? effectPreviewer.CurrentPlayingTime : 0; }
			// Writes an unchanged time nowhere, so seeking to the current time triggers no work in
			// the previewer.
			set { if (effectPreviewer != null && !value.Equals(effectPreviewer.CurrentPlayingTime)) effectPreviewer.CurrentPlayingTime = value; }
		}

		public bool IsPlaying
		{
			get { return effectPreviewer != null ? effectPreviewer.IsPlaying : false; }
		}

		public bool IsStopped
		{
			get { return effectPreviewer != null ? effectPreviewer.IsStopped : true; }
		}

		public bool IsPaused
		{
			get { return effectPreviewer != null ? effectPreviewer.IsPaused : false; }
		}

		public float PlayingSpeed
		{
			get { return effectPreviewer != null ? effectPreviewer.PlayingSpeed : 1.0f; }
			// With no previewer the assignment is dropped, and the getter keeps returning 1.0.
			set { if (effectPreviewer != null) effectPreviewer.PlayingSpeed = value; }
		}

		#endregion

		public EffectPreviewPanel()
		{
			InitializeComponent();

			effectPreviewer.SetAtmosphereClearColor(StyleManager.CurrentStyle.PreviewerAtmosphereClearColor);
			
			// Registering with the tick service is what drives the previewer's per-frame updates;
			// without it playback does not advance.
			MacrosHelper.GetService<TickService>().AddUpdateableObject(effectPreviewer);

			// The panel replaces the previewer as sender. Its own first subscriber refreshes the
			// play/pause icon, so the icon is updated before any handler added later by outside
			// code.
			effectPreviewer.EffectStateChanged += (sender, args) => EffectStateChanged?.Invoke(this, args);
			EffectStateChanged += (sender, args) => UpdatePlayPauseButton();

			effectPreviewer.EffectUpdate += (sender, args) => EffectUpdate?.Invoke(this, args);

			effectPreviewer.EffectPlayingSpeedChanged += (sender, args) => EffectPlayingSpeedChanged?.Invoke(this, args);
			// The speed slider is kept in step with speed changes from any source; setting its
			// value may raise ValueChanged, which writes the same speed back to the previewer.
			EffectPlayingSpeedChanged += (sender, args) => effectSlider.Value = PlayingSpeed;

			// The sliders were given their default values before any previewer existed, so those
			// defaults are pushed to it here once it is built.
			effectPreviewer.EmitterRotationRadius = emitteRotationRadiusSlider.Value;
			effectPreviewer.EmitterRotationVelocity = emitterRotationVelocitySlider.Value;
		}

		/// <summary>
		/// Passes the resource straight to the previewer, which exists from InitializeComponent on.
		/// </summary>
		public void SetEffectResource(EffectResource resource)
		{
			effectPreviewer.EffectResource = resource;	
		}

		public void LoadPreviewEffect(string tempEffectFileName)
		{
			PlayingEffectFile = tempEffectFileName;

			// The playing state is read before loading, since loading may leave the previewer not
			// playing; a playing preview resumes on the new file, a paused or stopped one stays as
			// it was.
			var wasPlaying = IsPlaying;

			effectPreviewer.LoadPreviewEffect(tempEffectFileName);

			if (wasPlaying)
			{
				effectPreviewer.Play();
			}
		}

		public void UnloadEffect()
		{
			effectPreviewer.UnloadEffect();
			// Refreshes the icon directly, so it shows the play image once the effect is gone.
			UpdatePlayPauseButton();
		}

		public void OnActiveViewChanged(object sender, ActiveViewEventArgs args)
		{
		}
		
		/// <summary>
		/// Speed slider marks run 0 to 2, so speed 1.0 sits at the middle mark.
		/// </summary>
		private void OnEffectSliderValueChanged(object sender, EventArgs e)
		{
			effectPreviewer.PlayingSpeed = effectSlider.Value;
		}
		
		public void OnStopButtonClick(object sender, EventArgs e)
		{
			effectPreviewer.Stop();
		}

		/// <summary>
		/// Paused: IsPlaying and IsStopped are both false, so Play resumes in place. Stopped:
		/// ForceStop runs first, then Play. Playing: Pause only.
		/// </summary>
		public void OnPlayPauseButtonClick(object sender, EventArgs e)
		{
			if (effectPreviewer.IsPlaying)
			{
				effectPreviewer.Pause();
			}
			else
			{
				if (effectPreviewer.IsStopped)
				{
					// A stopped effect is force-stopped before replaying so playback restarts from
					// a reset state rather than resuming where it stopped.
					effectPreviewer.ForceStop();
				}

				// After UnloadEffect the previewer has no effect, so play reloads the last file
				// passed to LoadPreviewEffect; that path is null until one has been loaded.
				if (!effectPreviewer.EffectLoaded)
				{
					effectPreviewer.LoadPreviewEffect(PlayingEffectFile);
				}

				effectPreviewer.Play();
			}
		}

		/// <summary>
		/// Uses the pause image while playing and the play image in any other state, including when
		/// no effect is loaded.
		/// </summary>
		private void UpdatePlayPauseButton()
		{
			playPauseButton.Image = effectPreviewer.IsPlaying ? Resources.PauseButtonNormalSize : Resources.PlayButtonNormalSize;
			playPauseButton.Invalidate();
		}

		public void OnNextPhaseButtonClick(object sender, EventArgs e)
		{
			effectPreviewer.NextPhase();
		}

		private void OnCenterEffectClick(object sender, EventArgs e)
		{
			// Reset alone does not apply the new camera; UpdateCamera must follow.
			effectPreviewer.ResetCamera();
			effectPreviewer.UpdateCamera();
		}

		private void OnShowGridClick(object sender, EventArgs e)
		{
			// Flips the previewer's own flag; the button's check state is not changed here.
			effectPreviewer.IsGridVisible = !effectPreviewer.IsGridVisible;
		}

		/// <summary>
		/// Each of these six handlers switches the previewer to one render mode; the buttons keep
		/// no mode state of their own.
		/// </summary>
		private void OnSwitchToDefaultClick(object sender, EventArgs e)
		{
			effectPreviewer.ActivateDefaultMode();
		}

		private void OnSwitchToWireframeClick(object sender, EventArgs e)
		{
			effectPreviewer.ActivateWireFrameMode();
		}

		private void OnSwitchToTextureDensityClick(object sender, EventArgs e)
		{
			effectPreviewer.ActivateTextureDensityMode();
		}

		private void OnSwitchToTextureDensityNoAlphaClick(object sender, EventArgs e)
		{
			effectPreviewer.ActivateTextureDensityNoAlphaMode();
		}

		private void OnSwitchToShaderComplexityClick(object sender, EventArgs e)
		{
			effectPreviewer.ActivateShaderComplexityMode();
		}
		
		private void OnSwitchToShaderComplexityNoAlphaClick(object sender, EventArgs e)
		{
			effectPreviewer.ActivateShaderComplexityNoAlphaMode();
		}
		
		/// <summary>
		/// The caption is set before parsing, so it shows the clicked text even if parsing fails.
		/// For example, clicking "Top" shows "Top" and sets CurrentCameraView to ECameraType.Top
		/// through the setter below.
		/// </summary>
		private void CameraViewsDropDownButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var text = e.ClickedItem.Text;
			cameraViewsDropDownButton.Text = text;

			EditorPreviewer.ECameraType type;
			// The drop-down items are built from ECameraType names, so parsing the clicked text
			// normally succeeds; the error path covers items whose text is not a member name.
			if (Enum.TryParse(text, out type))
			{
				CurrentCameraView = type;
			}
			else
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage("Unknown camera view of effect previewer");
			}
		}

		/// <summary>
		/// Setting this property does not change the drop-down caption; only the drop-down handler
		/// writes the caption.
		/// </summary>
		public EditorPreviewer.ECameraType CurrentCameraView
		{
			get { return effectPreviewer.CameraType; }
			set
			{
				// Equal views are ignored so the camera is not rebuilt for a repeated choice.
				if (effectPreviewer.CameraType == value)
				{
					return;
				}

				effectPreviewer.CameraType = value;
				// UpdateCamera applies the new camera type, as it does after ResetCamera in
				// OnCenterEffectClick.
				effectPreviewer.UpdateCamera();
			}
		}

		private void ChooseColorButton_Click(object sender, EventArgs e)
		{
			using (ColorDialog dlg = new ColorDialog())
			{
				dlg.AllowFullOpen = true;
				// The dialog starts with the shared custom colours from CustomColorManager.
				dlg.CustomColors = CustomColorManager.CustomColors;
				// The dialog opens on the dock panel's back colour, which is also what the swatch
				// paints; choosing a colour changes only the previewer's clear colour.
				dlg.Color = effectPreviewDockPanel.DockBackColor;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					// Only a confirmed choice reaches the previewer; Cancel leaves the clear
					// colour unchanged.
					effectPreviewer.SetAtmosphereClearColor(dlg.Color);
				}
			}
		}

		private void OnShowEmitterRotationButtonClick(object sender, EventArgs e)
		{
			// The previewer's flag is toggled first; the settings strip's visibility and the
			// button's check state are then both copied from that flag.
			effectPreviewer.AllowEmitterRotation = !effectPreviewer.AllowEmitterRotation;
			// The settings strip and the button check state follow the previewer's flag, not the
			// button, so the three stay in agreement.
			emitterRotationSettingsToolStrip.Visible = showEmitterRotationButton.Checked = effectPreviewer.AllowEmitterRotation;
		}

		/// <summary>
		/// Called on every slider change once InitializeComponent has attached it. The constructor
		/// pushes the starting value itself, because no change event fires for it.
		/// </summary>
		private void EmitteRotationRadiusSliderOnValueChanged(object sender, EventArgs eventArgs)
		{
			effectPreviewer.EmitterRotationRadius = emitteRotationRadiusSlider.Value;
		}

		private void EmitterRotationVelocitySliderOnValueChanged(object sender, EventArgs eventArgs)
		{
			effectPreviewer.EmitterRotationVelocity = emitterRotationVelocitySlider.Value;
		}

		/// <summary>
		/// Each slider's starting Value is set in its object initializer, before its ValueChanged
		/// handler is attached, so no handler runs while effectPreviewer is still null. The
		/// previewer is the last control created, and the constructor needs it right after this
		/// method returns. Layout is suspended while the items and controls are added and resumed
		/// at the end.
		/// </summary>
		private void InitializeComponent()
		{
			effectPreviewDockPanel = new DockPanel();
			effectPreviewDockPanel.Theme = new VS2015LightTheme();
			toolStrip = new ToolStrip();
			toolStrip.AutoSize = false;
			toolStrip.Height = 25;

			emitterRotationSettingsToolStrip = new ToolStrip();
			emitterRotationSettingsToolStrip.AutoSize = false;
			emitterRotationSettingsToolStrip.Height = 25;
			emitterRotationSettingsToolStrip.Dock = DockStyle.Bottom;
			emitterRotationSettingsToolStrip.Visible = false;

			effectSlider = new Slider(14, new float[] {0f, 0.5f, 1f, 1.5f, 2f}, 0.1f, false) {
				Width = 155,
				BackColor = StyleManager.CurrentStyle.ToolStripBackColor,
				HasLabel = false
			};
			effectSlider.ValueChanged += OnEffectSliderValueChanged;
			effectSliderHost = new ToolStripControlHost(effectSlider);

			emitterRotationVelocitySlider = new Slider(14, new float[] {0f, 0.5f, 1f, 1.5f, 2f}, 2f, false) {
				Width = 155,
				BackColor = StyleManager.CurrentStyle.ToolStripBackColor,
				HasLabel = false,
				Value = defaultEmitterRotationVelocity
			};
			emitterRotationVelocitySlider.ValueChanged += EmitterRotationVelocitySliderOnValueChanged;
			emitterRotationVelocitySliderHost = new ToolStripControlHost(emitterRotationVelocitySlider); 

			emitteRotationRadiusSlider = new Slider(14, new float[] { 0f, 5f, 10f, 15f, 20f }, 20f, false)
			{
				Width = 155,
				BackColor = StyleManager.CurrentStyle.ToolStripBackColor,
				HasLabel = false,
				Value = defaultEmitterRotationRadus
			};
			emitteRotationRadiusSlider.ValueChanged += EmitteRotationRadiusSliderOnValueChanged;
			emitterRotationRadiusSliderHost = new ToolStripControlHost(emitteRotationRadiusSlider); 

			stopButton = new ToolStripImageButton(Resources.StopButtonNormalSize);
			stopButton.BackColor = StyleManager.CurrentStyle.ToolStripBackColor;
			stopButton.AutoSize = false;
			stopButton.Width = 22;
			stopButton.Height = 22;
			stopButton.Margin = new Padding(3, 0, 2, 0);
			stopButton.Click += OnStopButtonClick;
			stopButton.ToolTipText = "Stop playing effect";
			
			playPauseButton = new ToolStripImageButton(Resources.PlayButtonNormalSize);
			playPauseButton.BackColor = StyleManager.CurrentStyle.ToolStripBackColor;
			playPauseButton.AutoSize = false;
			playPauseButton.Width = 44;
			playPauseButton.Height = 22;
			playPauseButton.Margin = new Padding(1, 0, 2, 0);
			playPauseButton.Click += OnPlayPauseButtonClick;
			playPauseButton.ToolTipText = "Start or continue playing effect";
			
			nextPhaseButton = new ToolStripImageButton(Resources.NextPhaseButtonNormalSize);
			nextPhaseButton.BackColor = StyleManager.CurrentStyle.ToolStripBackColor;
			nextPhaseButton.AutoSize = false;
			nextPhaseButton.Width = 22;
			nextPhaseButton.Height = 22;
			nextPhaseButton.Margin = new Padding(1, 0, 2, 0);
			nextPhaseButton.Click += OnNextPhaseButtonClick;
			nextPhaseButton.ToolTipText = "Goto to the next phase";

			cameraViewsDropDownButton = new ToolStripDropDownButton();
			cameraViewsDropDownButton.Text = EditorPreviewer.ECameraType.Perspective.ToString();
			cameraViewsDropDownButton.ToolTipText = "Change view";
			cameraViewsDropDownButton.AutoSize = false;
			cameraViewsDropDownButton.Height = 22;
			cameraViewsDropDownButton.Width = 90;
			cameraViewsDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
			cameraViewsDropDownButton.BackColor = StyleManager.CurrentStyle.ToolStripBackColor;
			cameraViewsDropDownButton.ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			cameraViewsDropDownButton.Alignment = ToolStripItemAlignment.Left;
			cameraViewsDropDownButton.TextAlign = ContentAlignment.MiddleLeft;
			cameraViewsDropDownButton.DropDownItems.AddRange(new ToolStripItem[]
			{
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Perspective.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				},
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Top.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				},
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Bottom.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				},
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Left.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				},
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Right.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				},
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Front.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				},
				new ToolStripMenuItem(EditorPreviewer.ECameraType.Back.ToString())
				{
					DisplayStyle = ToolStripItemDisplayStyle.Text,
					TextAlign = ContentAlignment.MiddleLeft,
					Alignment = ToolStripItemAlignment.Left
				}
			});
			cameraViewsDropDownButton.DropDownItemClicked += CameraViewsDropDownButton_DropDownItemClicked;

			chooseColorButton = new ToolStripSplitButton();
			chooseColorButton.AutoSize = false;
			chooseColorButton.Width = 36;
			chooseColorButton.Height = 22;
			chooseColorButton.Click += ChooseColorButton_Click;
			chooseColorButton.ToolTipText = "Choose background color";
			chooseColorButton.Paint += (sender, args) =>
			{
				Rectangle rectangle = new Rectangle(chooseColorButton.ButtonBounds.Location, chooseColorButton.ButtonBounds.Size);
				rectangle.Inflate(-5, -4);
				using (SolidBrush brush = new SolidBrush(effectPreviewDockPanel.DockBackColor))
				{
					args.Graphics.FillRectangle(brush, rectangle);
				}
				using (Pen pen = new Pen(Color.Black, 1))
				{
					args.Graphics.DrawRectangle(pen, rectangle);
				}
			};

			centerEffectButton = new ToolStripButton();
			centerEffectButton.Image = global::UiLibrary.Properties.Resources.Center_Effect;
			centerEffectButton.Click += OnCenterEffectClick;
			centerEffectButton.ToolTipText = "Centers the playing effect";

			showGridButton = new ToolStripButton();
			showGridButton.Image = global::UiLibrary.Properties.Resources.Show_Grid;
			showGridButton.Click += OnShowGridClick;
			showGridButton.ToolTipText = "Shows or hides the grid";

			defaultButton = new ToolStripButton();
			defaultButton.Image = global::UiLibrary.Properties.Resources.Cube_Shade;
			defaultButton.Click += OnSwitchToDefaultClick;
			defaultButton.ToolTipText = "Switch to Default view mode";

			wireframeButton = new ToolStripButton();
			wireframeButton.Image = global::UiLibrary.Properties.Resources.Cube_Wireframe;
			wireframeButton.Click += OnSwitchToWireframeClick;
			wireframeButton.ToolTipText = "Switch to Wireframe view mode";

			textureDensityButton = new ToolStripButton();
			textureDensityButton.Image = global::UiLibrary.Properties.Resources.Cube_CheckersA;
			textureDensityButton.Click += OnSwitchToTextureDensityClick;
			textureDensityButton.ToolTipText = "Switch to Texture Density view mode";

			textureDensityNoAlphaButton = new ToolStripButton();
			textureDensityNoAlphaButton.Image = global::UiLibrary.Properties.Resources.Cube_Checkers;
			textureDensityNoAlphaButton.Click += OnSwitchToTextureDensityNoAlphaClick;
			textureDensityNoAlphaButton.ToolTipText = "Switch to Texture Density view mode without alpha blending or additive objects";

			shaderComplexityButton = new ToolStripButton();
			shaderComplexityButton.Image = global::UiLibrary.Properties.Resources.Cube_NormalShadeA;
			shaderComplexityButton.Click += OnSwitchToShaderComplexityClick;
			shaderComplexityButton.ToolTipText = "Switch to Shader Complexity view mode";

			shaderComplexityNoAlphaButton = new ToolStripButton();
			shaderComplexityNoAlphaButton.Image = global::UiLibrary.Properties.Resources.Cube_NormalShade;
			shaderComplexityNoAlphaButton.Click += OnSwitchToShaderComplexityNoAlphaClick;
			shaderComplexityNoAlphaButton.ToolTipText = "Switch to Shader Complexity view mode without alpha blending or additive objects";

			showEmitterRotationButton = new ToolStripButton();
			showEmitterRotationButton.Text = "RotateEmitter";
			showEmitterRotationButton.Click += OnShowEmitterRotationButtonClick;
			showEmitterRotationButton.ToolTipText = "Turns emitter rotation mode on/off";

			effectPreviewDockPanel.SuspendLayout();
			toolStrip.SuspendLayout();
			emitterRotationSettingsToolStrip.SuspendLayout();
			SuspendLayout();
			// toolStrip
			toolStrip.Items.Add(stopButton);
			toolStrip.Items.Add(playPauseButton);
			toolStrip.Items.Add(nextPhaseButton);
			toolStrip.Items.Add(effectSliderHost);
			toolStrip.Items.Add(showEmitterRotationButton);
			toolStrip.Items.Add(new ToolStripSeparator());
			toolStrip.Items.Add(cameraViewsDropDownButton);
			toolStrip.Items.Add(chooseColorButton);
			toolStrip.Items.Add(centerEffectButton);
			toolStrip.Items.Add(showGridButton);
			toolStrip.Items.Add(new ToolStripSeparator());
			toolStrip.Items.Add(defaultButton);
			toolStrip.Items.Add(wireframeButton);
			toolStrip.Items.Add(textureDensityButton);
			toolStrip.Items.Add(textureDensityNoAlphaButton);
			toolStrip.Items.Add(shaderComplexityButton);
			toolStrip.Items.Add(shaderComplexityNoAlphaButton);

			// emitterRotationSettingsToolStrip
			emitterRotationSettingsToolStrip.Items.Add(new ToolStripLabel("Velocity:"));
			emitterRotationSettingsToolStrip.Items.Add(emitterRotationVelocitySliderHost);
			emitterRotationSettingsToolStrip.Items.Add(new ToolStripSeparator());
			emitterRotationSettingsToolStrip.Items.Add(new ToolStripLabel("Radius:"));
			emitterRotationSettingsToolStrip.Items.Add(emitterRotationRadiusSliderHost);

			// effectPreviewDockPanel
			effectPreviewDockPanel.ActiveAutoHideContent = null;
			effectPreviewDockPanel.Dock = DockStyle.Fill;
			effectPreviewDockPanel.DockBackColor = StyleManager.CurrentStyle.EffectEditorBackColor;
			effectPreviewDockPanel.DocumentStyle = DocumentStyle.DockingSdi;
			effectPreviewDockPanel.Location = new System.Drawing.Point(0, 0);
			effectPreviewDockPanel.Margin = new Padding(5);
			effectPreviewDockPanel.Name = "effectPreviewDockPanel";
			effectPreviewDockPanel.TabIndex = 0;
			// set theme customization
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.TextFont = new Font("Segoe UI", 9F);
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.StartColor = StyleManager.CurrentStyle.EffectTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.EndColor = StyleManager.CurrentStyle.EffectTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.TextColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.StartColor = StyleManager.CurrentStyle.EffectTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.EndColor = StyleManager.CurrentStyle.EffectTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.TextColor = StyleManager.CurrentStyle.TextForeColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.DockStripGradient.LinearGradientMode = LinearGradientMode.Vertical;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.DockStripGradient.StartColor = StyleManager.CurrentStyle.EffectTabsPanelGradientBeginColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.DockStripGradient.EndColor = StyleManager.CurrentStyle.EffectTabsPanelGradientEndColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.LinearGradientMode = LinearGradientMode.Vertical;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.StartColor = StyleManager.CurrentStyle.ActiveSubWindowHeaderGradientBeginColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.EndColor = StyleManager.CurrentStyle.SubWindowHeaderGradientEndColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.TextColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.LinearGradientMode = LinearGradientMode.Vertical;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.StartColor = StyleManager.CurrentStyle.InactiveSubWindowHeaderGradientBeginColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.EndColor = StyleManager.CurrentStyle.SubWindowHeaderGradientEndColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.TextColor = StyleManager.CurrentStyle.SelectedTextForeColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.DockStripGradient.StartColor = StyleManager.CurrentStyle.SubWindowTabsPanelBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.DockStripGradient.EndColor = StyleManager.CurrentStyle.SubWindowTabsPanelBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.StartColor = StyleManager.CurrentStyle.SubWindowTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.EndColor = StyleManager.CurrentStyle.SubWindowTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.TextColor = StyleManager.CurrentStyle.TextForeColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.StartColor = StyleManager.CurrentStyle.SubWindowTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.EndColor = StyleManager.CurrentStyle.SubWindowTabBackColor;
			effectPreviewDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.TextColor = StyleManager.CurrentStyle.TextForeColor;
			effectPreviewDockPanel.Theme.Skin.AutoHideStripSkin.TextFont = new System.Drawing.Font("Segoe UI", 9F);
			effectPreviewDockPanel.Theme.Skin.AutoHideStripSkin.DockStripGradient.StartColor = StyleManager.CurrentStyle.SubWindowTabsPanelBackColor;
			effectPreviewDockPanel.Theme.Skin.AutoHideStripSkin.DockStripGradient.EndColor = StyleManager.CurrentStyle.SubWindowTabsPanelBackColor;
			effectPreviewDockPanel.Theme.Skin.AutoHideStripSkin.TabGradient.StartColor = StyleManager.CurrentStyle.SubWindowTabBackColor;
			effectPreviewDockPanel.Theme.Skin.AutoHideStripSkin.TabGradient.EndColor = StyleManager.CurrentStyle.SubWindowTabBackColor;
			effectPreviewDockPanel.Theme.Skin.AutoHideStripSkin.TabGradient.TextColor = StyleManager.CurrentStyle.TextForeColor;

			toolStrip.Renderer = DarkThemeRenderer.Instance;
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;

			emitterRotationSettingsToolStrip.Renderer = DarkThemeRenderer.Instance;
			emitterRotationSettingsToolStrip.GripStyle = ToolStripGripStyle.Hidden;

			// EffectPreviewPanel
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			Icon = global::UiLibrary.Properties.Resources.TransparentIcon;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.None;
			Font = new Font("Segoe UI", 8F);
			Name = "EffectPreviewPanel";
			ShowHint = DockState.DockLeft;
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Effect Preview Panel";
			HideOnClose = true;
			
			DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
			
			Controls.Add(emitterRotationSettingsToolStrip);

			effectPreviewer = new EffectEditorPreviewer("Effect previewer")
			{
				BackColor = StyleManager.CurrentStyle.EffectEditorBackColor,
				Dock = DockStyle.Fill
			};
			Controls.Add(effectPreviewer);
			Controls.Add(toolStrip);
			
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();

			emitterRotationSettingsToolStrip.ResumeLayout(false);
			emitterRotationSettingsToolStrip.PerformLayout();

			effectPreviewDockPanel.ResumeLayout(false);
			effectPreviewDockPanel.PerformLayout();

			ResumeLayout(false);
		}
	}
}
