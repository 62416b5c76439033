/*
 * Tracks the open documents of an application and runs their lifecycle: creating, opening, saving,
 * reverting and closing. Document types are found by reflection. Each loaded type whose direct
 * base is Document.Factory is instantiated to learn its extension and description, and these feed
 * the open-file filters and pick the factory for a file name. Documents is the shared list that
 * creation and opening add to and CloseDocument removes from, raising DocumentWasRemoved before
 * disposal. Saving goes through file-access permission checks and P4Helper, and falls back to a
 * save-as dialog when a plain save is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelraLor;
using BelraLor.IO;
using AlnoTix;

namespace UiLibrary.Documents
{
    public class DocumentManager
    {
        public string InitialDirectory { get; set; }
        /// <summary>
        /// Raised by CloseDocument after the document has left Documents but before it is disposed,
        /// so handlers can still read it.
        /// </summary>
        public event DocumentManagerEventHandler DocumentWasRemoved;

        /// <summary>
        /// Builds a dialog filter with one description/pattern pair per discovered factory, in type
        /// enumeration order; factories with Extension "fx" and "txt" give "D1|*.fx|D2|*.txt". Only
        /// types deriving directly from Document.Factory count, so indirect subclasses are skipped.
        /// </summary>
        private string OpenFileDialogFilters
        {
            get
            {
                var extensionsCount = 0;
                var localOpenFileDialogFilters = new System.Text.StringBuilder();
                AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(AssemblyExtension.GetLoadableTypes)
                    .Where(t => t.BaseType == typeof(Document.Factory))
                    .ToList()
                    .ForEach(type =>
                    {
                         Document.Factory factory = type.Assembly.CreateInstance(type.FullName) as Document.Factory;
                        // The separator goes before every pair but the first, so the filter has no
                        // leading or trailing bar.
                        if (extensionsCount > 0) { localOpenFileDialogFilters.Append("|"); }
                        localOpenFileDialogFilters.Append(factory.FileDescription);
                        localOpenFileDialogFilters.Append("|*.");
                        localOpenFileDialogFilters.Append(factory.Extension);
                        extensionsCount++;
                    });
                return localOpenFileDialogFilters.ToString();
            }
        }

        /// <summary>
        /// Works like OpenFileDialogFilters but is limited to a bar-separated list of extensions
        /// and ordered as that list is; null or empty input falls back to all factories.
        /// </summary>
        private string GetOpenFileDialogFilters(string extensions)
        {
            if (string.IsNullOrEmpty(extensions))
            {
                return OpenFileDialogFilters;
            }
            // Matching is case-insensitive: "TXT|Fx" becomes ["txt","fx"], so a txt factory is
            // placed before an fx one. Listed extensions with no factory are dropped, and if none
            // match, the filter is an empty string.
            var extArray = extensions.ToLower().Split(new[] { '|' }).ToList();
            var allDocFactories = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(AssemblyExtension.GetLoadableTypes)
                .Where(t => t.BaseType == typeof(Document.Factory))
                .Select(type => (Document.Factory) type.Assembly.CreateInstance(type.FullName))
                .Where(factory => extArray.Contains(factory.Extension.ToLower()))
                .SortBy(delegate(Document.Factory f1, Document.Factory f2) { return extArray.IndexOf(f1.Extension.ToLower()).CompareTo(extArray.IndexOf(f2.Extension.ToLower())); }).ToList();
            var localOpenFileDialogFilters = new System.Text.StringBuilder();
            for (var i = 0; i < allDocFactories.Count(); i++)
            {
                var factory = allDocFactories[i];
                if (i > 0) { localOpenFileDialogFilters.Append("|"); }
                localOpenFileDialogFilters.Append(factory.FileDescription);
                localOpenFileDialogFilters.Append("|*.");
                localOpenFileDialogFilters.Append(factory.Extension);
            }
            return localOpenFileDialogFilters.ToString();
        }

        /// <summary>
        /// Instantiates each candidate factory type in turn until one's Extension matches
        /// case-insensitively, then creates a fresh instance of that type to return. First throws
        /// InvalidOperationException when no factory handles the extension.
        /// </summary>
        public static Document.Factory FindFactory(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentNullException("extension");
            }
            var factoryType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(AssemblyExtension.GetLoadableTypes)
                .Where(t => t.BaseType == typeof(Document.Factory))
                .First(type => ((Document.Factory) type.Assembly.CreateInstance(type.FullName))
                    .Extension.ToLower() == extension.ToLower());
            return factoryType.Assembly.CreateInstance(factoryType.FullName) as Document.Factory;
        }

        /// <summary>
        /// Compares each open document's FileName through Path equality and returns the first
        /// match, or null when the file is not open.
        /// </summary>
        public Document FindDocument(Path fileName)
        {
            if (null == fileName)
            {
                throw new ArgumentNullException("fileName");
            }
            return Documents.FirstOrDefault(d => (new Path(d.FileName) == fileName));
        }

        private Document CreateDocument(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentNullException("extension");
            }
            // The factory is handed this manager, so the new document is created bound to it.
            return FindFactory(extension).CreateDocument(this);
        }

        /// <summary>
        /// The created document is registered in Documents without loading anything from disk.
        /// </summary>
        public Document NewDocument(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentNullException("extension");
            }
            Document newDocument = CreateDocument(extension);
            Documents.Add(newDocument);
            return newDocument;
        }

        /// <summary>
        /// Shows an open dialog listing every known document type; a cancelled dialog returns null
        /// and leaves Documents unchanged.
        /// </summary>
        public Document OpenDocument()
        {
            var openFileDialog = new BelraLor.IO.OpenFileDialog
                                 {
                                     Filter = OpenFileDialogFilters,
                                     InitialDirectory = InitialDirectory
                                 };

            return openFileDialog.ShowDialog() == DialogResult.OK ? OpenDocument(openFileDialog.FileName) : null;
        }

        /// <summary>
        /// Follows the same flow as OpenDocument(), but the filter shows only the requested
        /// extensions in their given order, with FilterIndex set to 0.
        /// </summary>
        public Document OpenDocumentWithExtensions(string extensions)
        {
            var openFileDialog = new BelraLor.IO.OpenFileDialog
            {
                Filter = GetOpenFileDialogFilters(extensions),
                InitialDirectory = InitialDirectory,
                FilterIndex = 0
            };

            return openFileDialog.ShowDialog() == DialogResult.OK ? OpenDocument(openFileDialog.FileName) : null;
        }

        /// <summary>
        /// The factory is chosen by the text after the last dot, so "a.b.fx" resolves to "fx". A
        /// name ending in a dot yields an empty extension, and CreateDocument then throws.
        /// </summary>
        public Document OpenDocument(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) { throw new ArgumentNullException("fileName"); }
            if (fileName.LastIndexOf('.') < 0) { throw new ApplicationException("The file name " + fileName + " doesn't contain an extension. Cannot identify the document type."); }
            var newDocument = FindDocument(fileName);
            // An already open document is returned as is unless its type allows several instances,
            // in which case another copy is loaded.
            if (null == newDocument || newDocument.AllowMultipleInstances)
            {
                newDocument = CreateDocument(fileName.Substring(fileName.LastIndexOf('.') + 1));
                // Only a successful Load registers the document; on failure the new instance is
                // disposed and null is returned.
                if (newDocument.Load(fileName))
                {
                    Documents.Add(newDocument);
                }
                else
                {
                    newDocument.Dispose();
                    newDocument = null;
                }
            }
            return newDocument;
        }

        /// <summary>
        /// Checks where a save may go, in this order. A missing valid file name sends the user to
        /// save-as. Without developer permissions, a file outside the active mod is refused with a
        /// message and redirected to save-as; this check runs even when SaveToFile is false. A
        /// failing P4Helper.SaveFile also redirects. Only after these checks does Save run, and its
        /// result is returned.
        /// </summary>
        public virtual bool SaveDocument(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            if (document.SaveToFile && !document.HasValidFileName) { return SaveDocumentAs(document); }

            if (!FileAccess.Instance.HasDeveloperPermissions()
                && !ToolFramework.Instance.IsFileInActiveMod(document.FileName))
            {
                MessageBox.Show("Editing files from other projects is not allowed. Please save it as a copy in your project.", "Effect Editor");
                return SaveDocumentAs(document);
            }

            if (document.SaveToFile && !P4Helper.Instance.SaveFile(document.FileName))
            {
                return SaveDocumentAs(document);
            }
            if (document.Save())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when Save succeeded. A cancelled dialog, a refused P4Helper step, a
        /// failed Save or any exception gives false; refusals and exceptions post an error when a
        /// message service exists.
        /// </summary>
        public bool SaveDocumentAs(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            try
            {
                BelraLor.IO.SaveFileDialog saveFileDialog;
                // Shows the dialog again until the user cancels or picks a path that FileAccess
                // grants, with a refusal message after each rejected path.
                while (true)
                {
                    saveFileDialog = new BelraLor.IO.SaveFileDialog
                                         {
                                             Filter = document.FileDialogFilter,
                                             InitialDirectory = InitialDirectory,
                                             DefaultExt = document.Extension
                                         };
                    if (saveFileDialog.ShowDialog() != DialogResult.OK) { return false; }
                    if (FileAccess.Instance.IsAccessGranted(saveFileDialog.FileName)) { break; }
                    MessageBox.Show("Saving files in other projects is not allowed. Please save it in your project.", "Effect Editor");
                }

                // An existing file must pass P4Helper.SaveFile before the document is renamed to
                // it. If that step fails, the document keeps its old name and false is returned
                // after the error is posted.
                if (File.Exists(saveFileDialog.FileName))
                {
                    if (P4Helper.Instance.SaveFile(saveFileDialog.FileName))
                    {
                        document.FileName = saveFileDialog.FileName;
                        // The result of Save is returned on this path once the name is set.
                        return document.Save();
                    }
                    ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("Can not save document {0}.", saveFileDialog.FileName));
                }
                else
                {
                    // For a new file the name is set before saving, so a failed Save still leaves
                    // the document carrying the new name; CreateFile runs only after a successful
                    // write.
                    document.FileName = saveFileDialog.FileName;
                    if (!document.Save()) { return false; }
                    P4Helper.Instance.CreateFile(document.FileName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("Can not save document.\nDetailed error message:\n{0}\nStack trace:\n{1}", ex.Message, ex.StackTrace));
            }
            return false;
        }

        public void RevertDocument(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            document.Revert();
        }

        /// <summary>
        /// Returns false only when the user cancels or the chosen save fails; an unmodified
        /// document returns true with no prompt. Answering No reverts the document to discard its
        /// changes. Without isCancelAvailable, the prompt offers only Yes and No.
        /// </summary>
        public virtual bool SuggestToSave(Document document, bool isCancelAvailable)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            if (document.IsModified)
            {
                var buttons = isCancelAvailable ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo;
                switch (MessageBox.Show(string.Format("{0} ({1}) has been modified, save?", document.DocumentFactory.Name, document.Name), AssemblyProductName, buttons))
                {
                    case DialogResult.Cancel:
                        return false;
                    case DialogResult.Yes:
                        if (!SaveDocument(document)) { return false; }
                        break;
                    case DialogResult.No:
                        RevertDocument(document);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Read from the runtime type's assembly, so a subclass in another assembly supplies its
        /// own product name for the prompt caption; the name is empty when the attribute is absent.
        /// </summary>
        private string AssemblyProductName
        {
            get
            {
                object[] attributes = GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
                return (attributes.Length == 0) ? String.Empty : ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// The order matters: removing first keeps the list current for DocumentWasRemoved
        /// handlers, and disposing last lets those handlers still use the document.
        /// </summary>
        public void CloseDocument(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            Documents.Remove(document);
            NotifyDocumentWasRemoved(document);
            document.Dispose();
        }

        /// <summary>
        /// All stops at the first document for which SuggestToSave returns false, so later
        /// documents are neither prompted nor saved.
        /// </summary>
        public bool SaveAllDocuments()
        {
            return Documents.All(document => SuggestToSave(document, true));
        }

        /// <summary>
        /// Always works on the first document, which CloseDocument then removes, so each pass
        /// shrinks the list. A cancel stops the loop and leaves that document and the rest open.
        /// IsVisible decides whether the prompt offers Cancel.
        /// </summary>
        public void CloseAll(bool IsVisible)
        {
            while (Documents.Count > 0)
            {
                if (!SuggestToSave(Documents.First(), IsVisible)) { break; }
                CloseDocument(Documents.First());
            }
        }

        private void NotifyDocumentWasRemoved(Document document)
        {
            DocumentWasRemoved?.Invoke(this, new DocumentManagerEventArgs(document));
        }

        /// <summary>
        /// Shared list of open documents in the order they were added; the methods above read and
        /// change it directly.
        /// </summary>
        public List<Document> Documents { get; } = new List<Document>();
    }
}
