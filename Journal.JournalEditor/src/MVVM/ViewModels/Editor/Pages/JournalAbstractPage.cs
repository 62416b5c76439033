/*
 * Base view model for one editor page bound to a container item. It tracks whether the page is
 * selected and whether it has unsaved changes, and raises a change notification only when either
 * value actually changes. Closing and reloading ask the user to save first when HasChanges is set.
 * Subclasses supply the real save (SaveDocument) and the real reload (DoReloadDocument). The
 * returned bool tells the caller whether the close or reload may go ahead.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
	#region Imports

	using System.Windows;
	using BelraLor;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal;
	using global::Journal.JournalEditor.MVVM.ViewModels.Project;
	#endregion

	public abstract class JournalAbstractPage : AbstractViewModel
	{
		#region Fields / Properties

		public JournalPageContainer Owner { get; }

		public AbstractContainerItemViewModel AbstractItem { get; }

		public string Name { get { return AbstractItem.Name; } }

		public abstract JournalProject Project { get; }

		public virtual bool IsOverviewPage { get { return false; } }

		private bool m_IsSelected;
		public bool IsSelected
		{
			get { return m_IsSelected; }
			set
			{
				if (m_IsSelected != value)
				{
					m_IsSelected = value;
					OnPropertyChanged(nameof(IsSelected));
				}
			}
		}

		private bool m_HasChanges;
		public bool HasChanges
		{
			get { return m_HasChanges; }
			set
			{
				if (m_HasChanges != value)
				{
					m_HasChanges = value;
					OnPropertyChanged(nameof(HasChanges));
				}
			}
		}

		#endregion

		public JournalAbstractPage(JournalPageContainer owner, AbstractContainerItemViewModel abstractItem)
		{
			Owner = owner;
			AbstractItem = abstractItem;

			m_IsSelected = false;
			m_HasChanges = false;
		}

		#region Page Management

		/// <summary>
		/// Returns false only when the user picks Cancel, or picks Yes and the save fails. Picking
		/// No discards the edits by reloading, and the reload result is ignored, so the page still
		/// closes.
		/// </summary>
		public virtual bool CloseDocument()
		{
			if (HasChanges)
			{
				switch (MessageBox.Show($"Page {Name} has unsaved changes, would you like to save before closing? (unsaved changes will be lost!)", $"Save {Name}", MessageBoxButton.YesNoCancel))
				{
					case MessageBoxResult.Yes:
						return SaveDocument();

					case MessageBoxResult.No:
						DoReloadDocument(); // clear changes
						return true;

					case MessageBoxResult.Cancel:
						return false;

					default:
						return true;
				}
			}
			else
			{
				return true;
			}
		}

		public virtual bool ReloadDocument()
		{
			if (HasChanges)
			{
				switch (MessageBox.Show($"Page {Name} has unsaved changes, would you like to save before reloading? (unsaved changes will be lost!)", $"Save {Name}", MessageBoxButton.YesNoCancel))
				{
					case MessageBoxResult.Yes:
						// The && short-circuits, so the page is reloaded only after a successful
						// save; a failed save leaves the edits in place and returns false.
						return SaveDocument() && DoReloadDocument();

					case MessageBoxResult.No:
						DoReloadDocument(); // clear changes
						return true;

					case MessageBoxResult.Cancel:
						return false;

					default:
						return DoReloadDocument();
				}
			}
			else
			{
				// With nothing unsaved, the reload runs straight away without a prompt.
				return DoReloadDocument();
			}
		}

		protected abstract bool DoReloadDocument();

		public abstract bool SaveDocument();

		#endregion
	}
}
