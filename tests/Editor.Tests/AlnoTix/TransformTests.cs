/*
 * Moves and scales entities through the selection while a command service records each drag as one
 * command, then checks positions after the drag, after undo and after redo. The constructor gives
 * the shared framework a new service manager holding the message, toolbar, shortcut and command
 * services, sets a control scheme, starts the command service and clears the selection. Dispose
 * clears the selection again and empties and disposes the controller, so no selected or placed
 * object carries into the next test.
 */
using System.Collections.Generic;
using AlnoTix;
using BelraLor;
using Xunit;

namespace Editor.Tests
{
    [Collection("AlnoTix framework")]
    public class TransformTests : System.IDisposable
    {
        private readonly EntityController m_Controller = new EntityController("Transform test objects");
        private readonly CommandService m_Commands = new CommandService();

        public TransformTests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new ToolBarService());
            serviceManager.AddService(new ShortcutService());
            serviceManager.AddService(m_Commands);
            ToolFramework.Instance.CurrentControlScheme = new ControlScheme();
            m_Commands.Start();
            SelectionManager.Instance.DeselectAll(null, true);
        }

        public void Dispose()
        {
            SelectionManager.Instance.DeselectAll(null, true);
            m_Controller.Clear();
            m_Controller.Dispose();
        }

        private PlacedEntity Add(string name, float x, float y, float z)
        {
            PlacedEntity entity = new PlacedEntity(m_Controller, name, new Vector3(x, y, z));
            m_Controller.AddObject(entity, false);
            return entity;
        }

        // What the translate mode does for one drag: open the command with the selection and its
        // transforms, move the selection's pivot, close the command on release.
        private void Drag(System.Action move, Command command)
        {
            m_Commands.StartCommand(command);
            // The selection is copied into its own set, and the operation is added before move
            // runs, so what the operation takes is the state before the drag, which undo returns
            // to.
            SelectionSet set = new SelectionSet(SelectionManager.Instance.CurrentSelection);
            m_Commands.AddOperationToCurrentCommand(new TransformOperation(set));
            move();
            // Stopping the command closes it, so the whole drag is a single step for Undo and
            // Redo.
            m_Commands.StopCommand();
        }

        [Fact]
        public void MovingTheSelection_MovesEveryObjectByTheSameOffset_AndUndoRedoReplaysIt()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 4, 2, 0);
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);

            // The pivot is (2,1,0), midway between a at (0,0,0) and b at (4,2,0), as the check
            // after undo confirms; setting it to (3,1,5) is an offset of (1,0,5), which puts a at
            // (1,0,5) and b at (5,2,5).
            Drag(() => SelectionManager.Instance.CurrentSelection.SetPosition(new Vector3(3, 1, 5)), new TranslateCommand());

            Assert.Equal(new Vector3(1, 0, 5), a.Position);
            Assert.Equal(new Vector3(5, 2, 5), b.Position);

            m_Commands.Undo();
            Assert.Equal(new Vector3(0, 0, 0), a.Position);
            Assert.Equal(new Vector3(4, 2, 0), b.Position);
            // Undo restores the selection's pivot along with the objects.
            Assert.Equal(new Vector3(2, 1, 0), SelectionManager.Instance.CurrentSelection.Position);

            m_Commands.Redo();
            Assert.Equal(new Vector3(1, 0, 5), a.Position);
            Assert.Equal(new Vector3(5, 2, 5), b.Position);
        }

        [Fact]
        public void ScalingAboutTheSelectionCenter_ScalesSizeAndSpacing_AndUndoRestoresBoth()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 4, 0, 0);
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;

            // The scale mode's selection-center path: scale by 2 about the pivot (2,0,0).
            Vector3 pivot = selection.Position;
            // Applied right to left, as the expected positions show: a at 0 lies 2 left of the
            // pivot, doubled to 4 left, so -2; b at 4 lies 2 right, doubled to 4 right, so 6.
            Transform matrix = new Transform(pivot) * new Transform(2.0f) * new Transform(-pivot);
            Drag(() => selection.ApplyTransform(matrix), new TranslateCommand());

            Assert.Equal(new Vector3(-2, 0, 0), a.Position);
            Assert.Equal(new Vector3(6, 0, 0), b.Position);
            // The factor 2 also becomes each object's own scale, so size and spacing grow together
            // and undo restores both.
            Assert.Equal(2.0f, a.Scale);

            m_Commands.Undo();
            Assert.Equal(new Vector3(0, 0, 0), a.Position);
            Assert.Equal(new Vector3(4, 0, 0), b.Position);
            Assert.Equal(1.0f, b.Scale);
        }

        [Fact]
        public void ALockedObject_StaysWhereItIs_WhileTheRestOfTheSelectionMoves()
        {
            PlacedEntity a = Add("a", 0, 0, 0), b = Add("b", 2, 0, 0);
            // Read-only rights lock b alone; with a still writable the selection as a whole is not
            // locked, and only a follows the translation.
            b.SetFileRights(EFileRights.Read);
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            Assert.False(SelectionManager.Instance.CurrentSelection.Locked);

            Drag(() => SelectionManager.Instance.CurrentSelection.Translate(new Vector3(0, 0, 3)), new TranslateCommand());

            Assert.Equal(new Vector3(0, 0, 3), a.Position);
            Assert.Equal(new Vector3(2, 0, 0), b.Position);

            // With every object locked the selection refuses to move at all.
            a.SetFileRights(EFileRights.Read);
            SelectionManager.Instance.Select(null, new List<ISelectable> { a, b }, true);
            Assert.True(SelectionManager.Instance.CurrentSelection.Locked);
            // SetPosition on a fully locked selection leaves the objects where they are, so a
            // keeps the (0,0,3) of the first drag.
            SelectionManager.Instance.CurrentSelection.SetPosition(new Vector3(9, 9, 9));
            Assert.Equal(new Vector3(0, 0, 3), a.Position);
        }
    }
}
