/*
 * Wraps an Effect built from an EffectResource as an editable document that can have several open
 * instances and is never written to a file itself. Replacing the resource disposes the previous
 * Effect and moves the change subscription to the new one. Copy and paste act on one selected
 * value, preferring a selected attribute without parameters over a selected parameter. Pastes go
 * through the command history, and saving marks that history clean. A singleton manager and a
 * Factory for the fxi extension create the documents.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Views;
using DortaLor;
using UiLibrary.Commands;
using UiLibrary.Documents;
using UiLibrary.Views;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Documents {
    /// <summary>
    ///     Manager.
    /// </summary>
    #region Manager

    internal class EffectPreviewerDocumentManager : DocumentManager {
        /// <summary>
        /// The only instance; the private constructor prevents others.
        /// </summary>
        public static EffectPreviewerDocumentManager Instance { get; } = new EffectPreviewerDocumentManager();

        private EffectPreviewerDocumentManager() {
        }
    }

    #endregion

    /// <summary>
    ///     Document.
    /// </summary>

    #region Document

    public class EffectInstanceDocument : Document {
        #region Constructor, Destructor

        private EffectInstanceDocument(DocumentManager manager) : base(manager) {
        }

        #endregion

        #region Public

        /// <summary>
        /// Null until EffectResourceInstance is assigned, and again after Dispose or after
        /// assigning null.
        /// </summary>
        internal Effect Effect { get; private set; }

        public EffectResource EffectResourceInstance {
            get => Effect?.EffectResource;
            // The old Effect is unsubscribed before it is disposed, so it raises no more
            // notifications here. Assigning null leaves the document without an effect.
            set {
                if (Effect != null) {
                    Effect.OnEffectChanged -= OnEffectChanged;
                    Effect.Dispose();
                    Effect = null;
                }

                if (value != null) {
                    Effect = new Effect(value);
                    Effect.OnEffectChanged += OnEffectChanged;
                    if (saveTask != null) {
                        saveTask.Info = value.Name;
                    }
                }
            }
        }

        public override bool AllowMultipleInstances => true;

        public override string Name =>
            EffectResourceInstance != null ? EffectResourceInstance.Name : base.Name;

        public override bool SaveToFile => false;

        public override bool Load(string filePath) {
            // Throws for an empty path as well as for null. The path is only recorded, and the
            // undo history is cleared.
            if (string.IsNullOrEmpty(filePath)) {
                throw new ArgumentNullException(nameof(filePath));
            }

            fileName = filePath;
            Commands.Clear();
            return true;
        }

        public override bool Save() {
            // Marks the history clean and returns true even when there is no Effect.
            Effect?.Save();
            Commands.MarkAsClean();
            return true;
        }

        public bool SaveAs(string newEffectName) {
            Effect?.SaveAs(newEffectName);
            Commands.MarkAsClean();
            return true;
        }

        public override DocumentView CreateView() => new EffectInstanceView(this);

        public bool CanCopy =>
            Effect != null &&
            (Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes).Any(a => !a.HasParameters && a.IsSelected) ||
                Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes).SelectMany(a => a.Parameters)
                    .Any(p => p.IsSelected));

        /// <summary>
        /// Requires a non-null Effect, as CanCopy checks. Only the first matching selection is
        /// copied, with attributes taking priority over parameters.
        /// </summary>
        public void Copy() {
            var attribute = Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes)
                .FirstOrDefault(a => !a.HasParameters && a.IsSelected);
            if (attribute != null) {
                Clipboard.SetDataObject(attribute.Value);
                return;
            }

            var parameter = Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes)
                .SelectMany(a => a.Parameters)
                .FirstOrDefault(p => p.IsSelected);
            if (parameter != null) {
                Clipboard.SetDataObject(parameter.Value);
            }
        }

        /// <summary>
        /// Also requires a float on the clipboard, the type that Copy places there for values.
        /// </summary>
        public bool CanPaste =>
            Effect != null && Clipboard.GetDataObject()?.GetData(typeof (float)) is float &&
            (Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes).Any(a => !a.HasParameters && a.IsSelected) ||
                Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes).SelectMany(a => a.Parameters)
                    .Any(p => p.IsSelected));

        public void Paste() {
            var dataObject = Clipboard.GetDataObject();
            if (dataObject != null) {
                var data = dataObject.GetData(typeof (float));
                if (data is float) {
                    var value = (float) data;
                    var attribute = Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes)
                        .FirstOrDefault(a => !a.HasParameters && a.IsSelected);
                    if (attribute != null) {
                        // Goes through Commands.Do so the paste can be undone, and returns so only
                        // one value changes.
                        Commands.Do(new PasteModuleAttributeValueCommand(attribute, value));
                        return;
                    }

                    var parameter = Effect.Components.SelectMany(c => c.Modules).SelectMany(m => m.Attributes)
                        .SelectMany(a => a.Parameters)
                        .FirstOrDefault(p => p.IsSelected);
                    if (parameter != null) {
                        Commands.Do(new PasteModuleAttributeParameterValueCommand(parameter, value));
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the effect's state and then its parameters, then drops the undo history. Does
        /// nothing without an effect.
        /// </summary>
        public void RefreshEffect() {
            if (Effect != null) {
                Effect.RefreshEffectState();
                Effect.RefreshEffectParameters();
                Commands.Clear();
            }
        }

        #endregion

        #region Dispose

        public override void Dispose() {
            if (Effect != null) {
                Effect.OnEffectChanged -= OnEffectChanged;
                Effect.Dispose();
                Effect = null;
            }
        }

        #endregion

        #region Event Handlers

        private void OnEffectChanged(object effect, EventArgs args) =>
            NotifyModifiedStatusChanged(new ModifiedStatusEventArgs {SignificantChange = false});

        #endregion

        #region Factory

        /// <summary>
        /// Creates documents for fxi files through the private constructor.
        /// </summary>
        public class Factory : Document.Factory {
            public override string Extension => "fxi";

            public override string FileDescription => "Effect Instance Files (*.fxi)";

            public override string DefaultName => "Untitled Effect Instance";

            public override string Name => "Effect Instance";

            public override Document CreateDocument(DocumentManager manager) => new EffectInstanceDocument(manager);
        }

        #endregion
    }

    #endregion
}
