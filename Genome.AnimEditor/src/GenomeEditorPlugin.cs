/*
 * Adds an animation-blueprint editor to a host tool and links it to the host's content browser.
 * Start puts a toolbar button in the "Editors" group and subscribes two content-browser events.
 * Both the button and an "open in editor" request lead to ShowGenomeForm, which builds the editor
 * form once, after paths, settings and WPF resources are ready, and then reuses it. A second event
 * opens a separate assignment panel for a blueprint that already has an open document. OnGameExits
 * closes the form and detaches the handlers, and settings are saved each time the form raises
 * Closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using Genome.AnimEditor.Controls.SkeletonBoneSelector;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Forms;
using EditorFramework.MVVM.ViewModels;
using BelraLor;
using BelraLor.Commands;
using DortaLor;
using AlnoTix;
using Application = System.Windows.Application;
using Document = UiLibrary.Documents.Document;
using GenomeEditorForm = Genome.AnimEditor.Forms.GenomeEditorForm;
using Image = System.Drawing.Image;
using Path = BelraLor.Path;
using UiLibrary;

namespace Genome.AnimEditor
{
	public class GenomeEditorPlugin : IPlugin
	{
		/// <summary>
		/// Built on first use by ShowGenomeForm; it stays null until then and again after
		/// OnGameExits.
		/// </summary>
		private GenomeEditorForm genomeEditorForm;
		/// <summary>
		/// Set to null by its own Closing handler, so the next ShowAssignmentPanel builds a new
		/// panel.
		/// </summary>
		private AnimationAssignmentPanel animationAssignmentPanel;

		/// <summary>
		/// True only when a WPF Application exists and one of its merged dictionaries has the same
		/// source as wpfResourcesUri; LoadWpfResources uses it to avoid adding the dictionary
		/// twice.
		/// </summary>
		private bool AreWpfResourcesLoaded
		{
			get
			{
				if (Application.Current == null)
				{
					return false;
				}

				foreach (ResourceDictionary resourceDict in Application.Current.Resources.MergedDictionaries)
				{
					if (resourceDict.Source == wpfResourcesUri)
					{
						return true;
					}
				}

				return false;
			}
		}

		public override bool Init()
		{
			return true;
		}

		/// <summary>
		/// Any exception thrown while registering is shown in a message box and makes Start return
		/// false.
		/// </summary>
		public override bool Start()
		{
			try
			{
				RegisterEditor();
				RegisterResourceEditor();
			}
			catch (Exception err)
			{
				// Uses a WinForms message box, since a WPF Application may not exist yet at this
				// point.
				System.Windows.Forms.MessageBox.Show(err.Message, "[Genome] Error during starting editor");
				return false;
			}

			return true;
		}

		/// <summary>
		/// The content-browser panel is looked up through the PanelService; if that service or
		/// panel is missing, nothing is subscribed.
		/// </summary>
		private void RegisterResourceEditor()
		{
			ContentBrowser contentBrowser = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>()?.GetPanel(typeof(ContentBrowser)) as ContentBrowser;
			if (contentBrowser != null)
			{
				contentBrowser.AnimationBlueprintResourceOpening += ContentBrowserOnAnimationBlueprintResourceOpening;
			}
		}

		public override bool Stop()
		{
			return true;
		}

		public override void OnGameExits(object sender, EventArgs args)
		{
			if (genomeEditorForm != null)
			{
				// HideOnClose is cleared before Close, and the Closing handler is removed only
				// after Close, so that close still runs GenomeEditorFormOnClosing and saves
				// settings.
				genomeEditorForm.HideOnClose = false;
				genomeEditorForm.Close();
				genomeEditorForm.Closing -= GenomeEditorFormOnClosing;
				genomeEditorForm = null;
			}

			// Removes both handlers that Start added, one per registration method.
			ContentBrowser cbPanel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>()?.GetPanel(typeof(ContentBrowser)) as ContentBrowser;
			if (cbPanel != null)
			{
				cbPanel.OpenInEditorRequested -= ContentBrowserOnOpenInEditorRequested;
				cbPanel.AnimationBlueprintResourceOpening -= ContentBrowserOnAnimationBlueprintResourceOpening;
			}
		}

		/// <summary>
		/// Only the editor form is enabled or disabled; the assignment panel is left as it is.
		/// </summary>
		public override void EnableUI()
		{
			if (genomeEditorForm != null)
			{
				genomeEditorForm.Enabled = true;
			}
		}

		public override void DisableUI()
		{
			if (genomeEditorForm != null)
			{
				genomeEditorForm.Enabled = false;
			}
		}

		private void RegisterEditor()
		{
			var button = new ToolButtonViewModel();
			button.SetImageSource(Properties.Resources.GenomeEditor);
			// The command ignores its argument; each click shows the form or brings it to the
			// front.
			button.Command = new DelegateCommand(a => { ShowGenomeForm();});

			button.ToolTipText = "Genome Editor";
			MacrosHelper.GetService<ToolBarService>().AddItem(button, "Editors");
			
			ContentBrowser contentBrowser = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>()?.GetPanel(typeof(ContentBrowser)) as ContentBrowser;
			if (contentBrowser != null)
			{
				contentBrowser.OpenInEditorRequested += ContentBrowserOnOpenInEditorRequested;
			}
		}

		/// <summary>
		/// Checks three XML files under EditorDataPath\Config\Genome. Each file that exists is
		/// stored in SettingsManager, and each missing one only posts a warning, so its setting
		/// keeps whatever value it had. A missing folder also only warns, and the file check still
		/// runs.
		/// </summary>
		private void InitializePaths()
		{
			string shortNameListPath = BelraLor.Path.Combine(ToolFramework.Instance.EditorDataPath, @"Config\Genome\ShortNameList.xml");
			string directory = BelraLor.Path.GetDirectoryName(shortNameListPath);
			if (directory == null || !BelraLor.IO.Directory.Exists((Path)directory))
			{
				MacrosHelper.GetMessageService().PostWarningMessage($"Short name list folder {directory} doesn't exist.");
			}
			if (!BelraLor.IO.File.Exists((Path)shortNameListPath))
			{
				MacrosHelper.GetMessageService().PostWarningMessage($"Short name list file {shortNameListPath} doesn't exist.");
			}
			else
			{
				SettingsManager.Instance.ShortListNamePath = shortNameListPath;
			}

			string globalVariablesFilename = Path.Combine(ToolFramework.Instance.EditorDataPath, @"Config\\Genome\\GameplayVariableList.xml");
			if (!BelraLor.IO.File.Exists((Path)globalVariablesFilename))
			{
				MacrosHelper.GetMessageService().PostWarningMessage($"File with gameplay parameters {globalVariablesFilename} doesn't exist.");
			}
			else
			{
				SettingsManager.Instance.GlobalVariablesPath = globalVariablesFilename;
			}

			string eventsFilename = Path.Combine(ToolFramework.Instance.EditorDataPath, @"Config\\Genome\\EventList.xml");
			if (!BelraLor.IO.File.Exists((Path)eventsFilename))
			{
				MacrosHelper.GetMessageService().PostWarningMessage($"File with events {eventsFilename} doesn't exist.");
			}
			else
			{
				SettingsManager.Instance.EventsPath = eventsFilename;
			}
		}

		/// <summary>
		/// Creates the form at most once. Paths are set before SettingsManager.Load, and the WPF
		/// dictionary and bone selector are set up before the form's constructor runs. If
		/// construction throws, the error is posted and the method returns. Later calls only show
		/// the form, restore it from minimized and bring it to the front.
		/// </summary>
		private void ShowGenomeForm()
		{
			if (genomeEditorForm == null)
			{
				InitializePaths();
				SettingsManager.Instance.Load();
				LoadWpfResources();
				SkeletonBoneSelectorDropDown.InitializeInstance();
				try
				{
					genomeEditorForm = new GenomeEditorForm();
					genomeEditorForm.Icon = Properties.Resources.GenomeIcon;
				}
				catch(Exception err)
				{
					ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Error happened during editor form creation. Detailed error message:\n{err.Message}\n\nStack trace:\n{err.StackTrace}");
					return;
				}
				genomeEditorForm.Closing += GenomeEditorFormOnClosing;
			}

			if (!genomeEditorForm.Visible)
			{
				genomeEditorForm.Show();
			}

			if (genomeEditorForm.WindowState == System.Windows.Forms.FormWindowState.Minimized)
			{
				genomeEditorForm.RestorePreviousState();
			}

			genomeEditorForm.BringToFront();
		}

		private void GenomeEditorFormOnClosing(object sender, CancelEventArgs cancelEventArgs)
		{
			// The only work done on close: the form itself is kept and reused.
			SettingsManager.Instance.Save();
		}

		/// <summary>
		/// Pack URI of the dictionary that LoadWpfResources merges and AreWpfResourcesLoaded looks
		/// for.
		/// </summary>
		private readonly Uri wpfResourcesUri = new Uri("/Genome.AnimEditor;component/MVVM/Styles/DataTemplates.xaml", UriKind.RelativeOrAbsolute);

		[MethodImpl(MethodImplOptions.NoOptimization)]
		private void LoadWpfResources()
		{
			if (!AreWpfResourcesLoaded)
			{
				if (Application.Current == null)
				{
					// In a WinForms host there may be no WPF Application; constructing one sets
					// Application.Current, so the following line has resources to merge into.
					new Application();
				}

				Application.Current?.Resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(wpfResourcesUri));
			}
		}
		
		private void ContentBrowserOnOpenInEditorRequested(object sender, OpenInEditorRequestedEventArgs eventArgs)
		{
			// Requests for other resource types are ignored.
			AnimationBlueprintResource animationBlueprintResource = (eventArgs.Resource as AnimationBlueprintResource);
			if (animationBlueprintResource != null)
			{
				ShowAnimationBlueprintResource(animationBlueprintResource);
			}
		}

		private void ShowAnimationBlueprintResource(AnimationBlueprintResource animationBlueprintResource)
		{
			ShowGenomeForm();

			// A failure while opening is posted to the message service, with the resource name,
			// instead of being passed back to the content browser.
			try
			{
				genomeEditorForm.OpenDocument(animationBlueprintResource);
			}
			catch (Exception err)
			{
				ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Can not open animation blueprint resource ({animationBlueprintResource.Name}) for edit. Detailed error message: {err.Message}\nStack trace:\n{err.StackTrace}");
			}
		}

		public override void FindResourceReferences(IResource resource, ref List<IReference> out_Feedback)
		{
			// Adds feedback only while the editor form exists and only for blueprint resources.
			if (resource is AnimationBlueprintResource)
			{
				if (genomeEditorForm != null)
				{
					IEnumerable<Document> openedDocuments = GenomeEditorDocumentManager.Instance.Documents;

					IEnumerable<AnimationBlueprintResourceDocument> enumerable = openedDocuments.OfType<AnimationBlueprintResourceDocument>();
					AnimationBlueprintResourceDocument queriedDocument = GenomeEditorForm.GetDocument((AnimationBlueprintResource)resource);
					if (enumerable.Any())
					{
						// One PluginReference is added for each open blueprint resource document
						// that belongs to the queried resource.
						foreach (AnimationBlueprintResourceDocument animationBlueprintResourceDocument in enumerable)
						{
							if (queriedDocument != null && animationBlueprintResourceDocument == queriedDocument)
							{
								out_Feedback.Add(new PluginReference(this));
							}
						}
					}
				}
			}
		}

		private void ContentBrowserOnAnimationBlueprintResourceOpening(object sender, AnimationBlueprintResourceOpeningEventArgs eventArgs)
		{
			// Acts only when the resource already has a document open in the editor; otherwise the
			// event is ignored.
			if (eventArgs.AnimationBlueprintResource != null)
			{
				AnimationBlueprintResourceDocument animationBlueprintResourceDocument = GenomeEditorForm.GetDocument(eventArgs.AnimationBlueprintResource);

				if (animationBlueprintResourceDocument != null)
				{
					// The panel must exist before it receives the document, and its title shows
					// the document name.
					ShowAssignmentPanel();
					animationAssignmentPanel.SetActiveDocument(animationBlueprintResourceDocument);
					animationAssignmentPanel.Text = "Animation Assignment: " + animationBlueprintResourceDocument.Name;
					animationAssignmentPanel.UpdateLayout();
				}
			}
		}

		private void ShowAssignmentPanel()
		{
			if (animationAssignmentPanel == null)
			{
				LoadWpfResources();
				try
				{
					animationAssignmentPanel = new AnimationAssignmentPanel();
					animationAssignmentPanel.Icon = Properties.Resources.GenomeIcon;
					// A newly built panel starts at 400 by 800.
					animationAssignmentPanel.Width = 400;
					animationAssignmentPanel.Height = 800;
				}
				catch (Exception err)
				{
					ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] Error happened during assignment panel form creation. Detailed error message:\n{err.Message}\n\nStack trace:\n{err.StackTrace}");
					return;
				}

				animationAssignmentPanel.Closing += AnimationAssignmentFormOnClosing;
			}

			if (!animationAssignmentPanel.Visible)
			{
				animationAssignmentPanel.Show();
			}

			if (animationAssignmentPanel.WindowState == System.Windows.Forms.FormWindowState.Minimized)
			{
				animationAssignmentPanel.RestorePreviousState();
			}

			animationAssignmentPanel.BringToFront();
		}

		private void AnimationAssignmentFormOnClosing(object sender, CancelEventArgs cancelEventArgs)
		{
			animationAssignmentPanel = null;
		}
	}
}
