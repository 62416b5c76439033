/*
 * Scans every registered entity for a property named Treasure and collects one text line per match
 * while a threaded progress bar runs. The lines then go both to ListOutput.txt in the editor data
 * folder and to the owner's output pane.
 */
using System.Text;
using AlnoTix;
using LSFrameworkPluginCSharp;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    partial class CommonViewModel
    {
        /// <summary>
        /// Lists every entity with a Treasure property as "Name;Table1;Table2;" into
        /// ListOutput.txt and the output pane.
        /// </summary>
        private void ListTreasureTables()
        {
            ProgressBarWindowWrapper progressBar = ProgressBarWindow.CreateThreaded();
            progressBar.SetProgressValuePercentage(0.0f);

            StringBuilder builder = new StringBuilder();
            int total = EntityRegistry.Instance.GetEntityCount(), counter = 0;
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                // The property is found by reflection, so any entity type with a Treasure property
                // qualifies.
                if (entity.GetType().GetProperty("Treasure") != null)
                    builder.AppendLine(entity.Name + ";" + FixomaticHelper.JoinValue(FixomaticHelper.GetPropertyValue(entity, "Treasure")));
                // Advances after every entity, matched or not, so counter/total reaches 1 with the
                // last entity.
                progressBar.SetProgressValuePercentage((float)(++counter) / (float)total);
            }

            var listOutputPath = ToolFramework.Instance.EditorDataPath + "ListOutput.txt";
            var writeToFile = BelraLor.IO.File.CreateText((BelraLor.Path)listOutputPath);
            writeToFile.Write(builder.ToString());
            writeToFile.Close();
            // The same text written to the file is shown in the output pane.
            Owner.Output = builder.ToString();

            progressBar.Close();
            IMessageService messageService = ToolFramework.Instance.MessageService;
            messageService.PostWarningMessage("[Fix-o-matic] Output written to " + listOutputPath);
            messageService.PostInfoMessage("Done!");
        }
    }
}
