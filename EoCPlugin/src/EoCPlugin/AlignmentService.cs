/*
 * Keeps three flat lists of alignments, entities and relations, each entry tagged with the GUID of
 * the mod it came from. Names are compared case-insensitively with current-culture rules
 * throughout. Queries return filtered copies, so callers can't change the lists through them.
 * Edits change the lists and then raise the event, and renames carry over into entity rows and
 * relations. Load appends one mod's XML file; Save writes back only the entries tagged with one
 * mod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The alignment editor's model: alignments, the entities that belong to them and the relations
    /// between alignments and entities (the "keys"), each tagged with the mod that defines it.
    /// Every change raises ModelOnChanged so the alignment, entity and relation views refresh.
    /// </summary>
    public class AlignmentService
    {
        public delegate void ModelChanged();

        public event ModelChanged ModelOnChanged;

        private readonly List<AlignmentData> m_Alignments = new List<AlignmentData>();
        private readonly List<EntityData> m_Entities = new List<EntityData>();
        private readonly List<RelationData> m_Relations = new List<RelationData>();
        /// <summary>
        /// Null until ActiveMod is set; once set, it takes precedence over the framework's active
        /// mod.
        /// </summary>
        private Guid? m_ActiveMod;

        /// <summary>
        /// Set to pin the active mod (e.g. when no mod manager runs); otherwise the framework's
        /// active mod is used.
        /// </summary>
        public Guid ActiveMod
        {
            get { return GetActiveMod(); }
            set { m_ActiveMod = value; }
        }

        public Guid GetActiveMod()
        {
            if (m_ActiveMod.HasValue)
                return m_ActiveMod.Value;
            MModManager manager = FrameworkPlugin.MModManager;
            MModule mod = manager != null ? manager.ActiveMod : null;
            // Guid.Empty when there is neither a pinned mod nor an active one.
            return mod != null ? mod.GUID : Guid.Empty;
        }

        public string GetModuleName(Guid moduleId)
        {
            MModManager manager = FrameworkPlugin.MModManager;
            MModule mod = manager != null ? manager.GetAvailableModWithGUID(moduleId) : null;
            // Falls back to the GUID text for mods the manager doesn't have.
            return mod != null ? mod.Name : moduleId.ToString();
        }

        #region Queries

        public IEnumerable<AlignmentData> GetAlignments()
        {
            // ToList copies, so callers get a snapshot.
            return m_Alignments.ToList();
        }

        public IEnumerable<AlignmentData> GetAlignments(string filter)
        {
            return m_Alignments.Where(a => Matches(a.AlignmentName, filter)).ToList();
        }

        public IEnumerable<EntityData> GetEntities(string alignmentFilter, string entityFilter)
        {
            return m_Entities.Where(e => Matches(e.AlignmentName, alignmentFilter) && Matches(e.EntityName, entityFilter)).ToList();
        }

        public IEnumerable<RelationData> GetRelations(string sourceFilter, string targetFilter, string relationFilter)
        {
            // The relation filter is matched against RelationConverter's text for the value, not
            // the number.
            return m_Relations.Where(r => Matches(r.FirstEntityName, sourceFilter) && Matches(r.SecondEntityName, targetFilter)
                && Matches(RelationConverter.ConvertRelation(r.Relation), relationFilter)).ToList();
        }

        public RelationData GetRelation(string source, string target, Guid moduleId)
        {
            // Null when that mod has no relation from source to target.
            return m_Relations.FirstOrDefault(r => SameName(r.FirstEntityName, source) && SameName(r.SecondEntityName, target) && r.ModuleId == moduleId);
        }

        public bool HasAlignment(string name)
        {
            return m_Alignments.Any(a => SameName(a.AlignmentName, name));
        }

        /// <summary>
        /// A key is any alignment or entity name: relations are set between keys.
        /// </summary>
        public bool HasKey(string name)
        {
            return HasAlignment(name) || m_Entities.Any(e => SameName(e.EntityName, name));
        }

        public List<string> GetKeysExcept(string name)
        {
            // Distinct uses the same case-insensitive culture rules as SameName, so an alignment
            // and an entity spelled alike appear only once.
            return m_Alignments.Select(a => a.AlignmentName).Concat(m_Entities.Select(e => e.EntityName))
                .Where(k => !SameName(k, name)).Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>
        /// An entity belongs to one alignment per mod: it can't be added when the active mod
        /// already has it, or another mod has it in the same alignment.
        /// </summary>
        public bool CanAddEntity(string entityName, string alignmentName)
        {
            Guid activeMod = GetActiveMod();
            // Example: with entity X in alignment A of another mod, the active mod may add X to B
            // but not to A; once the active mod has X anywhere, it can't add X again.
            return !m_Entities.Any(e => SameName(e.EntityName, entityName)
                && (e.ModuleId == activeMod || SameName(e.AlignmentName, alignmentName)));
        }

        public bool CurrentModHasRelation(string source, string target)
        {
            return GetRelation(source, target, GetActiveMod()) != null;
        }

        public bool OtherModHasRelationWithSameValue(string source, string target, int relation)
        {
            Guid activeMod = GetActiveMod();
            // Matches only relations of other mods with the same source, target and value.
            return m_Relations.Any(r => r.ModuleId != activeMod && SameName(r.FirstEntityName, source)
                && SameName(r.SecondEntityName, target) && r.Relation == relation);
        }

        #endregion

        #region Edits

        public void AddAlignment(AlignmentData alignment)
        {
            m_Alignments.Add(alignment);
            OnModelChanged();
        }

        public void EditAlignment(AlignmentData oldAlignment, AlignmentData newAlignment)
        {
            // Found by name and mod; an unknown alignment changes nothing and raises no event.
            int index = m_Alignments.FindIndex(a => SameName(a.AlignmentName, oldAlignment.AlignmentName) && a.ModuleId == oldAlignment.ModuleId);
            if (index < 0)
                return;
            m_Alignments[index] = newAlignment;
            // Entities and relations follow the alignment to its new name.
            for (int i = 0; i < m_Entities.Count; ++i)
            {
                EntityData e = m_Entities[i];
                // Entities are matched by the old alignment name in every mod, not just the
                // alignment's own mod; relations are renamed the same way.
                if (SameName(e.AlignmentName, oldAlignment.AlignmentName))
                    m_Entities[i] = new EntityData(newAlignment.AlignmentName, e.EntityName, e.ModuleId);
            }
            RenameKeyInRelations(oldAlignment.AlignmentName, newAlignment.AlignmentName);
            OnModelChanged();
        }

        /// <summary>
        /// Removes the alignment with its entities and every relation that names either.
        /// </summary>
        public void RemoveAlignment(string alignmentName, Guid moduleId)
        {
            // Only the given mod's alignment goes, but entities under that name are removed in
            // every mod.
            m_Alignments.RemoveAll(a => SameName(a.AlignmentName, alignmentName) && a.ModuleId == moduleId);
            List<string> removedKeys = new List<string> { alignmentName };
            foreach (EntityData e in m_Entities.Where(e => SameName(e.AlignmentName, alignmentName)).ToList())
            {
                removedKeys.Add(e.EntityName);
                m_Entities.Remove(e);
            }
            // Example: removing A with entity X drops relations A to Y, Y to X and X to A alike.
            m_Relations.RemoveAll(r => removedKeys.Any(k => SameName(k, r.FirstEntityName) || SameName(k, r.SecondEntityName)));
            OnModelChanged();
        }

        public void AddEntity(EntityData entity)
        {
            m_Entities.Add(entity);
            OnModelChanged();
        }

        public void EditEntity(string oldAlignmentName, string oldEntityName, EntityData newEntity, Guid moduleId)
        {
            int index = m_Entities.FindIndex(e => SameName(e.AlignmentName, oldAlignmentName) && SameName(e.EntityName, oldEntityName) && e.ModuleId == moduleId);
            if (index < 0)
                return;
            // Replaced in place, so list order is kept; relations are renamed in every mod.
            m_Entities[index] = newEntity;
            RenameKeyInRelations(oldEntityName, newEntity.EntityName);
            OnModelChanged();
        }

        public void RemoveEntity(string alignmentName, string entityName, Guid moduleId)
        {
            m_Entities.RemoveAll(e => SameName(e.AlignmentName, alignmentName) && SameName(e.EntityName, entityName) && e.ModuleId == moduleId);
            // Relations are removed by entity name in every mod, even when another mod still has
            // an entity of that name.
            m_Relations.RemoveAll(r => SameName(r.FirstEntityName, entityName) || SameName(r.SecondEntityName, entityName));
            OnModelChanged();
        }

        public void AddRelation(RelationData relation)
        {
            m_Relations.Add(relation);
            OnModelChanged();
        }

        public void RemoveRelation(string source, string target, int relation, Guid moduleId)
        {
            m_Relations.RemoveAll(r => SameName(r.FirstEntityName, source) && SameName(r.SecondEntityName, target)
                && r.Relation == relation && r.ModuleId == moduleId);
            // The event is raised even when nothing matched.
            OnModelChanged();
        }

        #endregion

        #region Load and save

        /// <summary>
        /// Saves the data of one mod (the active one when moduleId is empty) as XML.
        /// </summary>
        public void Save(string fileName, Guid moduleId)
        {
            // Root element Alignments holds Alignment (Name), Entity (Name, Alignment) and
            // Relation (Source, Target, Value) elements, only for entries whose mod equals
            // moduleId exactly.
            XElement root = new XElement("Alignments",
                m_Alignments.Where(a => a.ModuleId == moduleId).Select(a => new XElement("Alignment", new XAttribute("Name", a.AlignmentName))),
                m_Entities.Where(e => e.ModuleId == moduleId).Select(e => new XElement("Entity", new XAttribute("Name", e.EntityName), new XAttribute("Alignment", e.AlignmentName))),
                m_Relations.Where(r => r.ModuleId == moduleId).Select(r => new XElement("Relation", new XAttribute("Source", r.FirstEntityName), new XAttribute("Target", r.SecondEntityName), new XAttribute("Value", r.Relation))));
            string folder = System.IO.Path.GetDirectoryName(fileName);
            // A bare file name has no folder, so nothing is created in that case.
            if (!string.IsNullOrEmpty(folder))
                System.IO.Directory.CreateDirectory(folder);
            root.Save(fileName);
        }

        /// <summary>
        /// Adds the data of one mod's file; a missing file adds nothing.
        /// </summary>
        public void Load(string fileName, Guid moduleId)
        {
            if (!System.IO.File.Exists(fileName))
                return;
            // Entries are appended, not replaced, so reading the same file twice duplicates them.
            // A missing Name, Alignment, Source or Target attribute becomes a null string; a
            // missing Value makes the int cast throw.
            XElement root = XElement.Load(fileName);
            foreach (XElement a in root.Elements("Alignment"))
                m_Alignments.Add(new AlignmentData((string)a.Attribute("Name"), moduleId));
            foreach (XElement e in root.Elements("Entity"))
                m_Entities.Add(new EntityData((string)e.Attribute("Alignment"), (string)e.Attribute("Name"), moduleId));
            foreach (XElement r in root.Elements("Relation"))
                m_Relations.Add(new RelationData((string)r.Attribute("Source"), (string)r.Attribute("Target"), (int)r.Attribute("Value"), moduleId));
            // One event for the whole file.
            OnModelChanged();
        }

        public void Clear()
        {
            m_Alignments.Clear();
            m_Entities.Clear();
            m_Relations.Clear();
            OnModelChanged();
        }

        #endregion

        private void RenameKeyInRelations(string oldName, string newName)
        {
            for (int i = 0; i < m_Relations.Count; ++i)
            {
                RelationData r = m_Relations[i];
                if (SameName(r.FirstEntityName, oldName) || SameName(r.SecondEntityName, oldName))
                {
                    // A relation from a key to itself gets both ends renamed.
                    m_Relations[i] = new RelationData(SameName(r.FirstEntityName, oldName) ? newName : r.FirstEntityName,
                        SameName(r.SecondEntityName, oldName) ? newName : r.SecondEntityName, r.Relation, r.ModuleId);
                }
            }
        }

        private void OnModelChanged()
        {
            // Copied to a local so a handler removed meanwhile can't cause a call on null.
            ModelChanged handler = ModelOnChanged;
            if (handler != null)
                handler();
        }

        private static bool SameName(string a, string b)
        {
            return 0 == string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool Matches(string value, string filter)
        {
            // A null or empty filter matches everything; otherwise a case-insensitive substring
            // test, with a null value treated as empty.
            return string.IsNullOrEmpty(filter) || (value ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
