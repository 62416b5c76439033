/*
 * Checks the shared SelectionManager singleton against plain PlacedEntity objects: which events it
 * raises, how a selection set's position follows its members, and how deleting an object through a
 * command works with undo. Each test adds entities to its own EntityController under a fresh
 * ServiceManager, starts from an empty selection and records every selected and deselected event
 * as a line of sorted names. Dispose unhooks those handlers and clears the selection and the
 * controller, since the manager and the framework outlive each test.
 */
using System.Collections.Generic;
using AlnoTix;
using BelraLor;
using Xunit;

namespace Editor.Tests
{
    // A plain level object: the engine-side kinds add only rendering to what Entity does.
    internal class PlacedEntity : Entity
    {
        public PlacedEntity(EntityController controller, string name, Vector3 position)
            : base(controller)
        {
            Rename(name);
            SetPosition(position);
        }
    }

    [Collection("AlnoTix framework")]
    public class SelectionTests : System.IDisposable
    {
        private readonly EntityController m_Controller = new EntityController("Selection test objects");
        private readonly List<string> m_Events = new List<string>();

        public SelectionTests()
        {
            // No command service: these changes record no undo steps.
            ToolFramework.Instance.ServiceManagerInstance = new ServiceManager();
            SelectionManager.Instance.DeselectAll(null, true);
            SelectionManager.Instance.ObjectsSelected += OnSelected;
            SelectionManager.Instance.ObjectsDeselected += OnDeselected;
        }

        public void Dispose()
        {
            SelectionManager.Instance.ObjectsSelected -= OnSelected;
            SelectionManager.Instance.ObjectsDeselected -= OnDeselected;
            SelectionManager.Instance.DeselectAll(null, true);
            m_Controller.Clear();
            m_Controller.Dispose();
        }

        /// <summary>
        /// Appends "(no focus)" when the event's UpdateFocus is false, so a quiet reselect can be
        /// told from a normal one.
        /// </summary>
        private void OnSelected(object sender, SelectionEventArgs e) { m_Events.Add("selected " + Names(e.Selection) + (e.UpdateFocus ? "" : " (no focus)")); }
        private void OnDeselected(object sender, SelectionEventArgs e) { m_Events.Add("deselected " + Names(e.Selection)); }

        /// <summary>
        /// Sorted so the log does not depend on the order in which a set yields its members.
        /// </summary>
        private static string Names(IEnumerable<ISelectable> objects)
        {
            List<string> names = new List<string>();
            foreach (ISelectable o in objects)
                names.Add(o.Name);
            names.Sort();
            return string.Join(",", names);
        }

        private PlacedEntity Add(string name, float x, float y, float z)
        {
            PlacedEntity entity = new PlacedEntity(m_Controller, name, new Vector3(x, y, z));
            m_Controller.AddObject(entity, false);
            return entity;
        }

        [Fact]
        public void Select_ReplacesTheSelection_AndAnEarlierSetCanBeSelectedAgain()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 4, 2, 0), c = Add("c", 9, 0, 0);

            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            SelectionManager.Instance.Select(c, true);

            // Selecting c alone first raises one deselect event for the whole old set, then one
            // select event.
            Assert.Equal(new[] { "selected a,b", "deselected a,b", "selected c" }, m_Events);
            Assert.False(a.IsSelected);
            Assert.True(c.IsSelected);
            Assert.Equal("c", Names(SelectionManager.Instance.CurrentSelection));

