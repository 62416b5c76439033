/*
 * The view model at the top of the project tree, owned by the editor. It holds one JournalProject
 * view model for each project in the data model.
 */
using System.Collections.ObjectModel;
using System.Linq;
using EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels.Project
{
    public sealed class JournalProjectContainer : AbstractItemViewModel
    {
        public global::Journal.JournalEditor.MVVM.ViewModels.Editor.JournalEditor Owner { get; }
        public EoCPlugin.JournalDataModel.JournalProjectContainer Model { get; }
        public ObservableCollection<JournalProject> Items { get;  }

        public JournalProjectContainer(global::Journal.JournalEditor.MVVM.ViewModels.Editor.JournalEditor owner, EoCPlugin.JournalDataModel.JournalProjectContainer model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;
            this.Items = new ObservableCollection<JournalProject>();
        }

        /// <summary>
        /// The constructor leaves Items empty, so this must be called to fill it. Items is cleared
        /// first, so repeated calls rebuild the list without duplicates. The order follows
        /// enumeration of Model.Items.Values.
        /// </summary>
        public void Initialize()
        {
            this.Items.Clear();
            this.Model.Items.Values.ToList().Select(dmProject => new JournalProject(this, dmProject)).ToList().ForEach(this.Items.Add);
            this.IsExpanded = true;
        }

    }
}
