using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using EoCPluginCSharp;

namespace EoCPlugin
{
    public partial class CombatGroupPlugin
    {
        /// <summary>
        /// The groups of the level's characters: each member keeps its group's ID and notes.
        /// </summary>
        public static void ListGroups(ICollection<CombatGroup> groups)
        {
            foreach (MCharacter character in MCharacterManager.Instance.Objects.Values.OfType<MCharacter>().Where(c => c.CombatGroupID.Length > 0))
            {
                CombatGroup group = groups.FirstOrDefault(g => g.GroupID == character.CombatGroupID);
                if (group == null)
                {
                    groups.Add(group = new CombatGroup(character.CombatGroupID));
                    group.Metadata.CopyValuesFrom(character.CombatGroupMetadata);
                }
                group.AddItem(new CombatGroupItem { Name = character.Name, GUID = character.GUID });
            }
        }

        /// <summary>
        /// The panel's Add: a new group without members.
        /// </summary>
        public static CombatGroup AddGroup(ICollection<CombatGroup> groups)
        {
            CombatGroup group = new CombatGroup(Guid.NewGuid().ToString());
            groups.Add(group);
            return group;
        }

        /// <summary>
        /// The panel's "add selected": the characters selected in the editor leave their groups
        /// and join this one.
        /// </summary>
        public static void AddEditorSelected(ICollection<CombatGroup> groups, CombatGroup group)
        {
            foreach (MCharacter character in SelectionManager.Instance.CurrentSelection.OfType<MCharacter>().Where(c => c.CombatGroupID != group.GroupID).ToList())
            {
                // Added first: the panel drops a group left without members as an item leaves one.
                group.AddItem(new CombatGroupItem { Name = character.Name, GUID = character.GUID });
                foreach (CombatGroup other in groups.Where(g => g != group).ToList())
                    other.RemoveItem(character.GUID);
                character.CombatGroupID = group.GroupID;
                character.CombatGroupMetadata = group.Metadata;
            }
        }

        /// <summary>
        /// The panel's Modify: the group's notes edited in a dialog; on OK they go to its members.
        /// </summary>
        public static void ModifyGroup(CombatGroup group)
        {
            CombatGroupMetadata metadata = CombatGroupMetadata.Clone(group.Metadata);
            using (Form dialog = new Form { Text = "Modify " + group.GroupNameAndID, Width = 400, Height = 450, StartPosition = FormStartPosition.CenterParent })
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                dialog.Controls.AddRange(new Control[] { new System.Windows.Forms.PropertyGrid { SelectedObject = metadata, Dock = DockStyle.Fill }, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
            }
            group.Metadata.CopyValuesFrom(metadata);
            foreach (MCharacter character in Members(group.Items))
                character.CombatGroupMetadata = metadata;
        }

        /// <summary>
        /// The panel's Remove (once its question is answered Yes): the characters leave their group.
        /// </summary>
        public static void DeleteGroup(ICollection<CombatGroup> groups, List<CombatGroupItem> items)
        {
            foreach (MCharacter character in Members(items))
                character.CombatGroupID = string.Empty;
            foreach (CombatGroup group in groups.ToList())
                items.ForEach(item => group.RemoveItem(item.GUID));
        }

        /// <summary>
        /// A group's double-click: its members become the editor's selection.
        /// </summary>
        public static void SelectGroup(List<CombatGroupItem> items)
        {
            SelectionManager.Instance.Select(Members(items).Cast<ISelectable>().ToList(), true);
        }

        private static List<MCharacter> Members(IEnumerable<CombatGroupItem> items)
        {
            return items.Select(item => MCharacterManager.Instance.RetrieveObject(item.GUID)).OfType<MCharacter>().ToList();
        }
    }
}
