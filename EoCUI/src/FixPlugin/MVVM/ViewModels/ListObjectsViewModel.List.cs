using System.Collections.Generic;
using System.Reflection;
using AlnoTix;
using EoCUI.FixPlugin.Helpers;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public partial class ListObjectsViewModel
    {
        /// <summary>
        /// Adds the entity's value of the listed property (lists joined as "a;b;") once.
        /// </summary>
        private void ListObject(Dictionary<string, int> foundList, Entity entity)
        {
            PropertyInfo property = UtilityHelper.FindProperty(entity, ListPropertyText, Owner.CaseSensitiveSearch);
            if (property == null)
                return;
            string value = FixomaticHelper.JoinValue(property.GetValue(entity, null));
            if (!foundList.ContainsKey(value))
                foundList.Add(value, 0);
        }
    }
}
