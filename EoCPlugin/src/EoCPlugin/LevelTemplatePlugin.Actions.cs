/*
 * Editor actions that move game object templates between level templates and levels. ExplodeLevel
 * and ExportToLevelTemplate both change the level of each template and collect the affected entity
 * controllers in m_EntityControllersToSave without duplicates. Both then call
 * SaveChangedControllers, which saves each controller once and empties the list. The click
 * handlers read the current selection and either feed it to these actions or mark a persistent
 * level template as starting active.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    public partial class LevelTemplatePlugin
    {
        /// <summary>
        /// Turns a level template into the objects it shows: its children move into the loaded
        /// level and the level template itself is deleted; the changed controllers are saved.
        /// </summary>
        public void ExplodeLevel(MLevelTemplate levelTemplate)
        {
            // A null argument stops the method before any event is raised or anything is moved.
            if (levelTemplate == null)
            {
                MessageBox.Show("Only a level template can be exploded.");
                return;
            }
            List<MLevelTemplate> levelTemplates = new List<MLevelTemplate> { levelTemplate };
            raise_LevelTemplateExplodedPreEvent(this, new LevelTemplateExplodedArgs(levelTemplates));

            // With no game loaded the target level is null, and every child is given null as its
            // level.
            string level = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.CurrentLevel : null;
            // Children that are not game object templates are left where they are.
            m_ItemsToExplode.Clear();
            foreach (Entity child in m_LevelTemplateManager.GetChildren(levelTemplate))
            {
                MGameObjectTemplate template = child as MGameObjectTemplate;
                if (template != null)
                    m_ItemsToExplode.Add(template);
            }
            foreach (MGameObjectTemplate item in m_ItemsToExplode)
            {
                // Only templates whose level actually changed add their controller, and the
                // Contains check keeps each controller in the list once even when many children
                // share it.
                if (item.ChangeLevel(level) && !m_EntityControllersToSave.Contains(item.Controller))
                    m_EntityControllersToSave.Add(item.Controller);
            }
            m_ItemsToExplode.Clear();

            // The level template manager is queued after the delete, so the removal of the level
            // template is saved as well.
            m_LevelTemplateManager.Delete(levelTemplate.GUID);
            if (!m_EntityControllersToSave.Contains(m_LevelTemplateManager))
                m_EntityControllersToSave.Add(m_LevelTemplateManager);
            SaveChangedControllers();

            raise_LevelTemplateExplodedPostEvent(this, new LevelTemplateExplodedArgs(levelTemplates));
        }

        /// <summary>
        /// Moves the selected objects into a new level of the given name, to be placed as a level
        /// template; the files written for each new level are remembered.
        /// </summary>
        public bool ExportToLevelTemplate(IEnumerable<ISelectable> selection, string levelName)
        {
            if (string.IsNullOrEmpty(levelName))
                return false;
            List<Path> files;
            // Files accumulate per level name across calls, so exporting to the same name again
            // appends to the earlier list, which can then hold a file twice.
            if (!m_FilesToSave.TryGetValue(levelName, out files))
                m_FilesToSave[levelName] = files = new List<Path>();
            bool any = false;
            foreach (ISelectable selectable in selection)
            {
                MGameObjectTemplate item = selectable as MGameObjectTemplate;
                // Non-templates, level templates themselves and templates whose level change fails
                // are skipped and do not count as exported.
                if (item == null || item is MLevelTemplate || !item.ChangeLevel(levelName))
                    continue;
                any = true;
                files.Add((Path)item.FileName);
                if (!m_EntityControllersToSave.Contains(item.Controller))
                    m_EntityControllersToSave.Add(item.Controller);
            }
            // Saving runs even when nothing was exported, and in that case the list may be empty.
            SaveChangedControllers();
            return any;
        }

        private void ExportLevelClicked(object sender, MouseEventArgs e)
        {
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            if (selection == null || selection.Count == 0)
            {
                MessageBox.Show("Select the objects to export first.");
                return;
            }
            string levelName;
            // Cancelling the dialog exports nothing and shows no message.
            if (TextInputDialog.Show("Export to a level template", string.Empty, "Name of the new level", TextInputDialog.ETextInputButtons.VCSubmit, out levelName) != TextInputDialog.ETextInputResult.Submit)
                return;
            if (!ExportToLevelTemplate(selection, levelName))
                MessageBox.Show("Nothing was exported.");
        }

        /// <summary>
        /// Makes the selected persistent level template the one that starts active.
        /// </summary>
        private void MakeActivePersistentLevelTemplateClicked(object sender, MouseEventArgs e)
        {
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            // Only a single selected item counts; with several items selected nothing changes.
            MLevelTemplate levelTemplate = selection != null && selection.Count == 1 ? selection[0] as MLevelTemplate : null;
            if (levelTemplate != null && levelTemplate.Persistent)
                levelTemplate.IsStartingActive = true;
        }

        private void SaveChangedControllers()
        {
            foreach (EntityController controller in m_EntityControllersToSave)
                controller.SaveAll();
            // Clearing after saving means the next action starts with an empty list.
            m_EntityControllersToSave.Clear();
        }
    }
}
