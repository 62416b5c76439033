using System.Collections.Generic;

namespace AlnoTix
{
    /// <summary>
    /// Picks every object inside a screen rectangle; types is the same type mask as IRayCaster's.
    /// </summary>
    public interface IBoxPicker
    {
        List<PickResult> BoxPick(float x, float y, float width, float height, int types);
    }
}
