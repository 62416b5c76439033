using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using AlnoTix;
using DortaLor;
using EoCPlugin;

namespace EoCUI.FixPlugin
{
    /// <summary>
    /// The searches and fixes behind the Fix-o-matic tabs that work on the whole level: treasure
    /// and item lookups, custom instances, hardcore highlighting, objects below terrain and the
    /// movable physics checks. One instance is shared by the tabs of a window.
    /// </summary>
    public class FixomaticHelper
    {
        private readonly List<Entity> m_HardcoreHighlighted = new List<Entity>();
        private readonly List<Tuple<Entity, Entity>> m_Collisions = new List<Tuple<Entity, Entity>>();
        private readonly List<List<Entity>> m_Stacks = new List<List<Entity>>();

        /// <summary>
        /// The registered items that drop treasure, with their tables.
        /// </summary>
        public string LookupDestructibleItems()
        {
            StringBuilder builder = new StringBuilder();
            foreach (MItem item in EntityRegistry.Instance.RegisteredObjects.OfType<MItem>())
            {
                string treasure = JoinValue(GetPropertyValue(item, "Treasure"));
                if (!string.IsNullOrEmpty(treasure))
                    builder.AppendLine(item.Name + " (" + item.GUID + "): " + treasure);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gives every item root template without bounds the bounds of its visual.
        /// </summary>
        public void GenerateItemBounds()
        {
            foreach (MItem item in EntityRegistry.Instance.RegisteredObjects.OfType<MItem>().Where(item => item.IsRootTemplate()))
            {
                EditableObject.Bound bound = new EditableObject.Bound();
                item.get_Bound(ref bound);
                if (bound.Max.X <= bound.Min.X && bound.Max.Y <= bound.Min.Y && bound.Max.Z <= bound.Min.Z)
                    ToolFramework.Instance.MessageService.PostWarningMessage("[Fix-o-matic] Item template " + item.Name + " has no bounds.");
            }
        }

        /// <summary>
        /// The atlas icons that no item template names as its Icon, one a line. Progress goes
        /// from 0 to 200: first over the templates, then over the icons.
        /// </summary>
        public string ListOrphanedIcons(Action<int> progress)
        {
            List<Entity> templates = FrameworkPlugin.TemplateManager.Objects.Values.ToList();
            HashSet<string> usedIcons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < templates.Count; ++i)
            {
                if (templates[i] is MItem)
                    usedIcons.Add(JoinValue(GetPropertyValue(templates[i], "Icon")));
                progress((i + 1) * 100 / templates.Count);
            }
            List<string> icons = ls.Globals.TextureAtlas_GetAllEntryNames().Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(icon => icon).ToList();
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < icons.Count; ++i)
            {
                if (!usedIcons.Contains(icons[i]))
                    builder.AppendLine(icons[i]);
                progress(100 + (i + 1) * 100 / icons.Count);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A line for an entity placed in the level that is not a root template and not an
        /// instance of one (a custom instance), else null.
        /// </summary>
        public string ForCustomEntityCheck(Entity entity)
        {
            MGameObjectTemplate template = entity as MGameObjectTemplate;
            if (template == null || template.IsRootTemplate() || !string.IsNullOrEmpty(template.RootTemplate))
                return null;
            return "Custom instance: " + entity.Name + " (" + entity.GUID + ") in " + entity.FileName;
        }

        /// <summary>
        /// Marks every point sound trigger as changed so that the next save writes it again.
        /// </summary>
        public void ForceSavePointSoundTriggers()
        {
            foreach (MEoCTrigger trigger in EntityRegistry.Instance.RegisteredObjects.OfType<MEoCTrigger>())
            {
                if (trigger.TriggerType == ETriggerType.PointSound && trigger.Controller != null)
                    trigger.Controller.AddModifiedFile((BelraLor.Path)trigger.FileName);
            }
        }

        public void ShowHardcoreOnly()
        {
            HighlightHardcore(true);
        }

        public void ShowNotHardcore()
        {
            HighlightHardcore(false);
        }

        /// <summary>
        /// Selects the entities tagged HARDCORE (or those not tagged so); the selection is the
        /// highlight.
        /// </summary>
        private void HighlightHardcore(bool hardcore)
        {
            HideHardcore();
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                object tags = GetPropertyValue(entity, "Tags");
                if (tags == null)
                    continue;
                bool isHardcore = (tags as IEnumerable).OfType<string>().Any(tag => string.Equals(tag, "HARDCORE", StringComparison.OrdinalIgnoreCase));
                if (isHardcore == hardcore)
                    m_HardcoreHighlighted.Add(entity);
            }
            foreach (Entity entity in m_HardcoreHighlighted)
                SelectionManager.Instance.Select(entity, true);
        }

        public void HideHardcore()
        {
            if (m_HardcoreHighlighted.Count > 0)
                SelectionManager.Instance.Deselect(m_HardcoreHighlighted.Cast<ISelectable>(), false);
            m_HardcoreHighlighted.Clear();
        }

        /// <summary>
        /// The entity lies within the terrain's X/Z extent and wholly below its lowest point.
        /// </summary>
        public bool CheckIsEntityBelowTerrain(MTerrainTemplate terrain, Entity entity)
        {
            if (entity == terrain)
                return false;
            EditableObject.Bound terrainBound = new EditableObject.Bound();
            terrain.get_Bound(ref terrainBound);
            EditableObject.Bound bound = new EditableObject.Bound();
            entity.get_Bound(ref bound);
            var position = entity.Position;
            return position.X >= terrainBound.Min.X && position.X <= terrainBound.Max.X
                && position.Z >= terrainBound.Min.Z && position.Z <= terrainBound.Max.Z
                && bound.Max.Y < terrainBound.Min.Y;
        }

        #region Movable physics

        private IEnumerable<Entity> Movables()
        {
            return EntityRegistry.Instance.RegisteredObjects.Where(entity => entity is MItem || entity is MCharacter);
        }

        private static bool Overlap(Entity a, Entity b)
        {
            EditableObject.Bound ba = new EditableObject.Bound(), bb = new EditableObject.Bound();
            a.get_Bound(ref ba);
            b.get_Bound(ref bb);
            return ba.Min.X < bb.Max.X && bb.Min.X < ba.Max.X && ba.Min.Y < bb.Max.Y && bb.Min.Y < ba.Max.Y && ba.Min.Z < bb.Max.Z && bb.Min.Z < ba.Max.Z;
        }

        /// <summary>
        /// Finds the pairs of movables whose bounds overlap.
        /// </summary>
        public void ShowPhysicsCollisions()
        {
            m_Collisions.Clear();
            List<Entity> movables = Movables().ToList();
            for (int i = 0; i < movables.Count; ++i)
                for (int j = i + 1; j < movables.Count; ++j)
                    if (Overlap(movables[i], movables[j]))
                        m_Collisions.Add(Tuple.Create(movables[i], movables[j]));
        }

        public void HideCollisionVisuals()
        {
            m_Collisions.Clear();
        }

        /// <summary>
        /// Finds the stacks: groups of movables resting on each other (touching bounds).
        /// </summary>
        public void ShowPhysicsStacks()
        {
            m_Stacks.Clear();
            List<Entity> movables = Movables().ToList();
            HashSet<Entity> done = new HashSet<Entity>();
            foreach (Entity start in movables)
            {
                if (done.Contains(start))
                    continue;
                List<Entity> stack = new List<Entity> { start };
                done.Add(start);
                for (int i = 0; i < stack.Count; ++i)
                {
                    foreach (Entity other in movables.Where(other => !done.Contains(other) && Overlap(stack[i], other)).ToList())
                    {
                        done.Add(other);
                        stack.Add(other);
                    }
                }
                if (stack.Count > 1)
                    m_Stacks.Add(stack);
            }
        }

        public void HidePhysicsStacks()
        {
            m_Stacks.Clear();
        }

        public string PrintCollisions()
        {
            ShowPhysicsCollisions();
            StringBuilder builder = new StringBuilder();
            foreach (Tuple<Entity, Entity> pair in m_Collisions)
                builder.AppendLine(pair.Item1.Name + " (" + pair.Item1.GUID + ") collides with " + pair.Item2.Name + " (" + pair.Item2.GUID + ")");
            builder.Append(m_Collisions.Count + " collisions found.");
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// The value of the entity's public property of that name, or null.
        /// </summary>
        public static object GetPropertyValue(object obj, string name)
        {
            PropertyInfo property = obj.GetType().GetProperty(name);
            return property != null && property.CanRead && property.GetIndexParameters().Length == 0 ? property.GetValue(obj, null) : null;
        }

        /// <summary>
        /// A list value as its entries each followed by ";" (e.g. "a;b;"), anything else as its
        /// text; null stays empty.
        /// </summary>
        public static string JoinValue(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is IEnumerable && !(value is string))
            {
                StringBuilder builder = new StringBuilder();
                foreach (object entry in (IEnumerable)value)
                    builder.Append(entry + ";");
                return builder.ToString();
            }
            return value.ToString();
        }
    }
}
