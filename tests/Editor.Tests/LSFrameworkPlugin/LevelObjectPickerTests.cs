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
    /// What a ray of the level's picker (the start's ToolFramework.RayCaster) hits: light probes of
    /// a level, on templates of the engine stand-in, by their bounds.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class LevelObjectPickerTests : IDisposable
    {
        private readonly LevelObjectPicker m_Picker = new LevelObjectPicker();
        private readonly List<MLightProbe> m_Probes = new List<MLightProbe>();
        private readonly int m_Objects = new SelectOptions().GetSelections();

        public LevelObjectPickerTests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new ShortcutService());
        }

        public void Dispose()
        {
            foreach (MLightProbe probe in m_Probes)
                MLightProbeManager.Instance.RemoveObject(probe);
        }

        // A box probe of the given size; level names it the object of that level.
        private MLightProbe AddProbe(string level, float size, Vector3 position)
        {
            ls.LightProbeTemplate* template = (ls.LightProbeTemplate*)Marshal.AllocHGlobal(sizeof(ls.LightProbeTemplate));
            *template = new ls.LightProbeTemplate();
            template->LightProbeShape = ls.ELightProbeShape.Box;
            template->Size = new ls.Vector3 { x = size, y = size, z = size };
            if (level != null)
                template->GameObjectTemplate.mLevelName.Set(level);
            MLightProbe probe = new MLightProbe(MLightProbeManager.Instance, (ls.GameObjectTemplate*)template);
            probe.Position = position;
            MLightProbeManager.Instance.AddObject(probe, false);
            m_Probes.Add(probe);
            return probe;
        }

        [Fact]
        public void ARay_HitsTheNearestPickableBoxOfTheLevel_WhereItEntersIt()
        {
            MLightProbe near = AddProbe("Level01", 2, new Vector3(0, 0, 5));
            MLightProbe far = AddProbe("Level01", 2, new Vector3(0, 0, 10));
            // A template, of no level, in front of both.
            AddProbe(null, 2, new Vector3(0, 0, 2));
            Ray ray = new Ray(new Vector3(0, 0, 1), new Vector3(0, 0, 0), 100);

            PickResult hit = m_Picker.Pick(ray, true, m_Objects);
            Assert.Same(near, hit.TargetObject);
            Assert.Equal(4.0f, hit.Distance, 3);
            Assert.Equal(new Vector3(0, 0, -1), hit.Normal);

            // Asking for the terrain alone hits no object; a ray that ends before a box misses it.
            Assert.False(m_Picker.Pick(ray, true, new SelectOptions().GetTerrainType()).Hit);
            Assert.False(m_Picker.Pick(new Ray(new Vector3(0, 0, 1), new Vector3(0, 0, 0), 3), true, m_Objects).Hit);

            near.Pickable = false;
            Assert.Same(far, m_Picker.Pick(ray, true, m_Objects).TargetObject);
            near.Pickable = true;
            near.IsAttachedToScene = false;
            Assert.Same(near, m_Picker.Pick(ray, true, m_Objects).TargetObject);
            Assert.Same(far, m_Picker.Pick(ray, true, m_Objects, true).TargetObject);
        }
    }
}
