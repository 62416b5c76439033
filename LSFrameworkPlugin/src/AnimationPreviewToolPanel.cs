/*
 * A dockable panel with two tabs, each holding a SynchControl timeline: one for an animation and
 * one for a transition. The panel also acts as the synch controller and synch point provider for
 * those timelines. Dragging the play position pauses the preview panel owned by the
 * AnimationsDialog, moves the preview while the drag continues, and resumes it on release.
 * StoreAndClear writes the edited text keys back into the matching animation, but only when the
 * Animation tab is selected, then empties every track and drops all native pointers. SetParent
 * must run before the scrubbing members, because they call through m_AnimationsDialog without a
 * null check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Xml.Serialization;

using AlnoTix;

using Synchronization;
using Synchronization.Controls;
using Synchronization.Controls.Data;

namespace DortaLor
{
	/// <summary>
	/// Summary description for AnimationPreviewToolPanel.
	/// </summary>
	public partial class AnimationPreviewToolPanel : DockContent, ISynchController, ISynchPointProvider
	{
		private AnimationsDialog m_AnimationsDialog;
		private System.ComponentModel.Container components = null;
		private SynchControl animationControl;
		/// <summary>
		/// True between the start and end of a play-position drag; while it is set, outside offset
		/// updates do not move the timelines.
		/// </summary>
		private bool m_Scrubbing;
		/// <summary>
		/// True only while UpdateAnimationOffset pushes a scrubbed offset to the preview panel, so
		/// SetAnimationOffset and SetTransitionOffset ignore any call made in that window.
		/// </summary>
		private bool m_ScrubResult;
		/// <summary>
		/// The last dragged play position as a raw sample count; it is divided by 44100 to get
		/// seconds.
		/// </summary>
		private uint m_AnimationOffset;
		private unsafe ls.Animation* m_Animation;
		private string m_AnimationName;
		private unsafe ls.Animation* m_AnimationFrom;
		private unsafe ls.Animation* m_AnimationTo;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage AnimationTab;
		private System.Windows.Forms.TabPage TransitionTab;
		private SynchControl transitionControl;
		private VisualResource m_VisualResource;
		public Transition m_Transition;
		public unsafe ls.Visual* m_ActiveVisual;

		/// <summary>
		/// One list is reused for every GetSynchPoints call, so a list returned earlier changes on
		/// the next call.
		/// </summary>
		private List<float> m_SynchPoints = new List<float>();
		private SynchTrackControl m_SwipeTransitionControl;
		private SynchTrackControl m_SwipeTextkeyControl;
		private Synchronization.Controls.Data.SynchTrackData m_TransitionElements1;
		private Synchronization.Controls.Data.SynchTrackData m_TransitionElements2;
		private Synchronization.Controls.Data.SynchTrackData m_TransitionElements3;
		private Synchronization.Controls.Data.SynchTrackData m_AnimationElements;
		private Synchronization.Controls.Data.SynchTrackData m_TextKeyElements1;
		private Synchronization.Controls.Data.SynchTrackData m_TextKeyElements2;

		private void InitializeComponent()
		{
			this.animationControl = new Synchronization.Controls.SynchControl();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.AnimationTab = new System.Windows.Forms.TabPage();
			this.TransitionTab = new System.Windows.Forms.TabPage();
			this.transitionControl = new Synchronization.Controls.SynchControl();
			this.tabControl.SuspendLayout();
			this.AnimationTab.SuspendLayout();
			this.TransitionTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// animationControl
			// 
			this.animationControl.AssetChanged = false;
			this.animationControl.AssetInformationChanged = false;
			this.animationControl.AssetPenColor = System.Drawing.Color.Black;
			this.animationControl.AssetPositionMarkerChanged = false;
			this.animationControl.AssetScale = 128;
			this.animationControl.AssetViewOffsetX = 0;
			this.animationControl.BackColor = System.Drawing.Color.Black;
			this.animationControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.animationControl.EnabledTicks = true;
			this.animationControl.ForeColor = System.Drawing.Color.White;
			this.animationControl.LengthInFrames = 0;
			this.animationControl.LengthInSeconds = 0;
			this.animationControl.Location = new System.Drawing.Point(3, 3);
			this.animationControl.Name = "animationControl";
			this.animationControl.NumberOfLinesPerTrack = 5;
			this.animationControl.OffsetInViewInSeconds = 0;
			this.animationControl.PlayPosition = 0;
			this.animationControl.PlayPositionDragged = false;
			this.animationControl.PlayPositionInSeconds = 0;
			this.animationControl.Size = new System.Drawing.Size(846, 180);
			this.animationControl.SnapSensitivity = 0.05F;
			this.animationControl.SynchControlDataSet = null;
			this.animationControl.SynchPointProvider = null;
			this.animationControl.TabIndex = 0;
			this.animationControl.Text = "animationControl";
			this.animationControl.TickSpacing = 0.25F;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.AnimationTab);
			this.tabControl.Controls.Add(this.TransitionTab);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(860, 212);
			this.tabControl.TabIndex = 1;
			// 
			// AnimationTab
			// 
			this.AnimationTab.Controls.Add(this.animationControl);
			this.AnimationTab.Location = new System.Drawing.Point(4, 22);
			this.AnimationTab.Name = "AnimationTab";
			this.AnimationTab.Padding = new System.Windows.Forms.Padding(3);
			this.AnimationTab.Size = new System.Drawing.Size(852, 186);
			this.AnimationTab.TabIndex = 0;
			this.AnimationTab.Text = "Animation";
			this.AnimationTab.UseVisualStyleBackColor = true;
			// 
			// TransitionTab
			// 
			this.TransitionTab.Controls.Add(this.transitionControl);
			this.TransitionTab.Location = new System.Drawing.Point(4, 22);
			this.TransitionTab.Name = "TransitionTab";
			this.TransitionTab.Padding = new System.Windows.Forms.Padding(3);
			this.TransitionTab.Size = new System.Drawing.Size(852, 186);
			this.TransitionTab.TabIndex = 1;
			this.TransitionTab.Text = "Transition";
			this.TransitionTab.UseVisualStyleBackColor = true;
			// 
			// transitionControl
			// 
			this.transitionControl.AssetChanged = true;
			this.transitionControl.AssetInformationChanged = false;
			this.transitionControl.AssetPenColor = System.Drawing.Color.Black;
			this.transitionControl.AssetPositionMarkerChanged = false;
			this.transitionControl.AssetScale = 128;
			this.transitionControl.AssetViewOffsetX = 0;
			this.transitionControl.BackColor = System.Drawing.Color.Black;
			this.transitionControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transitionControl.EnabledTicks = true;
			this.transitionControl.ForeColor = System.Drawing.Color.White;
			this.transitionControl.LengthInFrames = 0;
			this.transitionControl.LengthInSeconds = 0;
			this.transitionControl.Location = new System.Drawing.Point(3, 3);
			this.transitionControl.Name = "transitionControl";
			this.transitionControl.NumberOfLinesPerTrack = 5;
			this.transitionControl.OffsetInViewInSeconds = 0;
			this.transitionControl.PlayPosition = 0;
			this.transitionControl.PlayPositionDragged = false;
			this.transitionControl.PlayPositionInSeconds = 0;
			this.transitionControl.Size = new System.Drawing.Size(846, 180);
			this.transitionControl.SnapSensitivity = 0.05F;
			this.transitionControl.SynchControlDataSet = null;
			this.transitionControl.SynchPointProvider = null;
			this.transitionControl.TabIndex = 1;
			this.transitionControl.Text = "transitionControl";
			this.transitionControl.TickSpacing = 0.25F;

			// 
			// AnimationPreviewToolPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(860, 212);
			this.Controls.Add(this.tabControl);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MaximumSize = new System.Drawing.Size(1600, 250);
			this.Name = "AnimationPreviewToolPanel";
			this.Text = "AnimationPreviewTool";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnimationPreviewToolPanel_FormClosed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnimationPreviewToolPanel_FormClosing);
			this.tabControl.ResumeLayout(false);
			this.AnimationTab.ResumeLayout(false);
			this.TransitionTab.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public virtual void scaleDown_Click(object sender, EventArgs e)
		{
		}

		public virtual void scaleUp_Click(object sender, EventArgs e)
		{
		}

		public virtual void horizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
		}

		public virtual List<float> GetSynchPoints(IElementData elementData)
		{
			// Cleared first so points from the other tab or an earlier call never carry over; if
			// neither tab is selected, the result is empty.
			m_SynchPoints.Clear();

			if (tabControl.SelectedIndex == 0)
			{
				// The Animation tab always offers time zero as a snap point, ahead of the
				// control's own points.
				m_SynchPoints.Add(0.0f);
				m_SynchPoints.AddRange(animationControl.GetSynchPoints(elementData));
			}

			if (tabControl.SelectedIndex == 1)
			{
				m_SynchPoints.AddRange(transitionControl.GetSynchPoints(elementData));
			}

			return m_SynchPoints;
		}

		public virtual int PlayPosition
		{
			set
			{
				// Positions are only forwarded during a drag; otherwise setting this property does
				// nothing.
				if (m_Scrubbing)
				{
					m_AnimationOffset = (uint)value;
					UpdateAnimationOffset();
				}
			}
		}

		public virtual bool PlayPositionDragged
		{
			[param: MarshalAs(UnmanagedType.U1)] 
			set
			{
				// Only an actual change of drag state toggles playback, so repeating the same
				// value leaves playback as it is.
				if (!m_Scrubbing && value)
				{
					SetPlayback(false);
				}

				if (m_Scrubbing && !value)
				{
					SetPlayback(true);
				}

				m_Scrubbing = value;
			}
		}

		public void SetParent(AnimationsDialog animationsDialog)
		{
			m_AnimationsDialog = animationsDialog;
		}

		public AnimationPreviewTextkeyControl FindTextKey(AnimationPreviewControl parent, float start, string name)
		{
			// The match uses exact float equality on Start, and the parent is compared by
			// reference; null is returned when nothing matches. m_TransitionElements3 must be
			// non-null.
			foreach (IElementData i in m_TransitionElements3.GetElements())
			{
				AnimationPreviewTextkeyControl textKeyControl = i as AnimationPreviewTextkeyControl;

				if (null!=textKeyControl && textKeyControl.m_Parent==parent && textKeyControl.Start==start && textKeyControl.Name==name)
				{
					return textKeyControl;
				}
			}

			return null;
		}

		public unsafe void StoreAndClear()
		{
			// Text keys are written back only from the Animation tab, and this happens before the
			// tracks are emptied, because StoreData reads them from m_TextKeyElements2.
			if (tabControl.SelectedIndex == 0)
			{
				StoreData();
			}

			if (null!=m_AnimationElements)
			{
				m_AnimationElements.RemoveAllElements();
			}
			if (null!=m_TextKeyElements1)
			{
				m_TextKeyElements1.RemoveAllElements();
			}
			if (null!=m_TextKeyElements2)
			{
				m_TextKeyElements2.RemoveAllElements();
			}
			if (null!=m_TransitionElements1)
			{
				m_TransitionElements1.RemoveAllElements();
			}
			if (null!=m_TransitionElements2)
			{
				m_TransitionElements2.RemoveAllElements();
			}
			if (null!=m_TransitionElements3)
			{
				m_TransitionElements3.RemoveAllElements();
			}

			// Native pointers are only forgotten here, not freed; the panel does not own what they
			// point to.
			m_Animation = null;
			m_AnimationFrom = null;
			m_AnimationTo = null;
			m_ActiveVisual = null;
			m_VisualResource = null;
			m_Transition = null;
		}

		public void SetAnimationOffset(System.Single offset)
		{
			if(!m_Scrubbing && !m_ScrubResult)
			{
				animationControl.PlayPositionInSeconds = offset;
			}
		}
		
		public void SetTransitionOffset(System.Single offset)
		{
			if (!m_Scrubbing && !m_ScrubResult)
			{
				transitionControl.PlayPositionInSeconds = offset;
			}
		}

		public void UpdateAnimationOffset()
		{
			if (null!=m_AnimationsDialog.GetAnimationPreviewPanel())
			{
				uint offset = m_AnimationOffset;
				// A zero offset is skipped, so scrubbing to the very start does not move the
				// preview.
				if (offset != 0)
				{
					m_ScrubResult = true;
					// The sample count becomes seconds at 44100 per second, for example 88200
					// gives 2.0.
					m_AnimationsDialog.GetAnimationPreviewPanel().SetAnimationOffset((float)((double)offset) / 44100.0f);
					m_ScrubResult = false;
				}
			}
		}

		public void SetPlayback([MarshalAs(UnmanagedType.U1)] bool active)
		{
			if (null!=m_AnimationsDialog.GetAnimationPreviewPanel())
			{
				m_AnimationsDialog.GetAnimationPreviewPanel().SetActive(active);
			}
		}

		public void RefreshControls()
		{
			animationControl.Invalidate();
			animationControl.Refresh();
			transitionControl.Invalidate();
			transitionControl.Refresh();
		}

		public void EnsureLengthInSeconds(SynchControl synchControl, float length, float framesPerSecond)
		{
			synchControl.LengthInSeconds = (double)length;
			// The frame count is truncated, for example 2.51 seconds at 30 fps gives 75.3, stored
			// as 75 frames.
			synchControl.LengthInFrames = (int)(((double)length) * (double)framesPerSecond);
			// Rescales the view so the new length fits, which is why the length is set first.
			synchControl.ScaleBestFit();
		}

		public static void AnimationDataControl_AnimationUpdated(object sender, ElementUpdatedEventArgs e)
		{
			AnimationsDialog animationsDialog = AnimationsDialog.GetInstance();
			AnimationPreviewPanel animationPreviewPanel;
			if (null!=animationsDialog)
			{
				animationPreviewPanel = animationsDialog.GetAnimationPreviewPanel();
				if (null != animationPreviewPanel && !animationPreviewPanel.IsPaused())
				{
					animationPreviewPanel.TogglePaused();
				}
			}

			// The exact type is compared, so subclasses of AnimationPreviewControl are not reset.
			// Animation blocks are pinned to time zero on the first line, collapsed, whatever the
			// edit did.
			if(e.m_ElementData.GetType()==typeof(AnimationPreviewControl))
			{
				e.m_ElementData.Start=0.0f;
				e.m_ElementData.SynchLine=0;
				e.m_ElementData.Expanded=false;
			}
			else if(e.m_ElementData.GetType()==typeof(AnimationPreviewTextkeyControl) && null!=animationsDialog && null!=animationsDialog.GetAnimationPreviewToolPanel())
			{
				//
				// Pause animation, if it's not already paused
				//
				animationPreviewPanel = AnimationsDialog.GetInstance().GetAnimationPreviewPanel();
				if (null != animationPreviewPanel && !animationPreviewPanel.IsPaused())
				{
					animationPreviewPanel.TogglePaused();
				}

				//
				// Inspect the textkey
				//
				AnimationPreviewTextkeyControl textKeyControl = e.m_ElementData as AnimationPreviewTextkeyControl;
				AnimationsDialog.GetInstance().InspectTextKey(textKeyControl);

				AnimationsDialog.GetInstance().GetAnimationPreviewToolPanel().RefreshControls();
			}
		}

		public static void GetAnimationLayerInformation(ref IElementData animationDataTemplate, string trackName, string sMessage)
		{
		}

		public static void GetAnimation(ref IElementData animationDataTemplate, string trackName, int nMouseWheelTick)
		{
			// Each track name is compared exactly; an unknown name leaves the template unchanged.
			if(trackName=="animations")
			{
				AnimationsDialog.GetInstance().InspectAnimation();
			}

			if(trackName=="textkeys")
			{
				AnimationPreviewTextkeyControl control = new AnimationPreviewTextkeyControl(null);
				control.SynchLine=0;
				control.Name="Textkey";
				control.Length=0.1f;
				control.SynchLine=1;
				animationDataTemplate=control;
				AnimationsDialog.GetInstance().InspectTextKey(control);
			}
		}

		public static void GetTransitionLayerInformation(ref IElementData transitionDataTemplate, string trackName, string sMessage)
		{
		}

		public static void GetTransition(ref IElementData transitionDataTemplate, string trackName, int nMouseWheelTick)
		{
		}

		private void AnimationPreviewToolPanel_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void AnimationPreviewToolPanel_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		private unsafe void StoreData()
		{
			if (m_Animation != null)
			{
			//
			// transfer data to animation
			//
			VisualResource visualResource = m_VisualResource;
			if (null != visualResource)
			{
				// Every animation whose name equals m_AnimationName has its user keys replaced,
				// not merged, by copies of the current text key elements.
				foreach (Animation animation in visualResource.AnimBank.Animations)
				{
					if (animation.Name.Equals(m_AnimationName))
					{
						if (null == animation.UserKeys)
						{
							animation.UserKeys = new List<AnimationTextKey>();
						}

						animation.UserKeys.Clear();

						foreach (IElementData i in m_TextKeyElements2.GetElements())
						{
							AnimationPreviewTextkeyControl textKeyControl = i as AnimationPreviewTextkeyControl;

							if (null != textKeyControl)
							{
								AnimationTextKey textKey = new AnimationTextKey();
								if (null != textKey)
								{
									textKey.m_Name = textKeyControl.Name;
									textKey.m_TimeStamp = textKeyControl.Start;
									textKey.m_Length = textKeyControl.Length;
									// The synch line is cast to a byte, so lines above 255 wrap.
									textKey.m_Track = (byte)textKeyControl.SynchLine;

									// The properties are copied so later edits on the timeline do
									// not alter the stored key.
									textKey.Properties = textKeyControl.TypeProperties.Copy();

									animation.UserKeys.Add(textKey);
								}
							}
						}
					}
				}

				//
				// Force resource to flush its cache
				//
				visualResource.AnimBank.Animations = visualResource.AnimBank.Animations;
			}
			}
		}

		private IElementData GenerateAnimation()
		{
			return new AnimationPreviewControl();
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// On explicit disposal the designer components are released first; the finally block
			// makes sure the base dispose still runs if that throws.
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
