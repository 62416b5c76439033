/*
 * Lists the status values a version control panel node can take.
 */
namespace VCPlugin.Panel.Enums
{
    public enum EVCNodeStatus
    {
        Folder,
        InSync,
        Open,
        OutSync,
        Unknown
    }
}
