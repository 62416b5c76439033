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
            PlacedEntity entity = new PlacedEntity(m_Controller, name, new Vector3(0, 0, 0));
            m_Controller.AddObject(entity, false);
            return entity;
        }

        [Fact]
        public void ThePanelListsTheSelection_AndItsDeselectItemDeselectsThePickedRows()
        {
            PlacedEntity a = Add("a"), b = Add("b");
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            Assert.Equal("Current Selection (2/2)", m_Panel.Text);

            ListView list = (ListView)m_Panel.Controls.Find("ItemList", true)[0];
            Assert.Equal("a", list.Items[0].Text);
            list.SelectedIndices.Add(0);
            list.ContextMenuStrip.Items["deselectCurrent"].PerformClick();

            Assert.False(a.IsSelected);
            Assert.True(b.IsSelected);
            Assert.Equal("Current Selection (1/1)", m_Panel.Text);
            Assert.Equal("b", list.Items[0].Text);
        }
    }
}
