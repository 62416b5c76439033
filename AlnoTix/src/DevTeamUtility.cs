/*
 * Declares shared contracts: a locality enum, interfaces for moving selected items into a mod and
 * for adding ticket menu entries to list views and tool strips, and delegates for reference
 * lookups and changelist queries.
 */
using System.Collections.Generic;

/// <summary>
/// Declared outside the namespace, so this delegate lives in the global namespace.
/// </summary>
public delegate void StringObjectDelegate(string str, object obj);

namespace AlnoTix
{
    public enum ELocalityType
    {
        ELocalityType_ROOT,
        ELocalityType_LOCAL,
        ELocalityType_GLOBAL,
    }

    public interface IModManager
    {
        void MoveToMod(List<ISelectable> entities);
    }

    public interface IJiraHelper
    {
        void ContentBrowserJiraTicketClicked(System.Windows.Forms.ListView listView);
        void AddJiraMenuItemEntityPanel(List<Entity> selected, System.Windows.Forms.ToolStripItemCollection items, string panelName);
    }

    /// <summary>
    /// The resource and template handlers take their feedback list by ref, so a handler may replace
    /// the list itself. The source handler gets it by value and can only add to the list it is
    /// given.
    /// </summary>
    public delegate void FindResourceReferencesHandler(IResource resource, ref List<IReference> out_Feedback);
    public delegate void FindTemplateReferencesHandler(Entity templateEntity, ref List<TemplateReference> out_Feedback);
    public delegate void FindSourceReferencesHandler(string sourcePath, List<string> out_Feedback);
    public delegate void GetChangelistDelegate(GetChangelistEventArgs args);
    public delegate void GetChangelistsDelegate(GetChangelistsEventArgs args);
    public delegate void GetChangelistsFilesDelegate(GetChangelistsFilesEventArgs args);
}
