using System;
using System.Collections.Generic;
using System.Globalization;

// Stand-in for the engine's resource banks: a package's bank file keeps its resources as the
// object visitor's rows, a "Resource" row (identifier, kind, name, source file) and the rows of
// the values the editors set on it after it (a visual's LOD distances, a material's name, whether
// a texture streams, the animation each slot of a blueprint plays). A bank is read from its file
// when it first loads in the process, while the engine keeps none of its package's resources;
// later loads count what the engine keeps.
namespace ls
{
    public static unsafe partial class Globals
    {
        /// <summary>
        /// The number of resources the bank of the package holds.
        /// </summary>
        public static int ResourceManager_LoadBank(ResourceManager* manager, string package, string file)
        {
            if (!s_Resources.Exists(record => new string(record.Package) == package))
                ReadBank(manager, package, file);
            int count = 0;
            foreach (ResourceRecord record in s_Resources)
            {
                if (record.Active && new string(record.Package) == package)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Writes the package's resources to its bank file; false when the file can't be written.
        /// </summary>
        public static bool ResourceManager_SaveBank(ResourceManager* manager, string package, string file)
        {
            List<string[]> rows = new List<string[]>();
            foreach (ResourceRecord record in s_Resources)
            {
                if (!record.Active || new string(record.Package) != package)
                    continue;
                rows.Add(new[] { "Resource", record.Id.ToString(), record.Type.ToString(), new string(record.Name), new string(record.Source) });
                byte* typed = (byte*)record.Resource - 4;
                if (record.Type == EResourceType.VISUAL)
                {
                    VisualResource* visual = (VisualResource*)typed;
                    string[] row = new string[visual->GetLODCount() + 1];
                    row[0] = "LODDistances";
                    for (int i = 0; i < visual->GetLODCount(); ++i)
                        row[i + 1] = visual->GetLODDistance(i).ToString("R", CultureInfo.InvariantCulture);
                    rows.Add(row);
                }
                else if (record.Type == EResourceType.MATERIAL)
                    rows.Add(new[] { "MaterialName", record.MaterialName });
                else if (record.Type == EResourceType.TEXTURE)
                    rows.Add(new[] { "Streaming", ((TextureResource*)typed)->mStreaming.ToString() });
                else if (record.Type == EResourceType.ANIMATIONBLUEPRINT)
                {
                    foreach (BlueprintSlot slot in BlueprintSlots(record))
                        rows.Add(new[] { "AnimationSlot", slot.Id.ToString(), new string(slot.Variant->mString) });
                }
            }
            return ObjectVisitor_Write(null, file, rows);
        }

        /// <summary>
        /// Adds the resources of the bank file under their own identifiers; rows it doesn't know
        /// (and a file it can't read) add nothing.
        /// </summary>
        private static void ReadBank(ResourceManager* manager, string package, string file)
        {
            List<string[]> rows = ObjectVisitor_Read(null, file);
            if (rows == null)
                return;
            Resource* resource = null;
            foreach (string[] row in rows)
            {
                Guid id;
                EResourceType type;
                if (row[0] == "Resource" && row.Length == 5 && Guid.TryParse(row[1], out id) && Enum.TryParse(row[2], out type))
                {
                    resource = ResourceManager_AddResource(manager, type, row[4], package, row[3], false);
                    Record(resource).Id = id;
                }
                else if (resource != null && row[0] == "LODDistances")
                {
                    VisualResource* visual = (VisualResource*)((byte*)resource - 4);
                    visual->Clear();
                    for (int i = 1; i < row.Length; ++i)
                        visual->SetLODDistance(float.Parse(row[i], CultureInfo.InvariantCulture));
                }
                else if (resource != null && row[0] == "MaterialName" && row.Length == 2)
                    Record(resource).MaterialName = row[1];
                else if (resource != null && row[0] == "Streaming" && row.Length == 2)
                    ((TextureResource*)((byte*)resource - 4))->mStreaming = row[1] == bool.TrueString;
                else if (resource != null && row[0] == "AnimationSlot" && row.Length == 3)
                {
                    BlueprintSlot slot = BlueprintSlots(Record(resource)).Find(s => s.Id.ToString() == row[1]);
                    if (slot != null)
                        gn.GenomeVariantHelper.SetString(slot.Variant, row[2]);
                }
            }
        }
    }
}
