/*
 * Returns null for objects whose runtime type is exactly T while the filter is enabled, otherwise
 * returns the object.
 */
namespace AlnoTix
{
    public class ActualTypeFilter<T> : ITypeFilter
    {
        public ActualTypeFilter(string name, string description, System.Drawing.Image image)
            : base(name, description, image)
        { }

        public override EditableObject Filter(EditableObject obj)
        {
            // An exact type comparison, so subclasses of T still pass through.
            return (Enabled && obj.GetType() == typeof(T) ) ? null : obj;
        }
    }
}
