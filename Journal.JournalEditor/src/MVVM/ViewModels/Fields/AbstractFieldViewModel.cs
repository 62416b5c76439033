/*
 * Base class for every editable journal field view model. It wraps one data-model field and
 * reaches its page and project through the owning journal item. It also holds two view-only flags.
 * Subclass setters send value changes through the hiding OnPropertyChanged, which marks the owning
 * page as changed before notifying. The highlight and enable flags call the base notifier
 * directly, so toggling them never marks the page as changed. Search and default sorting both work
 * from the field's compiled string.
 */
using JournalAbstractField = EoCPlugin.JournalDataModel.JournalAbstractField;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields
{
	public abstract class AbstractFieldViewModel : AbstractItemViewModel
	{
		[Browsable(false)]
		public AbstractJournalItemViewModel AbstractOwner { get; }

		[Browsable(false)]
		public JournalAbstractField AbstractFieldModel { get; }

		/// <summary>
		/// Taken from the owner, so it can be null when no editor page is open; OnPropertyChanged
		/// checks for that.
		/// </summary>
		[Browsable(false)]
		public JournalAbstractPage AbstractPage => AbstractOwner.AbstractPage;

		[Browsable(false)]
		public JournalProject Project => AbstractOwner.Project;

		private bool m_IsHighlighted;
		[Browsable(false)]
		public bool IsHighlighted
		{
			get => m_IsHighlighted;
			set
			{
				if (m_IsHighlighted != value)
				{
					m_IsHighlighted = value;
					base.OnPropertyChanged(nameof(IsHighlighted));
				}
			}
		}

		private bool m_IsEnabled;
		[Browsable(false)]
		public bool IsEnabled
		{
			get => m_IsEnabled;
			set
			{
				if (m_IsEnabled != value)
				{
					m_IsEnabled = value;
					base.OnPropertyChanged(nameof(IsEnabled));
				}
			}
		}

		/// <summary>
		/// Uses the compiled string, so fields sort as text unless a subclass overrides this; "10"
		/// sorts before "9".
		/// </summary>
		[Browsable(false)]
		public virtual IComparable SortValue => AbstractFieldModel.CompileToString();

		public AbstractFieldViewModel(AbstractJournalItemViewModel abstractOwner, JournalAbstractField abstractModel) : base(abstractModel)
		{
			AbstractOwner = abstractOwner;
			AbstractFieldModel = abstractModel;
			m_IsHighlighted = false;
			m_IsEnabled = true;
		}

		public virtual bool ContainedInSearch(JournalFieldSearchParameters searchParameters)
		{
			// A null model or an empty compiled string never matches, so the filter is only given
			// non-empty text.
			string resolvedField = AbstractFieldModel?.CompileToString();
			return !string.IsNullOrEmpty(resolvedField) && searchParameters.Filter.Filter(resolvedField);
		}

		/// <summary>
		/// Hides the base notifier. OnPropertyChanged() calls in subclasses bind here at compile
		/// time, so they flag the page as changed, and CallerMemberName supplies the property name.
		/// </summary>
		protected new void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (AbstractPage != null) AbstractPage.HasChanges = true;
			base.OnPropertyChanged(propertyName);
		}
	}
}
