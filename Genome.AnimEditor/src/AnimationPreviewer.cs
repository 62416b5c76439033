/*
 * Hosts the dockable preview for the animation blueprint of the active view: a preview panel with
 * a tool strip for choosing the preview model, play and pause, camera view, grid and object
 * visibility, and view mode. OnActiveViewChanged swaps the active document and its blueprint
 * instance into the panel, and ConfigureBlueprintInstance then pushes the mesh, skeleton and
 * effects flags and the playing state, which live in this class so they carry from one document to
 * the next. Choosing a model issues a command on the document, and the document's
 * ModifiedStatusChanged event reloads the visual when its id no longer matches the loaded one. A
 * 30 ms timer keeps the play button in step with loading and holds a paused preview paused. The
 * tool strip must exist before the timer starts or PlayingState changes, since both touch
 * playPauseButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Forms;
using Genome.AnimEditor.Properties;
using DortaLor;
using AlnoTix;
using ResourceSelectorPlugin;
using UiLibrary;
using UiLibrary.Commands;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Views;
using AnimationPreviewPanel = Genome.AnimEditor.Forms.AnimationPreviewPanel;

namespace Genome.AnimEditor
{
  /// <summary>
  /// Component for visualizing and controlling preview of the active animation blueprint
  /// </summary>
  internal class AnimationPreviewer : DockContent, IDisposable
  {
    #region Private types

    /// <summary>
    /// Specifies playing state of blueprint preview animation
    /// </summary>
    private enum BlueprintPlayingState
    {
      /// <summary>
      /// Values start at 1, so the zero default of this enum is not a named state and would land in
      /// the default branches of the switches below.
      /// </summary>
      Playing = 1,
      Paused = 2
    }

    #endregion

    #region Private constants

    /// <summary>
    /// Edge length in pixels of the square tool strip buttons; the strip itself is 20 pixels high.
    /// </summary>
    private const int ButtonSize = 18;
    /// <summary>
    /// Timer period; 30 ms gives about 33 checks per second of load and play state.
    /// </summary>
    private const int TimerIntervalInMs = 30;
    /// <summary>
    /// The tooltip names the action a click will take, so while playing the button offers pausing
    /// and while paused it offers playing.
    /// </summary>
    private const String PauseAnimationText = "Pause playing animation";
    private const String PlayAnimationText = "Start playing animation";

    #endregion

    #region Private data

    /// <summary>
    /// Kept here rather than on the blueprint instance so they outlive instance swaps;
    /// ConfigureBlueprintInstance copies them onto each new instance. The skeleton starts hidden
    /// and mesh and effects shown, and the toggle buttons take their initial Checked state from
    /// these fields.
    /// </summary>
    private Boolean skeletonVisibility;
    private Boolean meshVisibility = true;
    private Boolean effectsVisibility = true;
    /// <summary>
    /// Set on the field rather than through the property, so no button update runs before the
    /// button exists; the pause image the play button starts with matches this Playing value.
    /// </summary>
    private BlueprintPlayingState playingState = BlueprintPlayingState.Playing;
    /// <summary>
    /// Written only through ActiveDocument, apart from Dispose, so its ModifiedStatusChanged
    /// subscription stays paired with the reference held.
    /// </summary>
    private BaseAnimationBlueprintDocument activeDocument;
    private ToolStrip toolStrip;
    private ToolStripImageButton selectResourceButton;
    private ToolStripImageButton toggleMeshButton;
    private ToolStripImageButton toggleSkeletonButton;
    private ToolStripImageButton toggleEffectsButton;
    private ToolStripImageButton toggleDefaultViewModeButton;
    private ToolStripImageButton toggleWireframeViewModeButton;
    private ToolStripImageButton toggleTextureDensityViewModeButton;
    private ToolStripImageButton toggleTextureDensityViewModeWithoutAlphaButton;
    private ToolStripImageButton toggleShaderComplexityViewModeButton;
    private ToolStripImageButton toggleShaderComplexityViewModeWithoutAlphaButton;
    private ToolStripImageButton playPauseButton;
    private ResourceSelectorDropDown<VisualResource> resourceSelector;
    /// <summary>
    /// System.Timers timer whose Elapsed is marshalled onto the preview panel's thread through
    /// SynchronizingObject, so its handler may touch controls.
    /// </summary>
    private System.Timers.Timer timer;

    #endregion

    #region Private properties

    /// <summary>
    /// Property that wraps <c>activeDocument</c>.
    /// Provides more advanced assignment logic.
    /// </summary>
    private BaseAnimationBlueprintDocument ActiveDocument
    {
      get
      {
        return this.activeDocument;
      }
      set
      {
        // The reference check keeps a repeated assignment of the same document from subscribing
        // the handler a second time. Null is allowed on either side and just skips the matching
        // subscribe or unsubscribe step.
        if (this.activeDocument != value)
        {
          // unsubscribe from modified status events of the old one
          if (this.activeDocument != null)
          {
            // Detaching from the outgoing document means its later modifications no longer reload
            // this preview.
            this.activeDocument.ModifiedStatusChanged -= this.ActiveDocumentOnModifiedStatusChanged;
          }

          this.activeDocument = value;

          // subscribe for modified status events of the new document
          if (this.activeDocument != null)
          {
            this.activeDocument.ModifiedStatusChanged += this.ActiveDocumentOnModifiedStatusChanged;
          }
        }
      }
    }

    /// <summary>
    /// Property that wraps <c>playingState</c>.
    /// Provides more advanced assignment logic.
    /// </summary>
    private BlueprintPlayingState PlayingState
    {
      get
      {
        return this.playingState;
      }

      set
      {
        // Only a real change refreshes the button; callers still have to call
        // ConfigureBlueprintInstance to apply the new state to the instance.
        if (this.playingState != value)
        {
          this.playingState = value;

          switch (this.playingState)
          {
            case BlueprintPlayingState.Playing:
              {
                this.playPauseButton.ToolTipText = AnimationPreviewer.PauseAnimationText;
                this.playPauseButton.Image = Resources.PauseButton;
                break;
              }

            // While paused, the play image and text offer resuming.
            case BlueprintPlayingState.Paused:
              {
                this.playPauseButton.ToolTipText = AnimationPreviewer.PlayAnimationText;
                this.playPauseButton.Image = Resources.PlayButton;
                break;
              }

            // Reached only for a value outside the two named states, such as the zero default.
            default:
              {
                ToolFramework.Instance.MessageService?.PostErrorMessage(String.Format("[Genome] Unknown enum value: {0}", this.playingState));
                break;
              }
          }

          // Invalidate makes the button repaint with its new image.
          this.playPauseButton.Invalidate();
        }
      }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets a reference to the preview associated with the blueprint
    /// </summary>
    public AnimationPreviewPanel PreviewPanel { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a single instance of class <c>AnimationPreviewer</c>
    /// </summary>
    public AnimationPreviewer()
    {
      // preview panel
      this.PreviewPanel = new AnimationPreviewPanel();
      // The panel is added before the tool strip is built, because AddToolStrip places the strip
      // inside the panel's own controls.
      this.Controls.Add(this.PreviewPanel);

      // select buttons
      this.resourceSelector = new ResourceSelectorDropDown<VisualResource>();
      // Closing the drop-down is the point at which a chosen model is committed to the document.
      this.resourceSelector.Closed += this.ResourceSelectorOnClosed;
      // The tool strip, including playPauseButton, must exist before the timer starts, since
      // TimerOnElapsed reads that button on every tick.
      this.AddToolStrip();

      // update timer
      this.timer = new System.Timers.Timer(AnimationPreviewer.TimerIntervalInMs)
        {
          SynchronizingObject = this.PreviewPanel
        };
      this.timer.Elapsed += this.TimerOnElapsed;
      // The timer runs for the whole life of the control, with or without an active document; its
      // handler copes with a null instance.
      this.timer.Start();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Disposes an instance of the class
    /// </summary>
    /// <param name="disposing">true if called from IDispose.Dispose, false otherwise</param>
    protected override void Dispose(Boolean disposing)
    {
      // Base disposal runs first; the owned selector, timer and panel are then disposed and set to
      // null, so a repeated call finds null and skips them.
      base.Dispose(disposing);
      if (disposing)
      {
        // The Closed handler is removed before disposal so a close raised during teardown does not
        // reach ResourceSelectorOnClosed.
        if (this.resourceSelector != null)
        {
          this.resourceSelector.Closed -= this.ResourceSelectorOnClosed;
          this.resourceSelector.Dispose();
          this.resourceSelector = null;
        }

        if (this.timer != null)
        {
          // Stop ends the periodic Elapsed calls, which read PreviewPanel and playPauseButton,
          // before the timer is disposed.
          this.timer.Stop();
          this.timer.Dispose();
          this.timer = null;
        }

        if (this.PreviewPanel != null)
        {
          this.PreviewPanel.Dispose();
          this.PreviewPanel = null;
        }

        // Done on the field directly, with the same unsubscription the ActiveDocument setter
        // performs.
        if (this.activeDocument != null)
        {
          this.activeDocument.ModifiedStatusChanged -= this.ActiveDocumentOnModifiedStatusChanged;
          this.activeDocument = null;
        }
      }
    }

    #endregion

    #region Methods

    #region Switches

    /// <summary>
    /// Method updates switches according to <c>activeView</c> state
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="eventArgs">system event argument</param>
    public void OnActiveViewChanged(Object sender,
                                    ActiveViewEventArgs eventArgs)
    {
      // Resource selection needs a view; a null NextView disables the button.
      this.selectResourceButton.Enabled = eventArgs.NextView != null;
      // A view whose document is not an animation blueprint document gives null here, which clears
      // the active document and its subscription.
      this.ActiveDocument = eventArgs.NextView?.WorkingDocument as BaseAnimationBlueprintDocument;
      // The outgoing instance is paused only when playing, so it stops advancing once it leaves
      // the panel; a paused preview needs nothing.
      if (this.PlayingState == BlueprintPlayingState.Playing)
      {
        this.PreviewPanel.BlueprintInstance?.Pause();
      }

      // The instance is read again from the view rather than from ActiveDocument; both give null
      // for a view without a blueprint document, leaving the panel empty.
      this.PreviewPanel.BlueprintInstance = (eventArgs.NextView?.WorkingDocument as BaseAnimationBlueprintDocument)?.AnimationBlueprintInstance;
      // The new instance receives this previewer's flags and playing state, then buttons follow
      // its load state and the camera resets. Example: with Playing set and mesh hidden, a newly
      // shown instance is told to hide its mesh and then Play.
      this.ConfigureBlueprintInstance();
      this.UpdateButtonsEnableState();
      this.PreviewPanel.ResetOffsetAndZoom();
    }

    /// <summary>
    /// Method adds new tool strip with switches
    /// </summary>
    private void AddToolStrip()
    {
      // Layout is suspended while the strip and its items are added, so the panel lays out once at
      // ResumeLayout.
      this.PreviewPanel.SuspendLayout();
      {
        // Fixed 20-pixel height with AutoSize off, and every item gets an explicit size. The order
        // of the Add calls below sets the left-to-right order: resource selector, player, camera,
        // object switches, view modes.
        this.toolStrip = new ToolStrip
          {
            Renderer = DarkThemeRenderer.Instance,
            GripStyle = ToolStripGripStyle.Hidden,
            AutoSize = false,
            Height = 20
          };

        // add toolStrip as child to preview panel
        this.PreviewPanel.Controls.Add(this.toolStrip);
        // add selecting button
        this.AddVisualResourceSelector();
        // add player buttons
        this.AddPlayerButtons();
        // add camera switch buttons
        this.AddCameraSwitches();
        // add grid and object visibility switch buttons
        this.AddObjectSwitches();
        // add view mode switch buttons
        this.AddViewingModeSwitches();
      }
      this.PreviewPanel.ResumeLayout();
    }

    /// <summary>
    /// Adds camera switch buttons to the tool strip
    /// </summary>
    private void AddCameraSwitches()
    {
      // Drop-down that shows the current camera view by name, starting on Perspective, with a
      // fixed width of 89 pixels.
      var toolStripDropDownButton = new ToolStripDropDownButton
        {
          Text = @"Perspective",
          ToolTipText = @"Change view",
          AutoSize = false,
          Height = AnimationPreviewer.ButtonSize,
          Width = 89,
          DisplayStyle = ToolStripItemDisplayStyle.Text,
          Alignment = ToolStripItemAlignment.Left,
          TextAlign = ContentAlignment.MiddleLeft
        };
      // Each menu item's text is the enum member name from ToString, because ChangeCameraView
      // parses the clicked text back into a CameraView; changing the text to anything else breaks
      // that round trip.
      toolStripDropDownButton.DropDownItems.AddRange(
        new ToolStripItem[]
          {
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Perspective.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              },
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Front.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              },
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Back.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              },
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Right.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              },
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Left.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              },
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Top.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              },
            new ToolStripMenuItem(AnimationPreviewPanel.CameraView.Bottom.ToString())
              {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Alignment = ToolStripItemAlignment.Left
              }
          });
      // For DropDownItemClicked the sender is the drop-down button, which ChangeCameraView
      // relabels with the clicked text. Example: clicking Top shows "Top" on the button and sets
      // the panel's camera to Top.
      toolStripDropDownButton.DropDownItemClicked += (sender, args) => this.ChangeCameraView(sender as ToolStripDropDownButton, 
                                                                                             args.ClickedItem.Text);
      this.toolStrip.Items.Add(toolStripDropDownButton);

      // Center button; CenterView resets offset and zoom.
      var toolStripButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Center_Effect)
        {
          ToolTipText = @"Center in view", 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      toolStripButton.Click += (sender, args) => this.CenterView();
      this.toolStrip.Items.Add(toolStripButton);
    }

    /// <summary>
    /// Method changes camera view of editor
    /// </summary>
    /// <param name="toolStripDropDownButton">the button to update text</param>
    /// <param name="newItem">new item to show</param>
    private void ChangeCameraView(ToolStripDropDownButton toolStripDropDownButton,
                                  String newItem)
    {
      // The label changes before any check, so it updates even when the steps below fail.
      toolStripDropDownButton.Text = newItem;
      // Each handler checks the panel because Dispose sets it to null; a late event then posts an
      // error instead of throwing.
      if (this.PreviewPanel == null)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage("Preview panel of animation previewer is null");
        return;
      }

      // Only names of CameraView members parse; anything else is reported and leaves the camera
      // unchanged.
      if (!Enum.TryParse(newItem, out AnimationPreviewPanel.CameraView cameraView))
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage("Unknown camera view of animation previewer");
        return;
      }

      this.PreviewPanel.CurrentCameraView = cameraView;
    }

    /// <summary>
    /// Resets camera offset and zoom of the preview
    /// </summary>
    private void CenterView()
    {
      if (this.PreviewPanel == null)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage("Preview panel of animation previewer is null");
        return;
      }

      // The same reset that runs when the active view changes or a new visual is loaded.
      this.PreviewPanel.ResetOffsetAndZoom();
    }

    /// <summary>
    /// Adds object switch buttons to the tool strip
    /// </summary>
    private void AddObjectSwitches()
    {
      // The grid button starts checked and is never disabled; its state reaches the panel only
      // through ToggleGrid on each click.
      var toolStripToggleGridButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Show_Grid) 
        { 
          ToolTipText = @"Toggle grid", 
          CheckOnClick = true, 
          Checked = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      // CheckOnClick toggles Checked as part of the click, and the handler reads that value from
      // the sender, so the panel receives the state after the click.
      toolStripToggleGridButton.Click += (sender, args) => this.ToggleGrid(((ToolStripImageButton)sender).Checked);
      this.toolStrip.Items.Add(toolStripToggleGridButton);

      this.toolStrip.Items.Add(new ToolStripSeparator { Margin = new Padding(4, 0, 5, 0) });

      // Mesh, skeleton and effects buttons start disabled; UpdateButtonsEnableState enables them
      // once an instance reports the state each one needs.
      this.toggleMeshButton = new ToolStripImageButton(UiLibrary.Properties.Resources.ToggleMesh)
        {
          ToolTipText = @"Toggle mesh", 
          CheckOnClick = true, 
          Checked = this.meshVisibility, 
          Enabled = false, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        }; 
      this.toggleMeshButton.Click += (sender, args) => this.ToggleMesh(((ToolStripImageButton)sender).Checked);
      this.toolStrip.Items.Add(this.toggleMeshButton);

      this.toggleSkeletonButton = new ToolStripImageButton(UiLibrary.Properties.Resources.ToggleSkeleton)
        {
          ToolTipText = @"Toggle skeleton",
          Enabled = false, 
          Checked = this.skeletonVisibility, 
          CheckOnClick = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleSkeletonButton.Click += (sender, args) => this.ToggleSkeleton(((ToolStripImageButton)sender).Checked);
      this.toolStrip.Items.Add(this.toggleSkeletonButton);

      this.toggleEffectsButton = new ToolStripImageButton(UiLibrary.Properties.Resources.ToggleEffects)
        {
          ToolTipText = @"Toggle effects", 
          CheckOnClick = true, 
          Checked = this.effectsVisibility, 
          Enabled = false, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleEffectsButton.Click += (sender, args) => this.ToggleEffects(((ToolStripImageButton)sender).Checked);
      this.toolStrip.Items.Add(this.toggleEffectsButton);

      var toggleSocketsButton = new ToolStripImageButton(UiLibrary.Properties.Resources.ToggleSockets)
        {
          ToolTipText = @"Toggle sockets", 
          Enabled = false, 
          CheckOnClick = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toolStrip.Items.Add(toggleSocketsButton);

      // additional toolStrip separator
      this.toolStrip.Items.Add(new ToolStripSeparator { Margin = new Padding(4, 0, 5, 0) });
    }

    /// <summary>
    /// Enables or disables showing grid in preview
    /// </summary>
    /// <param name="showGrid">if true then shows grid, otherwise hides it</param>
    private void ToggleGrid(Boolean showGrid)
    {
      if (this.PreviewPanel == null)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage("Preview panel of animation previewer is null");
        return;
      }

      this.PreviewPanel.ShowGrid = showGrid;
    }

    /// <summary>
    /// Enables or disables mesh visibility in preview
    /// </summary>
    /// <param name="showMesh">true if show mesh is requested</param>
    private void ToggleMesh(Boolean showMesh)
    {
      // The flag is stored first so it also applies to instances swapped in later;
      // ConfigureBlueprintInstance then reapplies all three flags and the playing state to the
      // current instance, if there is one.
      this.meshVisibility = showMesh;
      this.ConfigureBlueprintInstance();
    }

    /// <summary>
    /// Enables or disables skeleton visibility in preview
    /// </summary>
    /// <param name="showSkeleton">true if show skeleton is requested</param>
    private void ToggleSkeleton(Boolean showSkeleton)
    {
      // Same store-then-reapply pattern as ToggleMesh.
      this.skeletonVisibility = showSkeleton;
      this.ConfigureBlueprintInstance();
    }

    /// <summary>
    /// Enables or disables effects visibility in preview
    /// </summary>
    /// <param name="showEffects">true if show effects is requested</param>
    private void ToggleEffects(Boolean showEffects)
    {
      // Same store-then-reapply pattern as ToggleMesh.
      this.effectsVisibility = showEffects;
      this.ConfigureBlueprintInstance();
    }

    /// <summary>
    /// Adds viewing mode switch buttons to the tool strip
    /// </summary>
    private void AddViewingModeSwitches()
    {
      // The six view mode buttons act as one radio group: each click sets the panel's mode, then
      // UpdateViewModeButtonsState rechecks only the button for that mode. Default starts checked.
      this.toggleDefaultViewModeButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Cube_Shade) 
        { 
          ToolTipText = @"Toggle default view mode", 
          CheckOnClick = true, 
          Checked = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleDefaultViewModeButton.Click += (sender, args) =>
        {
          this.SelectViewMode(AnimationPreviewPanel.ViewMode.Default);
        };
      this.toolStrip.Items.Add(this.toggleDefaultViewModeButton);

      this.toggleWireframeViewModeButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Cube_Wireframe) 
        { 
          ToolTipText = @"Toggle wireframe view mode", 
          CheckOnClick = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleWireframeViewModeButton.Click += (sender, args) =>
        {
          this.SelectViewMode(AnimationPreviewPanel.ViewMode.Wireframe);
        };
      this.toolStrip.Items.Add(this.toggleWireframeViewModeButton);

      this.toggleTextureDensityViewModeButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Cube_CheckersA) 
        { 
          ToolTipText = @"Toggle texture density view mode", 
          CheckOnClick = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleTextureDensityViewModeButton.Click += (sender, args) =>
        {
          this.SelectViewMode(AnimationPreviewPanel.ViewMode.TextureDensity);
        };
      this.toolStrip.Items.Add(this.toggleTextureDensityViewModeButton);

      this.toggleTextureDensityViewModeWithoutAlphaButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Cube_Checkers)
        {
          ToolTipText = @"Toggle texture density view mode without alpha blending or additive objects",
          CheckOnClick = true,
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleTextureDensityViewModeWithoutAlphaButton.Click += (sender, args) =>
        {
          this.SelectViewMode(AnimationPreviewPanel.ViewMode.TextureDensityWithoutAlphaBlending);
        };
      this.toolStrip.Items.Add(this.toggleTextureDensityViewModeWithoutAlphaButton);

      this.toggleShaderComplexityViewModeButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Cube_NormalShadeA) 
        { 
          ToolTipText = @"Toggle shader complexity view mode", 
          CheckOnClick = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleShaderComplexityViewModeButton.Click += (sender, args) =>
        {
          this.SelectViewMode(AnimationPreviewPanel.ViewMode.ShaderComplexity);
        };
      this.toolStrip.Items.Add(this.toggleShaderComplexityViewModeButton);

      this.toggleShaderComplexityViewModeWithoutAlphaButton = new ToolStripImageButton(UiLibrary.Properties.Resources.Cube_NormalShade) 
        { 
          ToolTipText = @"Toggle shader complexity view mode without alpha blending or additive objects", 
          CheckOnClick = true, 
          AutoSize = false, 
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.toggleShaderComplexityViewModeWithoutAlphaButton.Click += (sender, args) =>
        {
          this.SelectViewMode(AnimationPreviewPanel.ViewMode.ShaderComplexityWithoutAlphaBlending);
        };
      this.toolStrip.Items.Add(this.toggleShaderComplexityViewModeWithoutAlphaButton);
    }

    /// <summary>
    /// Selects the view mode
    /// </summary>
    /// <param name="viewMode">new <see cref="AnimationPreviewPanel.ViewMode"/> to select</param>
    private void SelectViewMode(AnimationPreviewPanel.ViewMode viewMode)
    {
      if (this.PreviewPanel == null)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage("Preview panel of animation previewer is null");
        return;
      }

      // The panel's mode is the source of truth; the button states are derived from it afterwards.
      this.PreviewPanel.CurrentViewMode = viewMode;
      this.UpdateViewModeButtonsState();
    }

    /// <summary>
    /// Method updates the state of view mode buttons in toolbar
    /// </summary>
    private void UpdateViewModeButtonsState()
    {
      if (this.PreviewPanel == null)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage("Preview panel of animation previewer is null");
        return;
      }

      // The chained assignments clear all six buttons: this line sets both shader complexity
      // buttons to false, and each following line copies that false to the next button.
      this.toggleShaderComplexityViewModeButton.Checked = this.toggleShaderComplexityViewModeWithoutAlphaButton.Checked = false;
      this.toggleTextureDensityViewModeWithoutAlphaButton.Checked = this.toggleShaderComplexityViewModeButton.Checked;
      this.toggleTextureDensityViewModeButton.Checked = this.toggleTextureDensityViewModeWithoutAlphaButton.Checked;
      this.toggleWireframeViewModeButton.Checked = this.toggleTextureDensityViewModeButton.Checked;
      this.toggleDefaultViewModeButton.Checked = this.toggleWireframeViewModeButton.Checked;
      // Exactly the button for the current mode is then checked. This also undoes the CheckOnClick
      // toggle when an already checked button is clicked, so it stays checked; a mode not listed
      // leaves all six unchecked.
      switch (this.PreviewPanel.CurrentViewMode)
      {
        case AnimationPreviewPanel.ViewMode.Default:
          this.toggleDefaultViewModeButton.Checked = true;
          break;

        case AnimationPreviewPanel.ViewMode.Wireframe:
          this.toggleWireframeViewModeButton.Checked = true;
          break;

        case AnimationPreviewPanel.ViewMode.TextureDensity:
          this.toggleTextureDensityViewModeButton.Checked = true;
          break;

        case AnimationPreviewPanel.ViewMode.TextureDensityWithoutAlphaBlending:
          this.toggleTextureDensityViewModeWithoutAlphaButton.Checked = true;
          break;

        case AnimationPreviewPanel.ViewMode.ShaderComplexity:
          this.toggleShaderComplexityViewModeButton.Checked = true;
          break;

        case AnimationPreviewPanel.ViewMode.ShaderComplexityWithoutAlphaBlending:
          this.toggleShaderComplexityViewModeWithoutAlphaButton.Checked = true;
          break;
      }
    }

    #endregion

    #region Choose target blueprint resource or balist

    /// <summary>
    /// Adds the button for selecting the visual resource to the tool strip.
    /// </summary>
    private void AddVisualResourceSelector()
    {
      // Disabled until OnActiveViewChanged sees a non-null view.
      this.selectResourceButton = new ToolStripImageButton(UiLibrary.Properties.Resources.OpenResourceManagerButton)
        {
          ToolTipText = @"Select visual resource",
          Enabled = false,
          AutoSize = false,
          Height = AnimationPreviewer.ButtonSize, 
          Width = AnimationPreviewer.ButtonSize
        };
      this.selectResourceButton.Click += (sender, args) =>
        {
          // The selector opens only when it is not already showing, so repeated clicks do not
          // reopen it.
          if ((this.resourceSelector == null) ||
              (!this.resourceSelector.IsShown))
          {
            this.OpenResourceSelector();
          }
        };
      this.toolStrip.Items.Add(this.selectResourceButton);
    }

    /// <summary>
    /// Opens the resource selector
    /// </summary>
    private void OpenResourceSelector()
    {
      // The current preview model id comes from the blueprint resource for a resource document and
      // from the blueprint's associated model otherwise. Any exception while reading the id or
      // showing the drop-down is posted as an error with its message and stack trace rather than
      // thrown.
      try
      {
        // get selected model id
        var modelId = this.ActiveDocument is AnimationBlueprintResourceDocument
                        ? (this.ActiveDocument as AnimationBlueprintResourceDocument).AnimationBlueprintResource.PreviewVisualResourceId
                        : this.ActiveDocument.AnimationBlueprint.AssociatedModelId;
        // Guid.Empty means no model, so the selector opens with nothing selected; otherwise the
        // looked-up resource is used, or null when it is not a VisualResource.
        this.resourceSelector.ActiveResource = modelId != Guid.Empty
                                                 ? ResourceManager.Instance.GetResource(modelId) as VisualResource
                                                 : null;
        // The drop-down opens at the mouse position.
        this.resourceSelector.Show(this.toolStrip, System.Windows.Forms.Cursor.Position);
      }
      catch (Exception e)
      {
        ToolFramework.Instance.MessageService?.PostErrorMessage(String.Format("[Genome] Can not open resource selector. Detailed error message: {0}\nCall stack:\n{1}", e.Message, e.StackTrace));
      }
    }

    /// <summary>
    /// Event handler for resource selector drop down closed
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="toolStripDropDownClosedEventArgs">supply argument from <c>closed</c> method</param>
    private void ResourceSelectorOnClosed(Object sender,
                                          ToolStripDropDownClosedEventArgs toolStripDropDownClosedEventArgs)
    {
      // A cleared selection becomes Guid.Empty, the same value that means no model when the
      // selector opens.
      var newModelId = this.resourceSelector.ActiveResource?.GUID ?? Guid.Empty;
      // The document type picks the same id source as OpenResourceSelector and the matching
      // command type.
      if (this.ActiveDocument is AnimationBlueprintResourceDocument)
      {
        var animationBlueprintResource = (this.ActiveDocument as AnimationBlueprintResourceDocument).AnimationBlueprintResource;
        // A command is issued only when the id changes, so closing without a new choice adds
        // nothing to the document's commands.
        if (animationBlueprintResource.PreviewVisualResourceId != newModelId)
        {
          this.ActiveDocument.Commands.Do(new ChangePreviewBlueprintResourceModelCommand(animationBlueprintResource, newModelId));
        }
      }
      else
      {
        if (this.ActiveDocument.AnimationBlueprint.AssociatedModelId != newModelId)
        {
          this.ActiveDocument.Commands.Do(new ChangePreviewModelCommand(this.ActiveDocument.AnimationBlueprint, newModelId));
        }
      }
    }

    /// <summary>
    /// Handles <c>ModifiedStatusChanged</c> event of the active document.
    /// Updates <c>PreviewPanel</c> if the selected model has been modified.
    /// </summary>
    /// <param name="sender">sender of event</param>
    /// <param name="modifiedStatusEventArgs">event argument</param>
    private void ActiveDocumentOnModifiedStatusChanged(Object sender,
                                                       ModifiedStatusEventArgs modifiedStatusEventArgs)
    {
      // The id the document now names as preview model, read from the same source as in
      // OpenResourceSelector.
      var reloadVisualId = this.ActiveDocument is AnimationBlueprintResourceDocument 
                             ? (this.ActiveDocument as AnimationBlueprintResourceDocument).AnimationBlueprintResource.PreviewVisualResourceId 
                             : this.activeDocument.AnimationBlueprint.AssociatedModelId;

      // Every modification of the document lands here, but only a model id that differs from the
      // loaded one causes a reload. Example: loaded id A, document now names B, so B is loaded,
      // the camera reset, the instance reconfigured and the buttons refreshed; with A still named,
      // nothing happens.
      if ((this.PreviewPanel.BlueprintInstance == null) ||
          (this.PreviewPanel.BlueprintInstance.GetLoadedVisualId() != reloadVisualId))
      {
        // With no instance LoadVisual is skipped, though the reset and refresh calls below still
        // run.
        this.PreviewPanel.BlueprintInstance?.LoadVisual(reloadVisualId);
        this.PreviewPanel.ResetOffsetAndZoom();
        this.ConfigureBlueprintInstance();
        this.UpdateButtonsEnableState();
      }
    }

    #endregion
    #region Preview
    /// <summary>
    /// Updates buttons in toolbar according in given blueprint preview state
    /// </summary>
    private void UpdateButtonsEnableState()
    {
      // Each button needs a different readiness: skeleton needs an available skeleton, mesh and
      // effects a loaded visual, and play both a loaded visual and a loaded instance.
      var instance = this.PreviewPanel.BlueprintInstance;
      this.toggleSkeletonButton.Enabled = ((instance != null) && (instance.IsSkeletonAvailable()));
      this.toggleMeshButton.Enabled = this.toggleEffectsButton.Enabled = instance != null && instance.IsVisualLoaded();
      this.playPauseButton.Enabled = instance != null && instance.IsVisualLoaded() && instance.IsLoaded();
    }

    /// <summary>
    /// Update state of the blueprint preview component
    /// </summary>
    private void ConfigureBlueprintInstance()
    {
      // Without an instance there is nothing to configure; the flags stay stored for the next one.
      if (this.PreviewPanel?.BlueprintInstance != null)
      {
        var instance = this.PreviewPanel.BlueprintInstance;

        // All three flags and the playing state are pushed every time, so callers can invoke this
        // after any single change without tracking what differs.
        instance.SetSkeletonVisibility(this.skeletonVisibility);
        instance.SetEffectsVisibility(this.effectsVisibility);
        instance.SetMeshVisibility(this.meshVisibility);

        switch (this.PlayingState)
        {
          case BlueprintPlayingState.Playing:
            {
              // Play and Pause are sent even when the instance is already in that state.
              instance.Play();
              break;
            }

          case BlueprintPlayingState.Paused:
            {
              instance.Pause();
              break;
            }

          // Reached only for a value outside the two named states.
          default:
            {
              ToolFramework.Instance.MessageService?.PostErrorMessage(String.Format("[Genome] Unknown enum value: {0}", this.playingState));
              break;
            }
        }

      }
    }

    #endregion

    #region Player

    /// <summary>
    /// Adds playing buttons to the tool strip
    /// </summary>
    private void AddPlayerButtons()
    {
      // Separators with 4-pixel margins on both sides set the play button apart.
      this.toolStrip.Items.Add(new ToolStripSeparator { Margin = new Padding(4, 0, 4, 0) });

      // Starts with the pause image and text to match the initial Playing state, and disabled
      // until the timer or UpdateButtonsEnableState sees a loaded instance; its width is two
      // button sizes.
      this.playPauseButton = new ToolStripImageButton(Resources.PauseButton)
        {
          AutoSize = false,
          Enabled = false,
          Width = 36,
          Height = AnimationPreviewer.ButtonSize,
          Margin = new Padding(1, 0, 1, 0),
          ToolTipText = AnimationPreviewer.PauseAnimationText
        };
      this.playPauseButton.Click += (sender, args) =>
        {
          // Flipping the state swaps icon and tooltip in the PlayingState setter; the instance is
          // updated on the next line.
          this.PlayingState = this.PlayingState == AnimationPreviewer.BlueprintPlayingState.Playing
                                ? AnimationPreviewer.BlueprintPlayingState.Paused
                                : AnimationPreviewer.BlueprintPlayingState.Playing;
          this.ConfigureBlueprintInstance();
        };
      this.toolStrip.Items.Add(this.playPauseButton);

      this.toolStrip.Items.Add(new ToolStripSeparator { Margin = new Padding(4, 0, 4, 0) });
    }

    /// <summary>
    /// Method is called periodically to update state of the <c>blueprint</c>
    /// </summary>
    /// <param name="sender">timer object</param>
    /// <param name="elapsedEventArgs">system event argument</param>
    private void TimerOnElapsed(Object sender,
                                ElapsedEventArgs elapsedEventArgs)
    {
      // Runs on the panel's thread every 30 ms, through SynchronizingObject.
      var instance = this.PreviewPanel.BlueprintInstance;
      // Refreshed on every tick, so the play button follows loading that finishes between other
      // events.
      this.playPauseButton.Enabled = instance != null && instance.IsVisualLoaded() && instance.IsLoaded();
      // stop animation playing right after break point to have good representation of time events
      if (instance != null && instance.IsVisualLoaded() && instance.IsLoaded() && instance.IsPlaying() && this.PlayingState == BlueprintPlayingState.Paused)
      {
        // If the instance reports playing while this previewer is paused, it is paused again, so a
        // paused preview runs at most until the next tick.
        instance.Pause();
      }
    }

    #endregion
    #endregion
  }
}
