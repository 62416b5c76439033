/*
 * Returns the string values available for the property with the given name.
 */
namespace AlnoTix
{
    public interface IPropertyContainer
    {
        string[] GetValuesForProperty( string propertyName );
    }
}
