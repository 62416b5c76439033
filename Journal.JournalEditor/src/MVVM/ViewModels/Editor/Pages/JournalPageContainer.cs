/*
 * Holds the open editor pages and the current page. At construction it scans the executing
 * assembly for subclasses of JournalAbstractPage that carry ModelTypeAttribute, and maps each
 * model type to its page class. OpenPage uses that map to create a page for an item. ClosePage
 * removes a page only when the page agrees to close.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
	#region Imports

	using System;
	using System.Reflection;
	using System.Linq;
	using System.Windows;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using BelraLor;
	using BelraLor.Attributes;
	using global::Journal.JournalEditor.MVVM.ViewModels.Journal;
	#endregion

	public sealed class JournalPageContainer : AbstractViewModel
	{
		public JournalEditor Owner { get; }

		public ObservableCollection<JournalAbstractPage> Items { get; }

		private Dictionary<Type, Type> PageTypes { get; }

		private JournalAbstractPage m_CurrentPage;
		public JournalAbstractPage CurrentPage
		{
			get { return m_CurrentPage; }
			set
			{
				if (m_CurrentPage != value)
				{
					m_CurrentPage = value;
					OnPropertyChanged(nameof(CurrentPage));
				}
			}
		}

		public bool IsEmpty { get { return Items.Count <= 0; } }

		public JournalPageContainer(JournalEditor owner)
		{
			Owner = owner;
			Items = new ObservableCollection<JournalAbstractPage>();
			CurrentPage = null;

			PageTypes = new Dictionary<Type, Type>();

			BelraLor.AssemblyExtension.GetLoadableTypes(Assembly.GetExecutingAssembly())
				.Where(type =>
				{
					return type.IsSubclassOf(typeof(JournalAbstractPage));
				})
				.ToList()
				.ForEach(item =>
				{
					var attrs = item.GetCustomAttributes(typeof(ModelTypeAttribute), false);
					if (attrs.Any())
					{
						// Dictionary.Add throws if two page classes name the same model type, so
						// each model type maps to exactly one page class.
						PageTypes.Add(((ModelTypeAttribute)attrs.First()).ModelType, item);
					}
				});

		}

		public JournalAbstractPage OpenPage(AbstractContainerItemViewModel item)
		{
			var itemType = item.GetType();
			// The lookup uses the item's exact runtime type, so a subclass of a mapped type finds
			// nothing and null is returned. Each successful call creates and adds a new page.
			if (PageTypes.TryGetValue(itemType, out Type newPageType))
			{
				// The page class needs a public constructor taking (JournalPageContainer, item) in
				// that order, or Activator throws.
				var newPage = (JournalAbstractPage)Activator.CreateInstance(newPageType, this, item);
				Items.Add(newPage);
				CurrentPage = newPage;
				return newPage;
			}
			else
			{
				return null;
			}
		}

		public bool ClosePage(JournalAbstractPage page)
		{
			if (page.CloseDocument())
			{
				Items.Remove(page);
				return true;
			}

			return false;
		}
	}
}
