/*
 * While enabled, hides objects whose runtime type is exactly T by returning null. Subclasses of T
 * pass through, and every object passes through while the filter is disabled.
 */
namespace AlnoTix
{
    public class TypeIdFilter<T> : TypeFilterBase
    {
        public TypeIdFilter(string name, string description, System.Drawing.Image image)
            : base(name, description, image)
        { }

        public override EditableObject Filter(EditableObject obj)
        {
            if (Enabled)
            {
                if (obj.GetType() == typeof(T))
                {
                    return null;
                }
            }
            return obj;
        }
    }
}
