/*
 * Checks that trigger gizmos follow the triggers through a new run, the trigger-gizmo toggle, a
 * change of trigger type, and a delete with its undo. TriggerGizmos reads the gizmo manager's
 * non-public m_TriggerGizmos list on every call, so each check sees the list as it stands at that
 * moment, in its own order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    public partial class PlacedObjectValuesTests
    {
        // The gizmos the gizmo manager keeps under the trigger kind.
        static IList<MEntityGizmo> TriggerGizmos()
        {
            return (IList<MEntityGizmo>)typeof(MGizmoManager).GetField("m_TriggerGizmos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MGizmoManager.Instance);
        }

        [Fact]
        public void TheLevelsTriggers_HaveGizmosOfTheTriggerKind_ThatTheTriggersToggleHidesAndShows()
        {
            System.Guid loadedId = Place<MEoCTrigger>(m_AreaRoot, new Vector3(1, 0, 0)).GUID;
            // After the new run, the trigger saved in the first run is found by its GUID, and a
            // second trigger is placed next to it.
            SaveAndOpenInTheNextRun();
            MEoCTrigger loaded = Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == loadedId);
            MEoCTrigger placed = Place<MEoCTrigger>(m_AreaRoot, new Vector3(2, 0, 0));
            // The first run's gizmo went with its level.
            Assert.Equal(new Entity[] { loaded, placed }, TriggerGizmos().Select(g => g.Entity));
            Assert.All(TriggerGizmos(), g => Assert.False(g.Hidden));

            // The Triggers panel's "Toggle Trigger Gizmos", twice.
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.TriggerGizmos);
            Assert.False(MGizmoManager.Instance.GizmosVisible(EGizmoType.TriggerGizmos));
            Assert.All(TriggerGizmos(), g => Assert.True(g.Hidden));
            MGizmoManager.Instance.ToggleGizmos(EGizmoType.TriggerGizmos);
            Assert.True(MGizmoManager.Instance.GizmosVisible(EGizmoType.TriggerGizmos));
            Assert.All(TriggerGizmos(), g => Assert.False(g.Hidden));

            // A start trigger's camera gizmo is not one of the trigger kind.
            MEntityGizmo old = TriggerGizmos()[1];
            placed.TriggerType = ETriggerType.Start;
            // Both triggers still have a gizmo of the trigger kind, but the placed trigger's gizmo
            // is a new one.
            Assert.Equal(new Entity[] { loaded, placed }, TriggerGizmos().Select(g => g.Entity));
            Assert.DoesNotContain(old, TriggerGizmos());

            // What the select mode's delete key does, then its undo.
            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            // The command is started and the delete operation recorded before the manager deletes,
            // so that undo has something to restore.
            commands.StartCommand(new DeleteCommand());
            commands.AddOperationToCurrentCommand(new EntityDeleteOperation(placed));
            Assert.True(MTriggerManager.Instance.Delete(placed.GUID));
            commands.StopCommand();
            Assert.Equal(new Entity[] { loaded }, TriggerGizmos().Select(g => g.Entity));
            commands.Undo();
            // Undo brings the placed trigger back together with a gizmo of the trigger kind.
            Assert.Equal(new Entity[] { loaded, placed }, TriggerGizmos().Select(g => g.Entity));
        }
    }
}
