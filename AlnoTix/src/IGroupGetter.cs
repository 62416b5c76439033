/*
 * Returns the selectables that share the given group ID.
 */
using System.Collections.Generic;

namespace AlnoTix
{
    public interface IGroupGetter
    {
        List<ISelectable> GetGroup(uint groupID);
    }
}
