/*
 * Builds the native light probe of a level object and keeps it in step with the object's template.
 * The constructor allocates the engine probe in unmanaged memory, copies the template's values
 * into it and registers it with the renderer; ReleaseLightProbe undoes both, unregistering before
 * freeing. Size writes straight into the template, refreshes the selection outline and marks the
 * probe dirty with the manager. The selection visual is allocated on first show and kept until
 * release, and the path helpers pick folder names out of file paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    public unsafe partial class MLightProbe
    {
        /// <summary>
        /// A light probe of the level, built on its client template: the engine probe takes the
        /// template's values and is registered with the renderer.
        /// </summary>
        public MLightProbe(EntityController controller, ls.GameObjectTemplate* clientTemplate)
            : base(controller, clientTemplate, null)
        {
            // AllocHGlobal memory is uninitialised, so a default probe is written into it before
            // any setter runs; only ReleaseLightProbe frees it.
            m_LightProbe = (ls.LightProbe*)Marshal.AllocHGlobal(sizeof(ls.LightProbe));
            *m_LightProbe = new ls.LightProbe();
            // A ref to the template's values, so this reads what the template holds without
            // copying it.
            ref ls.LightProbeTemplate values = ref ls.LightProbeTemplate.FIRST(GetLightProbeTemplate());
            m_LightProbe->SetIntensity(values.Intensity);
            m_LightProbe->SetRadius(values.Radius);
            m_LightProbe->SetTransitionDistance(values.TransitionDistance);
            m_LightProbe->SetInfiniteCapture(values.InfiniteCapture);
            m_LightProbe->SetEnabled(values.Enabled);
            m_LightProbe->SetLightProbeType(values.LightProbeType);
            m_LightProbe->SetShape(values.LightProbeShape);
            m_LightProbe->SetCaptureType(values.CaptureType);
            // The renderer holds this pointer from here on, so it must be unregistered before the
            // memory is freed.
            ls.SwGraphics.INSTANCE.RegisterLightProbe(ls.SwGraphics.INSTANCE, m_LightProbe);
        }

        /// <summary>
        /// The size of a box probe.
        /// </summary>
        [System.ComponentModel.Description("The box light probe size.")]
        public new Vector3 Size
        {
            get
            {
                ls.Vector3 size = ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Size;
                return new Vector3(size.x, size.y, size.z);
            }
            set
            {
                // Read before writing so the change notification carries the previous size.
                Vector3 oldValue = Size;
                // Writes through the ref go into the template itself.
                ref ls.LightProbeTemplate values = ref ls.LightProbeTemplate.FIRST(GetLightProbeTemplate());
                values.Size.x = value.X;
                values.Size.y = value.Y;
                values.Size.z = value.Z;
                UpdateSelectionVisualTransform();
                MLightProbeManager.Instance.AddDirtyLightProbe(this);
                NotifyPropertyChanged("Size", oldValue);
            }
        }

        private static ELightProbeType ConvertELightProbeType(ls.ELightProbeType value)
        {
            // Converts by numeric value, so the two enums must keep the same numbering; a value
            // missing from the target enum still casts without error.
            return (ELightProbeType)(int)value;
        }

        private static ls.ELightProbeType ConvertELightProbeType(ELightProbeType value)
        {
            return (ls.ELightProbeType)(int)value;
        }

        private static ELightProbeShape ConvertELightProbeShape(ls.ELightProbeShape value)
        {
            return (ELightProbeShape)(int)value;
        }

        private static ls.ELightProbeShape ConvertELightProbeShape(ELightProbeShape value)
        {
            return (ls.ELightProbeShape)(int)value;
        }

        private static ELightProbeCaptureType ConvertELightProbeCaptureType(ls.ELightProbeCaptureType value)
        {
            return (ELightProbeCaptureType)(int)value;
        }

        private static ls.ELightProbeCaptureType ConvertELightProbeCaptureType(ELightProbeCaptureType value)
        {
            return (ls.ELightProbeCaptureType)(int)value;
        }

        protected override void ShowSelectionVisual()
        {
            m_Selected = true;
            // The outline is allocated and placed before the base class shows it.
            LoadSelectionVisual();
            UpdateSelectionVisualTransform();
            base.ShowSelectionVisual();
        }

        protected override void HideSelectionVisual()
        {
            m_Selected = false;
            // Leaves the outline memory allocated; only UnLoadSelectionVisual frees it.
            base.HideSelectionVisual();
        }

        /// <summary>
        /// Loads the outline of the probe's shape, ready to be shown while selected.
        /// </summary>
        public void LoadSelectionVisual()
        {
            // Allocated only once, and repeated shows reuse it; the memory is not initialised
            // here.
            if (m_SelectionVisuals == null)
                m_SelectionVisuals = (ls.ace*)Marshal.AllocHGlobal(sizeof(ls.ace));
        }

        public void UnLoadSelectionVisual()
        {
            if (m_SelectionVisuals != null)
            {
                Marshal.FreeHGlobal((IntPtr)m_SelectionVisuals);
                // Nulled so that a second call, or ReleaseLightProbe after a hide, frees nothing
                // twice.
                m_SelectionVisuals = null;
            }
        }

        /// <summary>
        /// The outline follows the probe's position and its radius or size; the engine places it.
        /// </summary>
        private void UpdateSelectionVisualTransform()
        {
            if (m_Gizmo != null)
                m_Gizmo.Position = Position;
        }

        /// <summary>
        /// The cubemap the probe renders, kept beside the level's light probes.
        /// </summary>
        private List<Path> GetExtraFilesToSave()
        {
            List<Path> files = new List<Path>();
            // Named by the probe's GUID with a .dds extension directly under the manager's
            // DataRoot.
            files.Add(new Path(System.IO.Path.Combine(MLightProbeManager.Instance.DataRoot, GUID.ToString() + ".dds")));
            return files;
        }

        /// <summary>
        /// Finds the folder name that follows the given folder in the path.
        /// </summary>
        private static bool ParseFolderAfter(Path path, string folder, ref string found)
        {
            // Splits on both slash kinds; the match is case-insensitive and the first occurrence
            // wins. E.g. Game\Mods\Foo\Levels\Bar\x gives Foo after Mods and Bar after Levels. The
            // last part is never taken as the folder, and found stays unchanged when nothing
            // matches.
            string[] parts = path.StringPath.Split('/', '\\');
            for (int i = 0; i < parts.Length - 1; ++i)
            {
                if (string.Equals(parts[i], folder, StringComparison.OrdinalIgnoreCase) && parts[i + 1].Length > 0)
                {
                    found = parts[i + 1];
                    return true;
                }
            }
            return false;
        }

        private static bool ParseModFolder(Path path, ref string modFolder)
        {
            return ParseFolderAfter(path, "Mods", ref modFolder);
        }

        private static bool ParseLvlFolder(Path path, ref string lvlFolder)
        {
            return ParseFolderAfter(path, "Levels", ref lvlFolder);
        }

        /// <summary>
        /// Takes the probe out of the renderer and frees it.
        /// </summary>
        private void ReleaseLightProbe()
        {
            UnLoadSelectionVisual();
            if (m_LightProbe != null)
            {
                // Unregistered before freeing, so the renderer never holds a freed probe.
                ls.SwGraphics.INSTANCE.UnregisterLightProbe(ls.SwGraphics.INSTANCE, m_LightProbe);
                Marshal.FreeHGlobal((IntPtr)m_LightProbe);
                m_LightProbe = null;
            }
        }
    }
}
