/*
 * Holds one settings object for the animation editor, created on first access and tied to an XML
 * config file in the config folder. Load reads four sources in order: short-name lists from their
 * own file, recent short names from the config root, then global variables and events from their
 * own files. Each XML root goes to a singleton manager, and a missing file, root or section is
 * skipped. Save writes back only the recent short-name section of the config document.
 */
using System;
using System.Xml.Linq;
using Genome.DataModel;
using Genome.DataModel.ShortNames;
using Genome.DataModel.Variables;
using BelraLor;
using BelraLor.IO;
using AlnoTix;
using Path = BelraLor.Path;

namespace Genome.AnimEditor
{
	internal class SettingsManager : UiLibrary.SettingsManager
	{
		private static SettingsManager instance;
		private const string shortListNameRoot = "root";

		public string ShortListNamePath { get; set; }
	    public string GlobalVariablesPath { get; set; }
	    public string EventsPath { get; set; }

	    public static SettingsManager Instance
		{
			get
			{
				return instance ?? (instance = new SettingsManager());
			}
		}

		private SettingsManager() : base(Path.Combine(FileAccess.ConfigFileFolder, "AnimationEditorConfig.xml"))
		{
		}

        public void Load()
		{
			LoadShortNames();
			// The root node may be null; LoadRecentShortNames then returns without loading
			// anything.
			LoadRecentShortNames(LoadRootNode());
		    LoadGlobalVariables();
		    LoadEvents();
		}
        
        private void LoadEvents()
	    {
	        if (!File.Exists((Path)EventsPath))
	            return;
	        var root = XDocument.Load(EventsPath).Root;
	        if (root != null)
	            EventManager.Instance.Load(root);
	    }

        private void LoadGlobalVariables()
	    {
	        if (!File.Exists((Path)GlobalVariablesPath))
	            return;
	        var root = XDocument.Load(GlobalVariablesPath).Root;
	        if (root != null)
	            GlobalVariablesManager.Instance.Load(root);
	    }

        public void Save()
		{
			XDocument document = GetDocument();
			SaveRecentShortNames(document);
		}

		private void LoadShortNames()
		{
			if (!File.Exists((Path)ShortListNamePath))
				return;
			XElement rootElement = XDocument.Load(ShortListNamePath).Root;
			// A file whose root element is not named "root" is ignored entirely.
			if (rootElement == null || rootElement.Name != shortListNameRoot)
				return;
			var shortNamesNode = rootElement.Element("short_name_list");
			if (shortNamesNode == null)
				return;
			// A manager failure is posted as an error message so the later load steps still run.
			try
			{
				ShortNameListManager.Instance.Load(shortNamesNode);
			}
			catch (Exception e)
			{
				ToolFramework.Instance.MessageService.PostErrorMessage(e.Message);
			}
		}

		private void LoadRecentShortNames(XElement rootNode)
		{
			var recentShortNamesNode = rootNode?.Element(LastUsedShortNameListManager.Instance.EnclosingNodeName);
			if (recentShortNamesNode == null)
				return;
			LastUsedShortNameListManager.Instance.Load(recentShortNamesNode);
		}

		private void SaveRecentShortNames(XDocument document)
		{
			var rootNode = GetRootNode(document);
			// The old section is removed before the new one is added, so repeated saves leave a
			// single copy.
			var oldNode = rootNode.Element(LastUsedShortNameListManager.Instance.EnclosingNodeName);
			oldNode?.Remove();
			rootNode.Add(LastUsedShortNameListManager.Instance.Save());
			document.Save(EditorConfigFileName);
		}
	}
}
