/*
 * Backs the Find skill usage tab. FindSkills takes the bound skills text, gathers references to it
 * from the character manager and the module cache into one list, and formats the result into the
 * owner's Output.
 */
using EoCPlugin;
using EoCUI.FixPlugin.Helpers;
using BelraLor.Commands;
using DortaLor;
using LSFrameworkPluginCSharp;
using AlnoTix;
using BelraLor;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public class FindSkillUsageViewModel : AbstractViewModel
    {
        public string TabName { get; } = "Find skill usage";

        private string m_SkillsText = "";

        public FixomaticViewModel Owner { get; private set; }

        public ICommand FindSkillsCommand { get { return new DelegateCommand((execute) => { FindSkills(); }); } }
        /// <summary>
        /// Clearing goes through the SkillsText setter, so the bound text box is notified.
        /// </summary>
        public ICommand ClearFindText { get { return new DelegateCommand((execute) => { SkillsText = ""; }); } }

        public FindSkillUsageViewModel(FixomaticViewModel owner)
        {
            Owner = owner;
        }

        public string SkillsText
        {
            get { return m_SkillsText; }
            set
            {
                if (value != m_SkillsText)
                {
                    m_SkillsText = value;
                    OnPropertyChanged(nameof(SkillsText));
                }
            }
        }

        /// <summary>
        /// Both the module cache and the level cache must be enabled; otherwise only an error line
        /// is written. An empty skills text writes nothing but the closing "Done!" line. Output is
        /// replaced, not appended to.
        /// </summary>
        private void FindSkills()
        {
            MModuleCacheManager moduleCacheManager = MModuleCacheManager.Instance;
            StringBuilder builder = new StringBuilder();
            if (moduleCacheManager.ModuleCacheEnabled && moduleCacheManager.LevelCacheEnabled)
            {
                string skillsText = m_SkillsText;
                if (!string.IsNullOrEmpty(skillsText))
                {
                    // Both lookups receive the same list by ref, and the report is built from
                    // whatever the list holds after both calls.
                    List<AlnoTix.SkillReference> _entityReferences = new List<SkillReference>();
                    MCharacterManager.Instance.FindSkillsReferences(skillsText, ref _entityReferences);
                    moduleCacheManager.FindSkillsReferences(skillsText, ref _entityReferences);
                    if (_entityReferences.Count != 0)
                    {
                        builder.WriteWarningLine("The skill(s) " + skillsText + " are referenced as follows:");
                        foreach (SkillReference reference in _entityReferences)
                        {
                            // The null is cast to EditableObject to select that ToString overload.
                            builder.WriteInfoLine(reference.ToString((EditableObject)null));
                        }
                    }
                    else
                    {
                        builder.WriteWarningLine("No reference to the skill(s) " + skillsText + " was found!");
                    }
                }
            }
            else
            {
                builder.WriteErrorLine("Can not find skill references without both module cache and level cache enabled!");
            }
            builder.WriteInfoLine("Done!");
            Owner.Output = builder.ToString();
        }
    }
}
