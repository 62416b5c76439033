/*
 * Marks a property with a tab name, fixed when the attribute is constructed.
 */
namespace EditorFramework.Config.Attributes
{
  [System.AttributeUsage(System.AttributeTargets.Property)]
  public class TabAttribute : System.Attribute
  {
    public TabAttribute(string tabName)
    {
      TabName = tabName;
    }

    public string TabName { get; }
  }
}
