/*
 * Acts as the single shared controller for light-probe entities, reporting locals but no globals
 * and storing data under the level's save path in a LightProbes folder. Clear removes each probe's
 * gizmo and selection visual before the base clear runs. Dirty probes are tracked without
 * duplicates. Rendering counts as active while the native enabled-probe pointer is non-null. The
 * pre-render and post-render hooks notify PreAndPostRenderPlugin, and the post-render hook also
 * tells LightProbePlugin that rendering has finished.
 */
using System;
using System.Collections.Generic;
using ToolFramework = AlnoTix.ToolFramework;
using PluginService = AlnoTix.PluginService;

namespace DortaLor {
    public unsafe partial class MLightProbeManager : MGameObjectController
    {
        /// <summary>
        /// Parameterless signature that matches PreRender, PostRender and PostRenderDummy.
        /// </summary>
        private delegate void LightProbeRenderDelegate();

        /// <summary>
        /// Created on first access through Instance.
        /// </summary>
        private static MLightProbeManager    s_Instance = null;

        /// <summary>
        /// IsRendering uses whether this pointer is non-null as its answer.
        /// </summary>
        private unsafe ls.aof*              m_EnabledLightProbes;
        private List<MLightProbe>            m_DirtyLightprobes;

        public override string     DataRoot
        {
            get
            {
                // For example, a save path of "Levels/A" gives "Levels/A/LightProbes/".
                return ToolFramework.Instance.LevelPathToSaveTo + "/LightProbes/";
            }
        }

        public override bool       HasGlobals
        {
            // U1 marshals the bool as a single byte.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return false;
            }
        }
        public override bool       HasLocals
        {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Level objects are cleared always and level-template objects only when the flag is true.
        /// base.Clear runs after both loops.
        /// </summary>
        public override void Clear([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean andLevelTemplateObjects)
        {
            IEnumerator<AlnoTix.Entity> enumerator = Objects.Values.GetEnumerator();
            try
            {
                while ( enumerator.MoveNext() )
                {
                    AlnoTix.Entity entity = enumerator.Current;
                    ClearEntity(entity);
                }
            }
            finally
            {
                // Disposing in finally releases the enumerator even if ClearEntity throws.
                if ( enumerator != null )
                    enumerator.Dispose();
            }

            if ( andLevelTemplateObjects )
            {
                enumerator = LevelTemplateObjects.Values.GetEnumerator();
                try
                {
                    while ( enumerator.MoveNext() )
                    {
                        AlnoTix.Entity entity = enumerator.Current;
                        ClearEntity(entity);
                    }
                }
                finally
                {
                    if ( enumerator != null )
                        enumerator.Dispose();
                }
            }

            base.Clear(andLevelTemplateObjects);
        }

        public override void		DoInit()
        {
            // The level itself initializes locals with Guid.Empty, while DoMerge passes the id of
            // the merged template.
            InitLocals(System.Guid.Empty);
        }
        protected virtual void		DoMerge(System.ValueType levelTemplateId)
        {
            InitLocals(levelTemplateId);
        }

        protected void              ClearEntity(AlnoTix.Entity entity)
        {
            // Entities that are not MLightProbe are skipped.
            MLightProbe lightProbe = entity as MLightProbe;
            if (lightProbe != null)
            {
                lightProbe.DestroyGizmo();
                lightProbe.UnLoadSelectionVisual();
            }
        }

        public static MLightProbeManager Instance
        {
            get
            {
                if(s_Instance == null)
                {
                    s_Instance = new MLightProbeManager();
                }
                return s_Instance;
            }
        }

        public void AddDirtyLightProbe(MLightProbe lightProbe)
        {
            // Contains is a linear search, so adding the same probe twice leaves one entry.
            if(!m_DirtyLightprobes.Contains(lightProbe))
                m_DirtyLightprobes.Add(lightProbe);
        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsRendering()
        {
            return m_EnabledLightProbes != null;
        }

        private void                PreRender()
        {
            DortaLor.PreAndPostRenderPlugin.Instance.OnPreRender();
        }

        private void                PostRender()
        {
            DortaLor.PreAndPostRenderPlugin.Instance.OnPostRender();

            // If the plugin service finds no LightProbePlugin, the completion notice is skipped.
            LightProbePlugin lightProbePlugin = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<AlnoTix.PluginService>().GetPlugin<LightProbePlugin>();
            if(null != lightProbePlugin)
            {
                lightProbePlugin.OnRenderFinished();
            }
        }

        private void                PostRenderDummy()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ReleaseResources sits in try so that base.Dispose(true) still runs if it throws.
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path only the base cleanup runs.
                base.Dispose(false);
            }
        }

    }
}
