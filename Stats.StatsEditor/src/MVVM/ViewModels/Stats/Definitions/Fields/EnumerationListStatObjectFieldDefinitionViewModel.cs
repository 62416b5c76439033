/*
 * View model for a field definition whose values come from one chosen enumeration. It offers every
 * enumeration known to the global manager as a choice. Choosing one sends a command through the
 * document's command stack, writes the model, and resyncs. SyncToModel copies the model's
 * enumeration into a cached field and raises a change only when the value differs. One constructor
 * takes a document directly; the other takes the owning definition view model and uses its
 * document.
 */
using System;
using System.Collections;
using BelraLor;
using BelraLor.Attributes;
using BelraLor.Commands;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Stats.StatsEditor.Commands;
using UiLibrary;
using UiLibrary.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields {
	[ModelType(typeof(EnumerationListStatObjectFieldDefinition))]
	public sealed class EnumerationListStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel {

		/// <summary>
		/// Reads the manager's full enumeration table, so the choices are not limited to
		/// enumerations already used by this field.
		/// </summary>
		public ICollection AvailableEnumerations {
			get { return EnumerationManager.Instance.Enumerations.Enumerations.Values; }
		}

		/// <summary>
		/// Cached copy of the model's enumeration. Only SyncToModel writes it, so the getter shows
		/// the model as of the last sync.
		/// </summary>
		private Enumeration m_EnumerationType;

		private EnumerationListStatObjectFieldDefinition Field {
			get { return (EnumerationListStatObjectFieldDefinition)Model; }
		}

		public EnumerationListStatObjectFieldDefinitionViewModel(Document document, StatObjectFieldDefinition model) : base(document, model) {
		}

		public EnumerationListStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, EnumerationListStatObjectFieldDefinition model) : base(owner.Document, model) {
		}

		public Enumeration EnumerationType {
			get {
				return m_EnumerationType;
			}

			set {
				// Compares with the model, not the cache, so a value already on the model issues
				// no command.
				if (value != Field.Enumeration) {
					try {
						var command = new ChangeEnumerationListFieldDefinitionEnumerationTypeCommand(Field, value);
						m_Document.Commands.Do(command);
					}
					catch (Exception e) {
						MacrosHelper.GetMessageService().PostErrorMessage(string.Format("[Stats Editor]: Cannot change enumeration type.\nDetailed message: {0}\nStackTrace: {1}", e.Message, e.StackTrace));
					}
					// This runs whether or not the command threw, so the model and the cached
					// value end up holding the new value either way.
					Field.Enumeration = value;
					SyncToModel();
				}
			}
		}

		public override void SyncToModel() {
			base.SyncToModel();

			// Raises PropertyChanged only on a real change, so repeated syncs do not refresh
			// bindings.
			if (m_EnumerationType != Field.Enumeration) {
				m_EnumerationType = Field.Enumeration;
				OnPropertyChanged(nameof(EnumerationType));
			}
		}
	}

}
