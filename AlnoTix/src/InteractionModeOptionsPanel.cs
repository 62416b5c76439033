/*
 * Hosts a WPF per-type configuration control inside a dockable WinForms panel and shows the
 * options objects of interaction modes in it. The panel and the control work on one observable
 * collection, so SetInteractionModes changes what is shown by clearing and refilling it in place.
 * SelectInteractionMode then asks the control's per-type container to bring one options object
 * forward. If any setup step in the constructor throws, the partly built panel is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Windows.Forms.Integration;
using BelraLor;
using BelraLor.Controls;
using EditorFramework.MVVM.ViewModels;
using EditorFramework.Config.ViewModel.PerType;

namespace AlnoTix
{
	public class InteractionModeOptionsPanel : DockContentControl
	{
		private ElementHost m_Host;
		private EditorFramework.Config.Presentation.ConfigControl m_Panel;
		private ObservableCollection<Object> m_InspectingObjects;

		public ObservableCollection<Object> InspectingObjects
		{
			get
			{
				return m_InspectingObjects;
			}
		}
		public EditorFramework.Config.Presentation.ConfigControl Panel
		{
			get
			{
				return m_Panel;
			}
		}

		public InteractionModeOptionsPanel()
		{
			m_Host = new ElementHost();

			m_Panel = EditorFramework.Config.Presentation.ConfigControl.CreatePerTypeControl();
			m_InspectingObjects = new ObservableCollection<Object>();

			// Set to true only after the last setup step, so an exception from any earlier step
			// makes the finally block dispose the panel while the exception still propagates.
			bool bReturnOk = false;
			try
			{
				// Gives the control the collection that InspectingObjects returns, which later
				// calls edit rather than replace.
				m_Panel.InspectingObjects = InspectingObjects;
				m_Panel.ShowBottomBar = false;
				m_Host.Child = m_Panel;

				Controls.Add(m_Host);
				m_Host.Dock = System.Windows.Forms.DockStyle.Fill;

				this.Name = "InteractionModeOptionsPanel";
				this.Text = "Interaction Mode Options";
				this.Width = 600;
				this.Height = 400;

				bReturnOk = true;
			}
			finally
			{
				if (false == bReturnOk)
				{
					Dispose(true);
				}
			}
		}

		public void SelectInteractionMode(IInteractionMode interactionMode)
		{
			if (interactionMode != null && interactionMode.Options != null)
			{
				// The cast yields null for any other container type, and then nothing is selected.
				ConfigTabPerTypeContainer edit_container = Panel.ConfigContainer as ConfigTabPerTypeContainer;
				if (edit_container != null)
				{
					edit_container.SelectComponent(interactionMode.Options);
				}
			}
		}

		public void SetInteractionModes(IEnumerable<IInteractionMode> interactionModes)
		{
			InspectingObjects.Clear();
			foreach (IInteractionMode interactionMode in interactionModes)
			{
				// Modes without options are skipped, so the list can hold fewer entries than modes
				// passed in.
				if (interactionMode.Options != null)
				{
					InspectingObjects.Add(interactionMode.Options);
				}
			}
		}
	}
}
