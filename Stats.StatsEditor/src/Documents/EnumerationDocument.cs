/*
 * Keeps the enumerations in an EnumerationModel bound to the enumerations path from
 * SettingsManager. Load parses that file as XML into the model, and Save writes the model back as
 * XML and marks the commands clean. SaveAndExport runs the exporter, saves through the document
 * manager and then reloads the definition in settings. Failures in these three are caught and
 * posted to the message service instead of being thrown, and the clipboard and insertion queries
 * all answer false.
 */
using AlnoTix;
using System;
using System.IO;
using FileAccess = System.IO.FileAccess;
using System.Xml.Linq;
using BelraLor.IO;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Stats.StatsEditor.MVVM.ViewModels.Documents;
using UiLibrary;
using UiLibrary.Documents;
using UiLibrary.Views;
using File = BelraLor.IO.File;

namespace Stats.StatsEditor.Documents
{
    internal class EnumerationDocument : BaseStatsDocument
	{
		/// <summary>
		/// Get-only and initialized with the document, so the instance never changes; Load fills
		/// this same model and view models can hold on to it.
		/// </summary>
		public EnumerationModel EnumerationModel { get; } = new EnumerationModel();

		/// <summary>
		/// Lets the document manager create enumeration documents and describes their file type as
		/// XML under the name Enumerations.
		/// </summary>
		public class EnumerationFactory : Factory
		{
			public static readonly string FileExtension = "xml";

			public override string Extension => FileExtension;


			public override string FileDescription => "Enumerations file(*.xml)";


			public override string DefaultName => "Enumerations";


			public override string Name => "Enumerations";


			public override Document CreateDocument(DocumentManager manager)
			{
				return new EnumerationDocument(manager);
			}
		}

		public EnumerationDocument(DocumentManager manager) : base(manager)
		{
			// The document points at the configured enumerations file from construction, before
			// anything is loaded.
			this.fileName = SettingsManager.Instance.EnumerationsPath;
		}

		public override bool AllowMultipleInstances => false;

		public override DocumentView CreateView()
		{
			throw new NotImplementedException();
		}

		public override BaseStatsDocumentViewModel CreateViewModel()
		{
			return new EnumerationDocumentViewModel(this);
		}

		public override bool CopySelected()
		{
			throw new NotImplementedException();
		}

		public override void CutSelected()
		{
			throw new NotImplementedException();
		}

		public override void Paste()
		{
			throw new NotImplementedException();
		}

		public override bool CanCopy()
		{
			return false;
		}

		public override bool CanCut()
		{
			return false;
		}

		public override bool CanPaste()
		{
			return false;
		}

		public override bool CanInsert()
		{
			return false;
		}

		public override void AddNew()
		{
			throw new NotImplementedException();
		}

		public override void InsertNewBefore(int amount = 1)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The steps run in order inside one try, so if Export throws, the document is not saved
		/// and the definition is not reloaded.
		/// </summary>
		public override void SaveAndExport()
		{
			try
			{
				var exporter = new EnumerationExporter(EnumerationModel);
				exporter.Export();
				Manager.SaveDocument(this);
				SettingsManager.Instance.ReloadDefinition();
			}
			catch (System.Exception exc)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage(
					$"[StatsEditor] Can not save and export enumerations document\nDetailed error message: {exc.Message}\nStack trace: {exc.StackTrace}");
			}
		}

		#region Load Save

		#region Load

		/// <summary>
		///     Load enumeration document file.
		/// </summary>
		/// <param name="filePath">Path to the file.</param>
		/// <returns></returns>

		public override bool Load(string filePath)
		{
			try
			{
				using (var file = File.Open(SettingsManager.Instance.EnumerationsPath, FileMode.Open, FileAccess.Read))
					EnumerationModel.Load(XDocument.Load(file).Root);
				// fileName is set only after parsing succeeded, so a failed load leaves it
				// unchanged and returns false.
				fileName = SettingsManager.Instance.EnumerationsPath;
				return true;

			}
			catch (System.Exception exc)
			{
				MacrosHelper.GetMessageService().PostErrorMessage(
                     $"[StatsEditor] Can't load enumerations document.\nDetailed Message: {exc.Message}\nStackTrace: {exc.StackTrace}");
				return false;
			}
		}

		#endregion

		#region Save

		/// <summary>
		///     Save current edited file.
		///     虽然暂时好像只能保存到原文件
		/// </summary>
		public override bool Save()
		{
			try
			{
				// FileMode.Create truncates an existing file, so the model's XML fully replaces
				// the old contents.
				using (var file = File.Open(SettingsManager.Instance.EnumerationsPath, FileMode.Create, FileAccess.Write))
					EnumerationModel.Save().Save(file);
				// Marked clean only after the write finished; if opening or writing throws, the
				// catch returns false without touching the command state.
				Commands.MarkAsClean();
				return true;
			}
			catch (System.Exception exc)
			{
				MacrosHelper.GetMessageService().PostErrorMessage(
					$"[StatsEditor] Can't save enumeration document.\nDetailed error message: {exc.Message}.\nStackTrace: {exc.StackTrace}");
				return false;
			}
		}

		#endregion

		#endregion
	}
}
