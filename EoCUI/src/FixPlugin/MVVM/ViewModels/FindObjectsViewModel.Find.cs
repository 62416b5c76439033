using System.IO;
using System.Reflection;
using System.Text;
using AlnoTix;
using EoCUI.FixPlugin.Helpers;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public partial class FindObjectsViewModel
    {
        /// <summary>
        /// Writes a line for the entity when it has the property (by name or display name) and its
        /// value, lists joined as "a;b;", matches the value text.
        /// </summary>
        private void FindEntity(StreamWriter writer, StringBuilder output, Entity entity)
        {
            PropertyInfo property = UtilityHelper.FindProperty(entity, PropertyText, Owner.CaseSensitiveSearch);
            if (property == null)
                return;
            string value = FixomaticHelper.JoinValue(property.GetValue(entity, null));
            if (UtilityHelper.CompareStrings(value, ValueText, SearchWholeWord, Owner.CaseSensitiveSearch))
            {
                string line = "Object with name: " + entity.Name + " and UUID: " + entity.GUID + " has requested property " + value + " (" + entity.FileName + ").";
                writer.WriteLine(line);
                output.AppendLine(line);
            }
        }
    }
}
