/*
 * Hosts the editor view for one effect instance document: a timeline strip along the top and a
 * docking panel below it, where a preview renderer is placed the first time the view gets a
 * parent. The timeline and the effect stay in step in both directions. Each per-frame Update
 * advances the effect and renderer and copies the playing time onto the timeline, while user
 * changes on the timeline write the chosen time back into the effect. View-mode flags and the
 * playback commands pass through to the renderer or the effect. These members need the renderer,
 * so they fail until the view has been parented.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Documents;
using DortaLor;
using AlnoTix;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;
using DockContent = QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters.DockContent;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Views
{
    /// <summary>
    /// Runs per frame through IUpdateable.Update, and takes its document through the base view's
    /// WorkingDocument.
    /// </summary>
    public class EffectInstanceView : ScrollableDocumentView, IUpdateable
    {
        /// <summary>
        /// Holds the renderer tab; this is separate from the inherited DockPanel that
        /// EffectParameters searches.
        /// </summary>
        private DockPanel mainDockPanel;
        /// <summary>
        /// Stays null until the first non-null parent is set; every member that throws on a null
        /// renderer depends on that moment.
        /// </summary>
        private EffectEditorPreviewer renderFrame;
        private Timeline timeline;
        /// <summary>
        /// Makes UpdateTimeline size the timeline only once, on the first update after the renderer
        /// exists.
        /// </summary>
        private bool isTimelineInitialized;

        /// <summary>
        /// A direct cast, so a working document of any other type throws InvalidCastException here
        /// and in every member that uses it.
        /// </summary>
        public EffectInstanceDocument EffectInstanceDoc { get { return (EffectInstanceDocument)WorkingDocument; } }

        /// <summary>
        /// Lets the base view save and restore the parameter list's scroll position; when no
        /// parameter content is found, the getter reports 0 and the setter does nothing.
        /// </summary>
        public override int ExpandableListScrollOffset
        {
            get
            {
                DockContent content = EffectParameters;
                return content?.ScrollOffset ?? 0;
            }
            set
            {
                DockContent content = EffectParameters;
                if (content != null) content.ScrollOffset = value;
            }
        }

        /// <summary>
        /// The base constructor runs first, so WorkingDocument is already set when InitializeView
        /// reads EffectInstanceDoc.
        /// </summary>
        public EffectInstanceView(Document document)
            : base(document)
        {
            // 
            // Init effect view
            //
            InitializeView();
        }

        private const float DefaultEffectDuration = 5.0f;

        /// <summary>
        /// Falls back to DefaultEffectDuration when there is no effect or its duration is zero or
        /// negative, so the timeline never gets an empty or reversed range.
        /// </summary>
        private float EffectDuration
        {
            get
            {
                if (EffectInstanceDoc.Effect != null)
                {
                    var effectDuration = EffectInstanceDoc.Effect.EffectDuration;

                    if (effectDuration > 0.0f)
                    {
                        return effectDuration;
                    }
                }

                return DefaultEffectDuration;
            }
        }

        private void InitializeView()
        {
            // set the size
            Size = new Size(300, 200);

            BackColor = StyleManager.CurrentStyle.EffectBackColor;

            Font = new System.Drawing.Font("Segoe UI", 9);

            DoubleBuffered = true;

            // Refreshes the parameter editors whenever the document's modified status changes;
            // Dispose removes this handler.
            EffectInstanceDoc.ModifiedStatusChanged += this.EffectInstanceDocOnModifiedStatusChanged;

            // Order matters. The timeline is added first and docks to the top, and the dock panel,
            // added second and brought to the front so that it docks last, fills the remaining
            // area below it.
            InitializeTimeline();
            InitializeDockPanel();

            // Creating the renderer is deferred until the view has a parent and happens only once;
            // later reparenting keeps the existing renderer.
            ParentChanged += (sender, args) =>
            {
                if (Parent != null)
                {
                    if (renderFrame == null)
                    {
                        renderFrame = new EffectEditorPreviewer("Effect Previewer")
                        {
                            Dock = DockStyle.Fill
                        };

                        // The effect is given its preview panel and attached before Play is
                        // called, so playback starts with a target to draw into.
                        EffectInstanceDoc.Effect.PreviewPanel = renderFrame;

                        renderFrame.Attach(EffectInstanceDoc.Effect);
                        EffectInstanceDoc.Effect.Play();

                        // Wraps the renderer in its own dock content and shows it in the document
                        // area of mainDockPanel, where it fills the space below the timeline.
                        var contentPanel = new AlnoTix.DockContent
                        {
                            Controls = { renderFrame }
                        };

                        contentPanel.Show(mainDockPanel, DockState.Document);
                    }
                }
            };
        }

        /// <summary>
        /// Runs on the document's event; it does nothing when no parameter content is docked.
        /// </summary>
        private void EffectInstanceDocOnModifiedStatusChanged(object o, ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            // 
            // Update edit fields
            // 
            DockContent content = EffectParameters;
            content?.UpdateControl();
        }

        /// <summary>
        /// Zooms the timeline only when the wheel event's screen point, converted to timeline
        /// client coordinates, falls inside the timeline; any other point is ignored.
        /// </summary>
        public void MouseWheelHandler(Point screenPoint, int delta)
        {
            if (timeline != null)
            {
                Point timelinePoint = timeline.PointToClient(screenPoint);

                if (timeline.ClientRectangle.Contains(timelinePoint))
                {
                    timeline.ScaleContent(timelinePoint, delta);
                }
            }
        }

        private void InitializeTimeline()
        {
            // Layout is suspended while the timeline is configured and added, and
            // ResumeLayout(false) does not force an immediate layout pass.
            SuspendLayout();
            timeline = new Timeline
            {
                Dock = DockStyle.Top,
                Height = 29,
            };

            // The duration is computed here from whatever effect exists at construction;
            // UpdateTimeline recomputes it once the renderer exists.
            SetupTimeline();

            timeline.DoubleClick += this.TimelineOnDoubleClick;
            timeline.CurrentTimeChanged += this.TimelineOnCurrentTimeChanged;
            timeline.StartTimeChanged += this.TimelineOnStartTimeChanged;

            Controls.Add(timeline);
            ResumeLayout(false);
        }

        /// <summary>
        /// A double-click resets the timeline to start at zero and re-reads the effect duration,
        /// which undoes any panning or zooming.
        /// </summary>
        private void TimelineOnDoubleClick(object sender, EventArgs eventArgs)
        {
            if (timeline != null)
            {
                SetupTimeline();
                timeline.Invalidate();
            }
        }

        /// <summary>
        /// Scrubbing the timeline seeks the effect to the chosen time; when there is no effect,
        /// only the repaint happens.
        /// </summary>
        private void TimelineOnCurrentTimeChanged(object sender, EventArgs eventArgs)
        {
            if (timeline != null)
            {
                if (EffectInstanceDoc.Effect != null)
                {
                    EffectInstanceDoc.Effect.CurrentPlayingTime = timeline.CurrentTime;
                }

                timeline.Invalidate();
            }
        }

        private void TimelineOnStartTimeChanged(object sender, EventArgs eventArgs)
        {
            if (timeline != null)
            {
                timeline.Invalidate();
            }
        }

        /// <summary>
        /// Pads the visible range past the effect's end. For example, a 5-second effect gives 5 /
        /// 0.975 + 0.1, about 5.23 seconds, so the end marker sits just inside the right edge.
        /// </summary>
        private void SetupTimeline()
        {
            timeline.StartTime = 0.0f;
            timeline.Duration = EffectDuration / 0.975f + 0.1f;
        }

        /// <summary>
        /// Like the other view-mode flags below, the getter reads false before the renderer exists,
        /// while the setter throws NullReferenceException, so callers must wait until the view is
        /// parented.
        /// </summary>
        public bool IsDefaultViewMode
        {
            get { return renderFrame != null && renderFrame.IsDefaultViewMode; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsDefaultViewMode = value;
            }
        }

        public bool IsWireframeViewMode
        {
            get { return renderFrame != null && renderFrame.IsWireframeViewMode; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsWireframeViewMode = value;
            }
        }

        public bool IsTextureDensityViewMode
        {
            get { return renderFrame != null && renderFrame.IsTextureDensityViewMode; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsTextureDensityViewMode = value;
            }
        }

        public bool IsTextureDensityNoAlphaViewMode
        {
            get { return renderFrame != null && renderFrame.IsTextureDensityNoAlphaViewMode; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsTextureDensityNoAlphaViewMode = value;
            }
        }

        public bool IsShaderComplexityViewMode
        {
            get { return renderFrame != null && renderFrame.IsShaderComplexityViewMode; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsShaderComplexityViewMode = value;
            }
        }

        public bool IsShaderComplexityNoAlphaViewMode
        {
            get { return renderFrame != null && renderFrame.IsShaderComplexityNoAlphaViewMode; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsShaderComplexityNoAlphaViewMode = value;
            }
        }

        public bool IsGridVisible
        {
            get { return renderFrame != null && renderFrame.IsGridVisible; }
            set {
                if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
                    renderFrame.IsGridVisible = value;
            }
        }

        /// <summary>
        /// The three state queries each return false when the document has no effect, so all three
        /// can be false at once.
        /// </summary>
        public bool IsPlaying
        {
            get { return EffectInstanceDoc.Effect != null && EffectInstanceDoc.Effect.IsPlaying; }
        }

        public bool IsPaused
        {
            get { return EffectInstanceDoc.Effect != null && EffectInstanceDoc.Effect.IsPaused; }
        }

        public bool IsStopped
        {
            get { return EffectInstanceDoc.Effect != null && EffectInstanceDoc.Effect.IsStopped; }
        }

        /// <summary>
        /// Reads as 1.0 when there is no effect; a value set then is discarded rather than stored
        /// for later.
        /// </summary>
        public float TimeScaleFactor
        {
            get { return EffectInstanceDoc.Effect?.TimeScaleFactor ?? 1.0f; }
            set {
                if (EffectInstanceDoc.Effect != null) EffectInstanceDoc.Effect.TimeScaleFactor = value;
            }
        }

        /// <summary>
        /// Does nothing until both the timeline and the renderer exist, which delays the one-time
        /// timeline setup until the effect has been attached.
        /// </summary>
        private void UpdateTimeline()
        {
            if (timeline != null && renderFrame != null)
            {
                // 
                // Init timeline
                // 
                if (!isTimelineInitialized)
                {
                    SetupTimeline();
                    isTimelineInitialized = true;
                }

                // 
                // Record current time
                // 
                if (EffectInstanceDoc.Effect.IsPlaying)
                {
                    timeline.CurrentTime = EffectInstanceDoc.Effect.CurrentPlayingTime;
                }
            }
        }

        /// <summary>
        /// Builds the docking panel with a light theme whose skins are set to flat system colours,
        /// so tabs and strips match the rest of the form.
        /// </summary>
        private void InitializeDockPanel()
        {
            mainDockPanel = new DockPanel
            {
                ActiveAutoHideContent = null,
                Dock = DockStyle.Fill,
                DockBackColor = System.Drawing.SystemColors.Control,
                DocumentStyle = DocumentStyle.DockingWindow,
                Location = new System.Drawing.Point(0, 0),
                Margin = new Padding(5),
                Name = "mainDockPanel",
                Size = new System.Drawing.Size(694, 456),
                Theme = new VS2015LightTheme { Skin =
                {
                    AutoHideStripSkin =
                    {
                        DockStripGradient =
                        {
                            EndColor = System.Drawing.SystemColors.ControlLight,
                            StartColor = System.Drawing.SystemColors.ControlLight,
                        },
                        TabGradient =
                        {
                            EndColor = System.Drawing.SystemColors.Control,
                            StartColor = System.Drawing.SystemColors.Control,
                            TextColor = System.Drawing.SystemColors.ControlDarkDark
                        },
                        TextFont = new System.Drawing.Font("Segoe UI", 9)
                    },
                    DockPaneStripSkin =
                    {
                        DocumentGradient =
                        {
                            ActiveTabGradient =
                            {
                                EndColor = System.Drawing.SystemColors.ControlLightLight,
                                StartColor = System.Drawing.SystemColors.ControlLightLight,
                                TextColor = System.Drawing.SystemColors.ControlText
                            },
                            DockStripGradient =
                            {
                                EndColor = System.Drawing.SystemColors.Control,
                                StartColor = System.Drawing.SystemColors.Control
                            },
                            InactiveTabGradient =
                            {
                                EndColor = System.Drawing.SystemColors.ControlLight,
                                StartColor = System.Drawing.SystemColors.ControlLight,
                                TextColor = System.Drawing.SystemColors.ControlText
                            },
                        },
                        TextFont = new System.Drawing.Font("Segoe UI", 9),
                        ToolWindowGradient =
                        {
                            ActiveCaptionGradient =
                            {
                                EndColor = System.Drawing.SystemColors.ActiveCaption,
                                StartColor = System.Drawing.SystemColors.GradientActiveCaption,
                                TextColor = System.Drawing.SystemColors.ActiveCaptionText,
                                LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical
                            },
                            ActiveTabGradient =
                            {
                                EndColor = System.Drawing.SystemColors.Control,
                                StartColor = System.Drawing.SystemColors.Control,
                                TextColor = System.Drawing.SystemColors.ControlText
                            },
                            DockStripGradient =
                            {
                                EndColor = System.Drawing.SystemColors.ControlLight,
                                StartColor = System.Drawing.SystemColors.ControlLight
                            },
                            InactiveCaptionGradient =
                            {
                                EndColor = System.Drawing.SystemColors.InactiveCaption,
                                StartColor = System.Drawing.SystemColors.GradientInactiveCaption,
                                TextColor = System.Drawing.SystemColors.InactiveCaptionText,
                                LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical
                            },
                            InactiveTabGradient =
                            {
                                EndColor = System.Drawing.Color.Transparent,
                                StartColor = System.Drawing.Color.Transparent,
                                TextColor = System.Drawing.SystemColors.ControlDarkDark
                            },
                        }
                    }
                } },
                TabIndex = 0
            };

            SuspendLayout();

            // Font-based autoscaling uses the 6x13 base font metrics for which the 694x456 client
            // size was laid out.
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(694, 456);
            Controls.Add(mainDockPanel);
            // Bringing the panel to the front makes it dock last, so it takes the space left under
            // the top-docked timeline.
            mainDockPanel.BringToFront();

            ResumeLayout(false);
        }

        /// <summary>
        /// Unhooking the document event keeps the longer-lived document from holding a reference to
        /// this view after disposal; the renderer and timeline are nulled so later calls see them
        /// as absent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EffectInstanceDoc.ModifiedStatusChanged -= this.EffectInstanceDocOnModifiedStatusChanged;

                if (renderFrame != null)
                {
                    renderFrame.Dispose();
                    renderFrame = null;
                }

                if (timeline != null)
                {
                    timeline.StartTimeChanged -= this.TimelineOnStartTimeChanged;
                    timeline.CurrentTimeChanged -= this.TimelineOnCurrentTimeChanged;
                    timeline.DoubleClick -= this.TimelineOnDoubleClick;

                    timeline.Dispose();
                    timeline = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Appends the document's file name after a "|" separator, so a saved layout records which
        /// file this view showed, for example the base string followed by "|" and the path.
        /// </summary>
        protected override string GetPersistString()
        {
            return base.GetPersistString() + "|" + EffectInstanceDoc.FileName;
        }

        /// <summary>
        /// The effect advances before the renderer updates so each frame draws the effect's new
        /// state; the timeline is then synced, and before the renderer exists only that sync call
        /// is made, which returns at once.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            if (renderFrame != null)
            {
                EffectInstanceDoc.Effect.Update(deltaTime);
                renderFrame.Update(currentTime, deltaTime);
            }

            UpdateTimeline();
        }

        /// <summary>
        /// Resets the camera to its starting placement and then applies it; throws if the renderer
        /// has not been created yet.
        /// </summary>
        public void SetupInitialCameraLocation()
        {
            if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
            renderFrame.ResetCamera();
            renderFrame.UpdateCamera();
        }

        /// <summary>
        /// Enables dragging of the time indicator while playing; Stop disables it again and Pause
        /// leaves it unchanged.
        /// </summary>
        public void Play()
        {
            if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
            EffectInstanceDoc.Effect.Play();

            if (timeline != null) timeline.CanDragTimeIndicator = true;
        }

        public void Pause()
        {
            if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
            EffectInstanceDoc.Effect.Pause();
        }

        public void Stop()
        {
            if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
            EffectInstanceDoc.Effect.Stop();

            if (timeline != null) timeline.CanDragTimeIndicator = false;
        }

        /// <summary>
        /// Forwards to the effect's Advance; like the other commands, it requires the renderer to
        /// exist.
        /// </summary>
        public void Advance()
        {
            if (renderFrame == null) throw new NullReferenceException(nameof(renderFrame));
            EffectInstanceDoc.Effect.Advance();
        }

        /// <summary>
        /// Looks in the inherited DockPanel, not mainDockPanel, and returns the first content of
        /// the parameter DockContent type, or null when there is no panel or no such content.
        /// </summary>
        private DockContent EffectParameters => DockPanel?.Contents.OfType<DockContent>().FirstOrDefault();
    }
}
