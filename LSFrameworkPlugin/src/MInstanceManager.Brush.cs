/*
 * Holds the brush that paints instances of visual resources across the level. It keeps the brush's
 * visuals keyed by name, the subset chosen in the panel, per-visual burn settings, hidden and
 * no-shadow name sets, and the list of painted instances. Panel actions work on the chosen visuals
 * in m_CurrentResources; Paint, Erase and the bulk edits change m_Instances and queue the save
 * task, and Save writes Instances.txt, which Load reads when a level loads. Instances refer to
 * their visual only by name, so swapping a visual must update both m_Resources and every
 * instance's Resource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// One painted instance: the visual it shows and where it stands.
    /// </summary>
    public class MInstance
    {
        /// <summary>
        /// The visual's name, matched against InstanceProperties.m_Visual.Name; also the first
        /// field of a saved line.
        /// </summary>
        public string Resource;
        public Vector3 Position;
        public Vector3 Rotation;
        public float Scale = 1.0f;
    }

    /// <summary>
    /// Keeps the visuals the brush paints with, the brush settings, and the painted instances;
    /// instances fall into batches by visual and grid cell.
    /// </summary>
    public partial class MInstanceManager
    {
        private static MInstanceManager s_Instance;
        private static bool s_VisualizeGrid;

        private readonly Dictionary<string, InstanceProperties> m_Resources = new Dictionary<string, InstanceProperties>();
        private readonly List<InstanceProperties> m_CurrentResources = new List<InstanceProperties>();
        private readonly Dictionary<string, InstanceBurnProperties> m_BurnProperties = new Dictionary<string, InstanceBurnProperties>();
        /// <summary>
        /// Names of visuals turned off and of visuals not casting shadows; a visual absent from a
        /// set is visible and casts shadows.
        /// </summary>
        private readonly HashSet<string> m_Hidden = new HashSet<string>();
        private readonly HashSet<string> m_NoShadow = new HashSet<string>();
        private readonly List<MInstance> m_Instances = new List<MInstance>();
        private readonly Random m_Random = new Random();

        private readonly InstanceSaveTask m_SaveTask;

        private MInstanceManager()
        {
            m_SaveTask = new InstanceSaveTask(this);
        }

        /// <summary>
        /// Changed instances are saved with the level through the save service (the service
        /// holds the task once, and drops it when it has saved).
        /// </summary>
        private void AddSaveTask()
        {
            // When the framework has no service manager or no save service, the change is not
            // queued.
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>() : null;
            if (saveService != null)
                saveService.AddSaveTask(m_SaveTask);
        }

        public static MInstanceManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MInstanceManager();
                return s_Instance;
            }
        }

        #region Brush settings
        public float Flow { get; set; } = 50.0f;
        public float Radius { get; set; } = 5.0f;
        public bool PaintTerrain { get; set; } = true;
        public bool RandomRotX { get; set; }
        public bool RandomRotY { get; set; }
        public bool RandomRotZ { get; set; } = true;
        public bool AlignNormal { get; set; }
        public bool RandomScale { get; set; }
        public float ScaleMin { get; set; } = 1.0f;
        public float ScaleMax { get; set; } = 1.0f;
        public float GridSize { get; set; } = 32.0f;
        public float MinDistance { get; set; } = 1.0f;

        /// <summary>
        /// Shows the batch grid in the view; one setting for every manager.
        /// </summary>
        public static bool VisualizeGrid
        {
            get { return s_VisualizeGrid; }
            set { s_VisualizeGrid = value; }
        }

        /// <summary>
        /// Sets a brush setting by its name (the panel's control names); unknown names are ignored.
        /// </summary>
        public void SetProperty(string name, object value)
        {
            if (name == "VisualizeGrid")
            {
                // Static and shared by all managers; the value must be a bool or the cast throws.
                VisualizeGrid = (bool)value;
                return;
            }
            // Looks up a public property by its exact, case-sensitive name. ChangeType then
            // converts the panel's value to the property's type, e.g. a decimal 2.5 to a float,
            // and throws if it can't.
            System.Reflection.PropertyInfo property = GetType().GetProperty(name);
            if (property != null && property.CanWrite)
                property.SetValue(this, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
        }
        #endregion

        #region Visuals
        public Dictionary<string, InstanceProperties> Resources
        {
            get { return m_Resources; }
        }

        /// <summary>
        /// The visuals chosen in the panel's list; the panel refills this list in place.
        /// </summary>
        public List<InstanceProperties> CurrentResources
        {
            get { return m_CurrentResources; }
        }

        public IList<MInstance> Instances
        {
            get { return m_Instances; }
        }

        private static List<T> SelectedResources<T>() where T : Resource
        {
            List<T> result = new List<T>();
            // Keeps only the selected resources of type T, in the resource manager's order.
            foreach (Resource resource in ResourceManager.Instance.SelectedResources)
            {
                T typed = resource as T;
                if (typed != null)
                    result.Add(typed);
            }
            return result;
        }

        /// <summary>
        /// Adds the visuals selected in the resource manager to the brush.
        /// </summary>
        public void AddVisualResource()
        {
            foreach (VisualResource visual in SelectedResources<VisualResource>())
            {
                // Effects are not painted, and a visual already on the brush is skipped, so each
                // name is added once.
                if (visual is EffectResource || m_Resources.ContainsKey(visual.Name))
                    continue;
                InstanceProperties properties = new InstanceProperties();
                properties.m_Visual = visual;
                m_Resources.Add(visual.Name, properties);
            }
        }

        /// <summary>
        /// Takes the chosen visuals off the brush, with their painted instances.
        /// </summary>
        public void RemoveVisualResources()
        {
            // Removing a visual also deletes every instance that names it; a save is queued even
            // if nothing was chosen.
            foreach (InstanceProperties properties in m_CurrentResources)
            {
                string name = properties.m_Visual.Name;
                m_Resources.Remove(name);
                m_Instances.RemoveAll(instance => instance.Resource == name);
            }
            m_CurrentResources.Clear();
            AddSaveTask();
        }

        /// <summary>
        /// The instances of the chosen visuals show the visual selected in the resource manager
        /// instead.
        /// </summary>
        public void SwapVisualResources()
        {
            List<VisualResource> selected = SelectedResources<VisualResource>();
            // Needs exactly one selected visual that isn't already on the brush, so two entries
            // never share a name.
            if (selected.Count != 1 || m_Resources.ContainsKey(selected[0].Name))
                return;
            VisualResource replacement = selected[0];
            // Only the first chosen visual is swapped, because of the break. Its
            // InstanceProperties object is kept and re-keyed under the new name, so its destroy
            // visual and burn effect carry over.
            foreach (InstanceProperties properties in m_CurrentResources)
            {
                string oldName = properties.m_Visual.Name;
                m_Resources.Remove(oldName);
                foreach (MInstance instance in m_Instances)
                {
                    if (instance.Resource == oldName)
                        instance.Resource = replacement.Name;
                }
                properties.m_Visual = replacement;
                m_Resources[replacement.Name] = properties;
                AddSaveTask();
                break;
            }
        }

        public bool GetVisible(VisualResource visual)
        {
            return visual != null && !m_Hidden.Contains(visual.Name);
        }

        public bool GetCastShadow(VisualResource visual)
        {
            return visual != null && !m_NoShadow.Contains(visual.Name);
        }

        private static void Toggle(HashSet<string> set, string name)
        {
            // Remove returns false when the name is absent, and the name is then added, so
            // membership flips on each call.
            if (!set.Remove(name))
                set.Add(name);
        }

        public void ToggleVisibleVisualResources()
        {
            foreach (InstanceProperties properties in m_CurrentResources)
                Toggle(m_Hidden, properties.m_Visual.Name);
        }

        public void ToggleCastShadowVisualResources()
        {
            foreach (InstanceProperties properties in m_CurrentResources)
                Toggle(m_NoShadow, properties.m_Visual.Name);
        }

        /// <summary>
        /// The chosen visuals turn into the visual selected in the resource manager when destroyed.
        /// </summary>
        public void SetDestroyVisual()
        {
            List<VisualResource> selected = SelectedResources<VisualResource>();
            if (selected.Count == 1)
            {
                foreach (InstanceProperties properties in m_CurrentResources)
                    properties.m_DestroyVisual = selected[0];
            }
        }

        public void ClearDestroyVisual()
        {
            foreach (InstanceProperties properties in m_CurrentResources)
                properties.m_DestroyVisual = null;
        }

        /// <summary>
        /// The chosen visuals play the effect selected in the resource manager when they burn.
        /// </summary>
        public void SetBurnEffect()
        {
            List<EffectResource> selected = SelectedResources<EffectResource>();
            if (selected.Count == 1)
            {
                foreach (InstanceProperties properties in m_CurrentResources)
                    properties.m_BurnEffect = selected[0];
            }
        }

        public void ClearBurnEffect()
        {
            foreach (InstanceProperties properties in m_CurrentResources)
                properties.m_BurnEffect = null;
        }

        public InstanceBurnProperties GetBurnProperties(VisualResource visual)
        {
            InstanceBurnProperties properties;
            // Defaults are made on first request and stored, so later edits stick; a null visual
            // throws.
            if (!m_BurnProperties.TryGetValue(visual.Name, out properties))
            {
                properties = new InstanceBurnProperties();
                properties.m_BurnRadius = 1.0f;
                properties.m_BurnTimeMin = 1.0f;
                properties.m_BurnTimeMax = 2.0f;
                properties.m_BurnFadeOut = 1.0f;
                m_BurnProperties.Add(visual.Name, properties);
            }
            return properties;
        }

        /// <summary>
        /// Edits how the chosen visuals burn: radius, burn time range and fade out.
        /// </summary>
        public void SetBurnProperties()
        {
            if (m_CurrentResources.Count == 0)
                return;
            // The dialog opens with the first chosen visual's values and, on OK, writes them to
            // every chosen visual.
            InstanceBurnProperties burn = GetBurnProperties(m_CurrentResources[0].m_Visual);
            using (Form form = new Form())
            {
                form.Text = "Burn properties";
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
                NumericUpDown radius = NewNumber(panel, "Radius", burn.m_BurnRadius);
                NumericUpDown timeMin = NewNumber(panel, "Burn time min", burn.m_BurnTimeMin);
                NumericUpDown timeMax = NewNumber(panel, "Burn time max", burn.m_BurnTimeMax);
                NumericUpDown fadeOut = NewNumber(panel, "Fade out", burn.m_BurnFadeOut);
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                panel.Controls.Add(ok);
                form.Controls.Add(panel);
                form.AcceptButton = ok;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    foreach (InstanceProperties properties in m_CurrentResources)
                    {
                        InstanceBurnProperties target = GetBurnProperties(properties.m_Visual);
                        target.m_BurnRadius = (float)radius.Value;
                        target.m_BurnTimeMin = (float)timeMin.Value;
                        target.m_BurnTimeMax = (float)timeMax.Value;
                        target.m_BurnFadeOut = (float)fadeOut.Value;
                    }
                }
            }
        }

        private static NumericUpDown NewNumber(Control parent, string label, float value)
        {
            parent.Controls.Add(new Label { Text = label, AutoSize = true });
            // The range is 0 (the default minimum) to 10000, and setting Value outside it throws,
            // so stored values must lie in that range for the dialog to open.
            NumericUpDown number = new NumericUpDown { DecimalPlaces = 2, Maximum = 10000, Value = (decimal)value };
            parent.Controls.Add(number);
            return number;
        }
        #endregion

        #region Instances
        private bool IsCurrent(MInstance instance)
        {
            foreach (InstanceProperties properties in m_CurrentResources)
            {
                // Linear in the chosen visuals, and called once per instance by Erase and the bulk
                // edits.
                if (properties.m_Visual.Name == instance.Resource)
                    return true;
            }
            return false;
        }

        private float RandomBetween(float min, float max)
        {
            // NextDouble is in [0, 1), so the result lies in [min, max); e.g. 0.8 and 1.2 with 0.5
            // give 1.0.
            return min + (float)m_Random.NextDouble() * (max - min);
        }

        private Vector3 RandomRotation()
        {
            // Each axis gets 0 to 360 only if its flag is set, otherwise 0; by default only Z is
            // random.
            return new Vector3(RandomRotX ? RandomBetween(0, 360) : 0, RandomRotY ? RandomBetween(0, 360) : 0, RandomRotZ ? RandomBetween(0, 360) : 0);
        }

        private float RandomScaleValue()
        {
            return RandomScale ? RandomBetween(ScaleMin, ScaleMax) : 1.0f;
        }

        /// <summary>
        /// Paints instances of the chosen visuals around the point: the flow (in percent) sets how
        /// many of the brush's places are tried, and none is put nearer than MinDistance to
        /// another instance of the same visual. Returns the number placed.
        /// </summary>
        public int Paint(Vector3 center)
        {
            if (m_CurrentResources.Count == 0)
                return 0;
            // Flow 50 gives 5 tries, Flow 25 gives 2, and any Flow below 20 still gives one try.
            int attempts = Math.Max(1, (int)(Flow / 10.0f));
            int placed = 0;
            for (int i = 0; i < attempts; ++i)
            {
                double angle = m_Random.NextDouble() * Math.PI * 2.0;
                // The square root of a uniform number spreads points evenly over the disc's area
                // rather than bunching them at the centre; the point keeps the center's height.
                float distance = Radius * (float)Math.Sqrt(m_Random.NextDouble());
                Vector3 position = new Vector3(center.X + distance * (float)Math.Cos(angle), center.Y, center.Z + distance * (float)Math.Sin(angle));
                // Each try picks one chosen visual at random, and spacing is checked only against
                // that visual's instances.
                string resource = m_CurrentResources[m_Random.Next(m_CurrentResources.Count)].m_Visual.Name;
                // A rejected try is not retried, so fewer instances than tries may be placed.
                if (HasInstanceNear(resource, position, MinDistance))
                    continue;
                m_Instances.Add(new MInstance { Resource = resource, Position = position, Rotation = RandomRotation(), Scale = RandomScaleValue() });
                ++placed;
            }
            if (placed > 0)
                AddSaveTask();
            return placed;
        }

        /// <summary>
        /// Removes the instances of the chosen visuals within the brush radius of the point.
        /// </summary>
        public int Erase(Vector3 center)
        {
            // Inclusive of the radius: an instance at exactly Radius is erased.
            int erased = m_Instances.RemoveAll(instance => IsCurrent(instance) && instance.Position.Distance(center) <= Radius);
            if (erased > 0)
                AddSaveTask();
            return erased;
        }

        private bool HasInstanceNear(string resource, Vector3 position, float distance)
        {
            foreach (MInstance instance in m_Instances)
            {
                // Strict comparison, so with a distance of 0 nothing is ever too near. Scans every
                // instance on each call.
                if (instance.Resource == resource && instance.Position.Distance(position) < distance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Of instances of one visual nearer than MinDistance, only the first is kept.
        /// </summary>
        public void RemoveDuplicates()
        {
            List<MInstance> kept = new List<MInstance>();
            foreach (MInstance instance in m_Instances)
            {
                bool duplicate = false;
                // Compares only against instances already kept. With A near B and B near C, but A
                // far from C, B is dropped and C kept, so list order decides which instances
                // survive.
                foreach (MInstance other in kept)
                {
                    if (other.Resource == instance.Resource && other.Position.Distance(instance.Position) < MinDistance)
                    {
                        duplicate = true;
                        break;
                    }
                }
                if (!duplicate)
                    kept.Add(instance);
            }
            m_Instances.Clear();
            m_Instances.AddRange(kept);
            AddSaveTask();
        }

        /// <summary>
        /// Stands the chosen visuals' instances upright again, keeping their turn about Z.
        /// </summary>
        public void ReAlignAllInstances()
        {
            foreach (MInstance instance in m_Instances)
            {
                if (IsCurrent(instance))
                    instance.Rotation = new Vector3(0, 0, instance.Rotation.Z);
            }
            AddSaveTask();
        }

        public void ReScaleAllInstances()
        {
            foreach (MInstance instance in m_Instances)
            {
                if (IsCurrent(instance))
                    instance.Scale = RandomScaleValue();
            }
            AddSaveTask();
        }

        public void RotateAllInstances()
        {
            foreach (MInstance instance in m_Instances)
            {
                if (IsCurrent(instance))
                    instance.Rotation = RandomRotation();
            }
            AddSaveTask();
        }

        /// <summary>
        /// Instances of one visual in one grid cell form a batch.
        /// </summary>
        public int BatchCount
        {
            get
            {
                HashSet<string> batches = new HashSet<string>();
                // A grid size of zero or less falls back to 1 so the division below stays defined.
                float size = GridSize > 0 ? GridSize : 1.0f;
                foreach (MInstance instance in m_Instances)
                    batches.Add(instance.Resource + "|" + Math.Floor(instance.Position.X / size) + "|" + Math.Floor(instance.Position.Z / size));
                return batches.Count;
            }
        }

        public int InstanceCount
        {
            get { return m_Instances.Count; }
        }

        /// <summary>
        /// Instances per batch.
        /// </summary>
        public float InstanceAverage
        {
            get
            {
                int batches = BatchCount;
                // E.g. 10 instances in 4 batches give 2.5; with no instances the result is 0.
                return batches == 0 ? 0.0f : (float)m_Instances.Count / batches;
            }
        }
        #endregion

        #region Level
        private static string InstancesFile
        {
            // Without a level path the bare file name is used, relative to the working directory.
            get { return System.IO.Path.Combine(ToolFramework.Instance.LevelPathToSaveTo ?? string.Empty, "Instances.txt"); }
        }

        /// <summary>
        /// Writes the instances of the level, one line each: visual, position, rotation, scale.
        /// </summary>
        public bool Save()
        {
            try
            {
                // false overwrites the file, so it holds just the current list; an empty list
                // leaves an empty file.
                using (StreamWriter writer = new StreamWriter(InstancesFile, false))
                {
                    foreach (MInstance instance in m_Instances)
                    {
                        writer.WriteLine(string.Join(";", instance.Resource,
                            Format(instance.Position.X), Format(instance.Position.Y), Format(instance.Position.Z),
                            Format(instance.Rotation.X), Format(instance.Rotation.Y), Format(instance.Rotation.Z),
                            Format(instance.Scale)));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any write error is reported as a message and returned as false, not thrown.
                ToolFramework.Instance.MessageService.PostErrorMessage("Saving the instances failed: " + e.Message);
                return false;
            }
        }

        private static string Format(float value)
        {
            // Round-trip format in the invariant culture, so the text reads back to the same float
            // whatever the system's locale.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static float Parse(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the level's instances back; a level without the file has none.
        /// </summary>
        public void Load()
        {
            // Cleared first, so a level without the file ends with no instances.
            m_Instances.Clear();
            if (!File.Exists(InstancesFile))
                return;
            foreach (string line in File.ReadAllLines(InstancesFile))
            {
                string[] fields = line.Split(';');
                // Lines without exactly eight fields, such as blank lines, are skipped. A bad
                // number makes Parse throw, which stops the load and keeps the lines already read.
                if (fields.Length != 8)
                    continue;
                m_Instances.Add(new MInstance
                {
                    Resource = fields[0],
                    Position = new Vector3(Parse(fields[1]), Parse(fields[2]), Parse(fields[3])),
                    Rotation = new Vector3(Parse(fields[4]), Parse(fields[5]), Parse(fields[6])),
                    Scale = Parse(fields[7]),
                });
            }
        }

        public void OnLevelLoaded()
        {
            // Replaces the instances with those of the newly loaded level.
            Load();
        }

        public void OnGamePaused()
        {
        }
        #endregion
    }
}
