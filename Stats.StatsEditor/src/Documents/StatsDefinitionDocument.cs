/*
 * Keeps the stat object definitions in a StatsDefinition bound to the definitions path from
 * SettingsManager. Load, Save and SaveAndExport follow the same sequence as the enumerations
 * document, but with .sod files, a DefinitionExporter, and a StreamWriter over the file stream
 * when saving. Errors from these operations are posted to the message service and turned into a
 * false result, or are swallowed in SaveAndExport. The clipboard and insertion queries all return
 * false.
 */
using AlnoTix;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsEditor.MVVM.ViewModels.Documents;
using System;
using System.IO;
using FileAccess = System.IO.FileAccess;
using System.Xml.Linq;
using BelraLor.IO;
using UiLibrary;
using UiLibrary.Documents;
using UiLibrary.Views;
using File = BelraLor.IO.File;

namespace Stats.StatsEditor.Documents
{
    public sealed class StatsDefinitionDocument : BaseStatsDocument
    {
	    /// <summary>
	    /// Registers the .sod extension; each CreateDocument call returns a new definition document
	    /// bound to the given manager.
	    /// </summary>
	    public class DefinitionFactory : Factory
	    {
		    public static readonly string FileExtension = "sod";
		    public override string Extension => FileExtension;

		    public override string FileDescription => "Stats Definition Files(*.sod)";


		    public override string DefaultName => "StatsDefinition";

		    public override string Name => "StatsDefinition";


		    public override Document CreateDocument(DocumentManager manager)
		    {
			    return new StatsDefinitionDocument(manager);
		    }
	    }


	    #region Constructors and Destructors

	    public StatsDefinitionDocument(DocumentManager manager) : base(manager)
	    {
		    // Ties the document to the configured definitions path before Load runs.
		    fileName = SettingsManager.Instance.StatObjectDefinitionsPath;
	    }
	    #endregion

	    public override bool AllowMultipleInstances => false;

	    /// <summary>
	    /// Get-only and set once, so Load and Save always act on this one instance that view models
	    /// may reference.
	    /// </summary>
	    public StatsDefinition StatsDefinition { get; } = new StatsDefinition();

	    #region Overridden Methods

	    public override DocumentView CreateView() => throw new NotSupportedException();

	    public override BaseStatsDocumentViewModel CreateViewModel()
	    {
		    return new DefinitionDocumentViewModel(this);
	    }

	    public override bool CopySelected() => throw new NotSupportedException();
	    public override void CutSelected() => throw new NotSupportedException();
	    public override void Paste() => throw new NotSupportedException();
	    public override bool CanCopy() => false;
	    public override bool CanCut() => false;
	    public override bool CanPaste() => false;
	    public override bool CanInsert() => false;
	    public override void AddNew() => throw new NotSupportedException();
	    public override void InsertNewBefore(int amount = 1) => throw new NotSupportedException();

	    public override void SaveAndExport()
	    {
		    try
		    {
			    // If the export throws, SaveDocument and ReloadDefinition are skipped, so this
			    // method does not rewrite the .sod file and settings keep their previous
			    // definition.
			    var exporter = new DefinitionExporter(StatsDefinition);
			    exporter.Export();
			    Manager.SaveDocument(this);
			    SettingsManager.Instance.ReloadDefinition();
		    }
		    catch (System.Exception exc)
		    {
			    ToolFramework.Instance.MessageService.PostErrorMessage(
				    $"[StatsEditor] Can not save and export stats document\nDetailed error message: {exc.Message}\nStack trace: {exc.StackTrace}");
		    }
	    }

	    #region Load Save

	    #region Load

	    /// <summary>
	    ///     Load stats definition document file.
	    /// </summary>
	    /// <param name="filePath">Path to the file.</param>
	    /// <returns></returns>
	    public override bool Load(string filePath)
	    {
		    try
		    {
				// XDocument.Load reads the whole stream first; only its root element is handed to
				// StatsDefinition.Load.
				using (var file = File.Open(SettingsManager.Instance.StatObjectDefinitionsPath, FileMode.Open, FileAccess.Read))
					StatsDefinition.Load(XDocument.Load(file).Root);
			    // Reassigned only after parsing succeeded; any exception goes to the catch and
			    // yields false.
			    fileName = SettingsManager.Instance.StatObjectDefinitionsPath;
			    return true;

		    }
		    catch (System.Exception exc)
		    {
			    MacrosHelper.GetMessageService().PostErrorMessage(
                        $"[Stats Editor] Cannot load definition document.\nDetailed Message: {exc.Message}\nStackTrace: {exc.StackTrace}");
			    return false;
		    }
	    }

	    #endregion

	    #region Save

	    /// <summary>
	    ///     Save current edited file.
	    /// </summary>
	    public override bool Save()
	    {
		    try
		    {
				// XDocument.Save writes text through the StreamWriter, which uses UTF-8 by
				// default; disposing the writer also disposes the file stream it wraps.
				using (var stream = new StreamWriter(File.Open(SettingsManager.Instance.StatObjectDefinitionsPath, FileMode.Create, FileAccess.Write)))
					StatsDefinition.Save().Save(stream);
				// Reached only after the writer was disposed and its data flushed; a failure
				// returns false and leaves the command state as it was.
				Commands.MarkAsClean();
			    return true;
		    }
		    catch (System.Exception exc)
		    {
			    MacrosHelper.GetMessageService().PostErrorMessage(
				    $"[StatsEditor] Can not save stat definition.\nDetailed error message: {exc.Message}.\nStack trace:{exc.StackTrace}");
			    return false;
		    }
	    }

	    #endregion

	    #endregion

	    #endregion
    }
}
