using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using EoCPlugin;
using EoCPluginCSharp;
using GoogleSitesPlugin.GSites;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    public partial class PlacedObjectValuesTests
    {
        /// <summary>
        /// The combat group panel's buttons (the plugin's handlers called with what the panel
        /// passes and its list of groups) on characters placed in Town: the groups made are saved
        /// with the level, listed again when the next run opens it, and exported.
        /// </summary>
        [Fact]
        public void CombatGroupsMadeWithThePanelsButtons_AreListedInTheNextRun_AndExported()
        {
            MCharacter[] heroes = Enumerable.Range(1, 3).Select(x => Place<MCharacter>(m_HeroRoot, new Vector3(x, 0, 0))).ToArray();
            ObservableCollection<CombatGroup> groups = new ObservableCollection<CombatGroup>();
            CombatGroup camp = CombatGroupPlugin.AddGroup(groups), other = CombatGroupPlugin.AddGroup(groups);
            // As the panel does, a group left without members when one leaves is dropped.
            foreach (CombatGroup group in groups)
                group.Items.CollectionChanged += (sender, e) => { if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove) groups.RemoveAll(g => g.Items.Count == 0); };
            SelectionManager.Instance.Select(heroes, false);
            CombatGroupPlugin.AddEditorSelected(groups, other);
            // Two of them move over to the camp; the third then leaves its group.
            SelectionManager.Instance.Select(heroes.Take(2), false);
            CombatGroupPlugin.AddEditorSelected(groups, camp);
            Assert.Equal(new[] { camp, other }, groups);
            CombatGroupPlugin.DeleteGroup(groups, other.Items.ToList());
            ProjectPluginTests.Answering(dialog =>
            {
                ((CombatGroupMetadata)dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject).GroupName = "Camp";
                ((Button)dialog.AcceptButton).PerformClick();
            }, () => CombatGroupPlugin.ModifyGroup(camp));
            SelectionManager.Instance.DeselectAll(null, true);
            CombatGroupPlugin.SelectGroup(camp.Items.ToList());
            Assert.Equal(heroes.Take(2), SelectionManager.Instance.CurrentSelection.Cast<MCharacter>().OrderBy(h => h.Position.X));

            SaveAndOpenInTheNextRun();

            groups.Clear();
            CombatGroupPlugin.ListGroups(groups);
            CombatGroup listed = Assert.Single(groups);
            Assert.Equal("Camp (" + camp.GroupID + ")", listed.GroupNameAndID);
            Assert.Equal(heroes.Take(2).Select(h => h.GUID).OrderBy(id => id), listed.Items.Select(i => i.GUID).OrderBy(id => id));
            // A group just added, without members, is exported without data.
            CombatGroupPlugin.AddGroup(groups);
            var data = CombatGroupPlugin.BuildExportData(groups.ToList());
            Assert.Equal(2, data[new Guid(camp.GroupID)].Entities.Count);
            Assert.Contains("Camp", HtmlConstruction.GeneratePage(new CombatGroupHTMLExporter(groups.ToList(), data, "Town")).DocumentNode.OuterHtml);
        }
    }
}
