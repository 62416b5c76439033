/*
 * Exposes a string data-model field as QuestID. The setter writes to the model, notifying and
 * marking the page as changed only on a real change.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.Converters;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	[Cell("JournalQuestIDCellTemplate", "JournalQuestIDCellEditorTemplate")]
	[FilterType(typeof(JournalDGStringFilter))]
	public sealed class JournalQuestIdField : AbstractFieldViewModel
	{
		[Browsable(false)]
		public new EoCPlugin.JournalDataModel.JournalStringField Model { get; }

		/// <summary>
		/// Accepts only a quest state as owner, so this field can be built only under a quest
		/// state.
		/// </summary>
		public JournalQuestIdField(JournalQuestState owner, EoCPlugin.JournalDataModel.JournalStringField model) : base(owner, model)
		{
			Model = model;
		}

		public string QuestID
		{
			get => Model.Value;
			set
			{
				if (Model.Value != value)
				{
					Model.Value = value;
					OnPropertyChanged();
				}
			}
		}
	}
}
