using System;
using System.Linq;
using AlnoTix;
using UiLibrary.Commands;
using UiLibrary.Views;

namespace UiLibrary.Documents
{
    public delegate void ModifiedStatusEventHandler(object sender, ModifiedStatusEventArgs e);

    public delegate void DocumentManagerEventHandler(object sender, DocumentManagerEventArgs e);

    /// <summary>
    /// A file an editor works on: it keeps its own undo stack, tells its views when its name or its
    /// modified state changes, and while modified keeps a task in the save service so that a
    /// global save writes it through its manager.
    /// </summary>
    public abstract class Document : IDisposable
    {
        /// <summary>
        /// Describes one type of document. DocumentManager finds every direct subclass through
        /// reflection and picks one by extension, so a subclass needs a public parameterless
        /// constructor.
        /// </summary>
        public abstract class Factory
        {
            public abstract string Extension { get; }

            public abstract string FileDescription { get; }

            public abstract string DefaultName { get; }

            public abstract string Name { get; }

            public abstract Document CreateDocument(DocumentManager manager);
        }

        /// <summary>
        /// Pending save of a modified document; by default it saves through the document's manager.
        /// </summary>
        public class SaveTask : AlnoTix.SaveTask
        {
            protected readonly Document m_Document;

            public SaveTask(Document document, string info)
                : base(info)
            {
                m_Document = document;
            }

            protected override bool Execute()
            {
                return m_Document.Manager.SaveDocument(m_Document);
            }
        }

        protected string fileName;

        protected SaveTask saveTask;

        private Factory documentFactory;

        protected Document(DocumentManager manager)
        {
            Manager = manager;
            Commands = new CommandStack();
            Commands.ModifiedStatusChanged += OnModifiedStatusChanged;
        }

        public event EventHandler FilenameChanged;

        public event ModifiedStatusEventHandler ModifiedStatusChanged;

        public event EventHandler Disposing;

        public DocumentManager Manager { get; }

        public CommandStack Commands { get; }

        /// <summary>
        /// The factory nested in this document's class or in one of its base classes.
        /// </summary>
        public Factory DocumentFactory
        {
            get
            {
                if (documentFactory == null)
                {
                    for (Type type = GetType(); type != null && documentFactory == null; type = type.BaseType)
                    {
                        Type factoryType = type.GetNestedTypes().FirstOrDefault(t => !t.IsAbstract && typeof(Factory).IsAssignableFrom(t));
                        if (factoryType != null)
                        {
                            documentFactory = (Factory)Activator.CreateInstance(factoryType);
                        }
                    }
                }
                return documentFactory;
            }
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    FilenameChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool HasValidFileName => !string.IsNullOrEmpty(fileName);

        /// <summary>
        /// The file name without folder, or the factory's default name for a document never saved.
        /// </summary>
        public virtual string Name => HasValidFileName ? System.IO.Path.GetFileName(fileName) : DocumentFactory.DefaultName;

        public string Extension => DocumentFactory.Extension;

        public string FileDialogFilter => DocumentFactory.FileDescription + "|*." + DocumentFactory.Extension;

        public bool IsModified => Commands.Modified;

        /// <summary>
        /// False for documents kept somewhere else than in their own file.
        /// </summary>
        public virtual bool SaveToFile => true;

        /// <summary>
        /// When false, opening a file that is already open returns the open document.
        /// </summary>
        public virtual bool AllowMultipleInstances => true;

        public abstract bool Load(string filePath);

        public abstract bool Save();

        public abstract DocumentView CreateView();

        /// <summary>
        /// Drops the changes made since the last save.
        /// </summary>
        public void Revert()
        {
            Commands.RevertToClean();
        }

        public virtual void Dispose()
        {
            Commands.ModifiedStatusChanged -= OnModifiedStatusChanged;
            RemoveSaveTask();
            Disposing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnModifiedStatusChanged(object sender, ModifiedStatusEventArgs e)
        {
            if (Commands.Modified)
            {
                SaveService saveService = MacrosHelper.GetService<SaveService>();
                if (saveTask == null && saveService != null)
                {
                    saveTask = new SaveTask(this, Name);
                    saveService.AddSaveTask(saveTask);
                }
            }
            else
            {
                RemoveSaveTask();
            }
            NotifyModifiedStatusChanged(e);
        }

        protected void NotifyModifiedStatusChanged(ModifiedStatusEventArgs e)
        {
            ModifiedStatusChanged?.Invoke(this, e);
        }

        private void RemoveSaveTask()
        {
            if (saveTask != null)
            {
                MacrosHelper.GetService<SaveService>()?.RemoveSaveTask(saveTask);
                saveTask = null;
            }
        }
    }
}