            // Deselecting and reselecting the same set, as the view mode plugin does.
            SelectionSet before = SelectionManager.Instance.CurrentSelection;
            SelectionManager.Instance.DeselectAll(this, false);
            Assert.False(SelectionManager.Instance.HasSelectedObjects);
            // DoSelect with false brings back the saved set without asking for focus, as the last
            // event shows.
            SelectionManager.Instance.DoSelect(this, before, false);
            Assert.Equal("selected c (no focus)", m_Events[m_Events.Count - 1]);
            Assert.True(SelectionManager.Instance.HasSelectedObject);
            Assert.True(c.IsSelected);
        }

        [Fact]
        public void UpdateSelection_TogglesEachObject_AsAControlClickDoes()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 1, 0, 0);
            SelectionManager.Instance.Select(a, true);
            m_Events.Clear();

            // Each listed object flips: a was selected and is deselected, b was not and is
            // selected; the deselect event comes first.
            SelectionManager.Instance.UpdateSelection(this, new List<ISelectable> { a, b });

            Assert.Equal(new[] { "deselected a", "selected b" }, m_Events);
            Assert.False(a.IsSelected);
            Assert.Equal("b", Names(SelectionManager.Instance.CurrentSelection));

            // Deselecting what is not selected changes nothing and raises nothing.
            m_Events.Clear();
            SelectionManager.Instance.Deselect(new List<ISelectable> { a }, true);
            Assert.Empty(m_Events);
        }

        [Fact]
        public void TheSelectionPivot_FollowsItsObjects_AndLetsGoOfThemWhenTheyLeave()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 4, 2, 0);
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            // The set's position lies halfway between its two members: (0,0,0) and (4,2,0) give
            // (2,1,0).
            Assert.Equal(new Vector3(2, 1, 0), SelectionManager.Instance.CurrentSelection.Position);

            a.SetPosition(new Vector3(2, 0, 0));
            // The position follows a member's move at once: a at (2,0,0) and b at (4,2,0) give
            // (3,1,0).
            Assert.Equal(new Vector3(3, 1, 0), SelectionManager.Instance.CurrentSelection.Position);

            SelectionSet old = SelectionManager.Instance.CurrentSelection;
            // Once replaced, the old set no longer follows a: moving a to (10,0,0) leaves it at
            // (3,1,0), and the new set sits on b alone.
            SelectionManager.Instance.Select(b, true);
            a.SetPosition(new Vector3(10, 0, 0));
            Assert.Equal(new Vector3(3, 1, 0), old.Position);
            Assert.Equal(new Vector3(4, 2, 0), SelectionManager.Instance.CurrentSelection.Position);
        }
        [Fact]
        public void DeletingASelectedObject_DeselectsAndUnregistersIt_AndUndoGivesItBack()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 1, 0, 0);
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            // The same command-service setup as the framework's command test, on the manager the
            // constructor installed.
            ServiceManager serviceManager = ToolFramework.Instance.ServiceManagerInstance;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new ToolBarService());
            serviceManager.AddService(new ShortcutService());
            CommandService commands = new CommandService();
            serviceManager.AddService(commands);
            ToolFramework.Instance.CurrentControlScheme = new ControlScheme();
            commands.Start();

            // What the select mode's delete key does for each selected entity.
            commands.StartCommand(new DeleteCommand());
            // The operation is created before Delete, while a is still in the controller and the
            // registry.
            commands.AddOperationToCurrentCommand(new EntityDeleteOperation(a));
            Assert.True(m_Controller.Delete(a.GUID));
            commands.StopCommand();

            // Delete takes a out of the global registry, the controller and the selection, leaving
            // b selected.
            Assert.Null(EntityRegistry.Instance.GetObject(a.GUID));
            Assert.False(m_Controller.Objects.ContainsKey(a.GUID));
            Assert.Equal("b", Names(SelectionManager.Instance.CurrentSelection));
            // An object that is not there any more cannot be deleted twice.
            Assert.False(m_Controller.Delete(a.GUID));

            // Undo gives back the very same object to both the registry and the controller; Redo
            // removes it from the registry again.
            commands.Undo();
            Assert.Same(a, EntityRegistry.Instance.GetObject(a.GUID));
            Assert.Same(a, m_Controller.Objects[a.GUID]);
            commands.Redo();
            Assert.Null(EntityRegistry.Instance.GetObject(a.GUID));
        }
    }
}
