using System;
using AlnoTix;
using BelraLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// What the undo history of property edits takes in (CommandService.HandleEntityPropertyChanged,
    /// reached through Entity.NotifyPropertyChanged), with the services the start registers.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class UndoHistoryTests : IDisposable
    {
        private readonly EntityController m_Controller = new EntityController("Undo test objects");
        private readonly ServiceManager m_Services = new ServiceManager();
        private readonly CommandService m_Commands = new CommandService();

        public UndoHistoryTests()
        {
            ToolFramework.Instance.ServiceManagerInstance = m_Services;
            m_Services.AddService(ToolFramework.Instance.MessageService);
            m_Services.AddService(new ToolBarService());
            m_Services.AddService(new ShortcutService());
            m_Services.AddService(new SideBarService());
            m_Services.AddService(m_Commands);
            ToolFramework.Instance.CurrentControlScheme = new ControlScheme();
            m_Commands.Start();
        }

        public void Dispose()
        {
            m_Controller.Clear();
            m_Controller.Dispose();
        }

        // An object made and named as the level's controllers do, then placed in the level.
        private PlacedEntity AddToLevel(string name)
        {
            PlacedEntity entity = new PlacedEntity(m_Controller, name, new Vector3(0, 0, 0));
            entity.LevelName = "Level01";
            m_Controller.AddObject(entity, false);
            return entity;
        }

        [Fact]
        public void OnlyChangesOfLevelObjectsWithAnOldValue_WhileALevelIsLoaded_AreRecorded()
        {
            PlacedEntity crate = AddToLevel("Crate");
            PlacedEntity template = new PlacedEntity(m_Controller, "Template", new Vector3(0, 0, 0));
            m_Controller.AddObject(template, false);

            // Edits made while the level loads are not history.
            crate.Name = "Loading";
            m_Services.OnLevelLoaded(this, EventArgs.Empty);
            // An object of no level, and a change announced without its old value.
            template.Name = "Template2";
            crate.Height = 3;
            crate.NotifyPropertyChanged("Height");
            m_Commands.Undo();
            Assert.Equal("Loading", crate.Name);
            Assert.Equal("Template2", template.Name);
            Assert.Equal(3, crate.Height);

            crate.Name = "Barrel";
            m_Services.OnLevelUnloaded(this, EventArgs.Empty);
            crate.Name = "Unloaded";
            m_Commands.Undo();
            Assert.Equal("Unloaded", crate.Name);
        }
    }
}
