/*
 * Field-definition view model for enumeration-typed fields, offering the known enumerations and
 * the chosen one. Setting EnumerationType runs a change command on the document's command stack,
 * assigns the model directly and then resyncs. The getter reads a cached copy that only
 * SyncToModel refreshes.
 */
using Stats.StatsDataModel.Stats.Types.Enumeration;

using Stats.StatsEditor.Commands;

using UiLibrary;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;

	using System;
	using System.Collections;

	[ModelType(typeof(EnumerationStatObjectFieldDefinition))]
	public sealed class EnumerationStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		private Enumeration m_EnumerationType;

		private EnumerationStatObjectFieldDefinition Field => (EnumerationStatObjectFieldDefinition)Model;

		public EnumerationStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, EnumerationStatObjectFieldDefinition model) : base(owner.Document, model) { }

		/// <summary>
		/// Values of the enumeration manager's dictionary, used as the choices for EnumerationType.
		/// </summary>
		public ICollection AvailableEnumerations => EnumerationManager.Instance.Enumerations.Enumerations.Values;
		public Enumeration EnumerationType
		{
			get => m_EnumerationType;
			set
			{
				// Compares against the model's value, not the cached one.
				if (value != Field.Enumeration)
				{
					try
					{
						m_Document.Commands.Do(new ChangeEnumerationFieldDefinitionEnumerationTypeCommand(Field, value));
					}
					catch (Exception e)
					{
						// Command failures are posted to the message service instead of thrown,
						// and the assignment below still runs.
						MacrosHelper.GetMessageService().PostErrorMessage($"[Stats Editor]: Cannot change enumeration type.\nDetailed message: {e.Message}\nStackTrace: {e.StackTrace}");
					}
					Field.Enumeration = value;
					SyncToModel();
				}
			}
		}

		public override void SyncToModel()
		{
			base.SyncToModel();

			// Raises a change only when the model holds a different enumeration than the cached
			// one, after the base fields are synced.
			if (m_EnumerationType != Field.Enumeration)
			{
				m_EnumerationType = Field.Enumeration;
				OnPropertyChanged("EnumerationType");
			}
		}

	}
}
