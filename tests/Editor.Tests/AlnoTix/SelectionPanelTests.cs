/*
 * Opens real WinForms panels against the shared SelectionManager and checks that their lists and
 * titles follow the selection and that picking rows changes it. Each test starts with a fresh
 * ServiceManager and Configuration on the ToolFramework singleton and an empty selection, and adds
 * PlacedEntity objects to its own EntityController. Dispose empties the selection again before
 * closing the panel and clearing the controller.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;
using Xunit;

namespace Editor.Tests
{
    [Collection("AlnoTix framework")]
    public class SelectionPanelTests : System.IDisposable
    {
        private readonly EntityController m_Controller = new EntityController("Selection panel test objects");
        private readonly SelectionPanel m_Panel;

        public SelectionPanelTests()
        {
            ToolFramework.Instance.ServiceManagerInstance = new ServiceManager();
            ToolFramework.Instance.Configuration = new Configuration();
            SelectionManager.Instance.DeselectAll(null, true);
            m_Panel = new SelectionPanel();
            m_Panel.Show();
        }

        public void Dispose()
        {
            // Emptied first: the panel stays subscribed to the selection manager after it closes.
            SelectionManager.Instance.DeselectAll(null, true);
            m_Panel.Close();
            m_Panel.Dispose();
            m_Controller.Clear();
            m_Controller.Dispose();
        }

        private PlacedEntity Add(string name)
        {
            // An entity must be added to the controller as well as created; the entity panel lists
            // the controller's objects.
            PlacedEntity entity = new PlacedEntity(m_Controller, name, new Vector3(0, 0, 0));
            m_Controller.AddObject(entity, false);
            return entity;
        }

        [Fact]
        public void ThePanelListsTheSelection_AndItsDeselectItemDeselectsThePickedRows()
        {
            PlacedEntity a = Add("a"), b = Add("b");
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            // The title carries the counts, here 2/2 for two selected objects.
            Assert.Equal("Current Selection (2/2)", m_Panel.Text);

            // Find searches child controls too; the rows follow the selection, with a first.
            ListView list = (ListView)m_Panel.Controls.Find("ItemList", true)[0];
            Assert.Equal("a", list.Items[0].Text);
            list.SelectedIndices.Add(0);
            // The menu item acts only on the picked rows: row 0 is a, so only a is deselected, and
            // the list is rebuilt with b at row 0.
            list.ContextMenuStrip.Items["deselectCurrent"].PerformClick();

            Assert.False(a.IsSelected);
            Assert.True(b.IsSelected);
            Assert.Equal("Current Selection (1/1)", m_Panel.Text);
            Assert.Equal("b", list.Items[0].Text);
        }
        [Fact]
        public void AnEntityPanel_ListsItsControllersObjects_AndItsRowsAndTheSelectionFollowEachOther()
        {
            PlacedEntity a = Add("a"), b = Add("b");
            EntityPanel panel = new EntityPanel(m_Controller, null);
            panel.Show();
            try
            {
                // Its rows are keyed by each entity's GUID string.
                ListView list = (ListView)panel.Controls.Find("m_lstPalettes", true)[0];
                Assert.Equal(2, list.Items.Count);

                // Picking a row selects that entity in the manager, and selecting through the
                // manager moves the row highlight, so the two follow each other both ways.
                list.Items[a.GUID.ToString()].Selected = true;
                Assert.Equal(new ISelectable[] { a }, SelectionManager.Instance.CurrentSelection);

                SelectionManager.Instance.Select(b, true);
                Assert.False(list.Items[a.GUID.ToString()].Selected);
                Assert.True(list.Items[b.GUID.ToString()].Selected);

                // An object the controller takes later shows up in the list.
                Add("c");
                Assert.Equal(3, list.Items.Count);
            }
            finally
            {
                // The selection is emptied before the panel is disposed, as in Dispose.
                SelectionManager.Instance.DeselectAll(null, true);
                panel.Dispose();
            }
        }
    }
}
