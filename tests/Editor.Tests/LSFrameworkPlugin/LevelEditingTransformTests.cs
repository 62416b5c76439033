using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;
using BelraLor;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The shape edit mode's drag on two light probes: one command holds the transform and size
    /// operations, and undo and redo replay both on both probes.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class LevelEditingTransformTests : IDisposable
    {
        private readonly CommandService m_Commands = new CommandService();
        private readonly List<MLightProbe> m_Probes = new List<MLightProbe>();

        public LevelEditingTransformTests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new ToolBarService());
            serviceManager.AddService(new ShortcutService());
            serviceManager.AddService(new SideBarService());
            serviceManager.AddService(m_Commands);
            ToolFramework.Instance.CurrentControlScheme = new ControlScheme();
            m_Commands.Start();
            SelectionManager.Instance.DeselectAll(null, true);
        }

        public void Dispose()
        {
            SelectionManager.Instance.DeselectAll(null, true);
            foreach (MLightProbe probe in m_Probes)
                MLightProbeManager.Instance.RemoveObject(probe);
        }

        // A light probe of the level on a template of the engine stand-in.
        private MLightProbe AddProbe(ELightProbeShape shape, float radius, float size, Vector3 position)
        {
            ls.LightProbeTemplate* template = (ls.LightProbeTemplate*)Marshal.AllocHGlobal(sizeof(ls.LightProbeTemplate));
            *template = new ls.LightProbeTemplate();
            template->LightProbeShape = (ls.ELightProbeShape)shape;
            template->Radius = radius;
            template->Size = new ls.Vector3 { x = size, y = size, z = size };
            MLightProbe probe = new MLightProbe(MLightProbeManager.Instance, (ls.GameObjectTemplate*)template);
            probe.Position = position;
            MLightProbeManager.Instance.AddObject(probe, false);
            m_Probes.Add(probe);
            return probe;
        }

        [Fact]
        public void ResizingAndMovingTwoProbes_IsOneStep_ThatUndoAndRedoReplay()
        {
            MLightProbe sphere = AddProbe(ELightProbeShape.eLightProbeShape_Sphere, 2, 0, new Vector3(0, 0, 0));
            MLightProbe box = AddProbe(ELightProbeShape.eLightProbeShape_Box, 0, 2, new Vector3(10, 0, 0));
            SelectionManager.Instance.Select(null, new List<ISelectable> { sphere, box }, true);
            Assert.Equal(new Vector3(4, 4, 4), sphere.GetSize());

            // What the shape edit mode does on a drag: one command with the selection's
            // transforms and sizes, then the new sizes and the move.
            m_Commands.StartCommand(new TranslateCommand());
            SelectionSet snap = new SelectionSet(SelectionManager.Instance.CurrentSelection);
            m_Commands.AddOperationToCurrentCommand(new TransformOperation(snap));
            m_Commands.AddOperationToCurrentCommand(new SizeOperation(snap));
            sphere.UpdateSize(new Vector3(6, 1, 1));
            box.UpdateSize(new Vector3(4, 2, 8));
            SelectionManager.Instance.CurrentSelection.Translate(new Vector3(0, 0, 3));
            m_Commands.StopCommand();

            // A sphere takes half the X extent as its radius; a box takes the whole size.
            Assert.Equal(3.0f, sphere.Radius);
            Assert.Equal(new Vector3(4, 2, 8), box.Size);
            Assert.Equal(new Vector3(0, 0, 3), sphere.Position);
            Assert.Equal(new Vector3(10, 0, 3), box.Position);

            m_Commands.Undo();
            Assert.Equal(2.0f, sphere.Radius);
            Assert.Equal(new Vector3(2, 2, 2), box.Size);
            Assert.Equal(new Vector3(0, 0, 0), sphere.Position);
            Assert.Equal(new Vector3(10, 0, 0), box.Position);

            m_Commands.Redo();
            Assert.Equal(3.0f, sphere.Radius);
            Assert.Equal(new Vector3(4, 2, 8), box.Size);
            Assert.Equal(new Vector3(10, 0, 3), box.Position);
        }
    }
}
