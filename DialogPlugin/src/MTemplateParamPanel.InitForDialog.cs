/*
 * Resets the panel's flag categories, template-parameter rows and counter, then adds one list per
 * flag category the dialog reports, with that category's flags sorted.
 */
namespace AlreRio
{
  using System.Collections.Generic;

  public partial class MTemplateParamPanel
  {
    /// <summary>
    /// Offers the flags the dialog uses, one list per flag category, to be made template
    /// parameters.
    /// </summary>
    public void InitForDialog( IDialog dialog )
    {
      m_FlagTypes.Items.Clear();
      m_TemplateParamList.Rows.Clear();
      m_ParamCounter = 0;
      // The reset above runs first, so a null dialog leaves the panel empty.
      if ( dialog == null )
        return;

      Dictionary<string, HashSet<string>> usedFlags = new Dictionary<string, HashSet<string>>();
      dialog.GetUsedFlags( usedFlags );
      foreach( KeyValuePair<string, HashSet<string>> category in usedFlags )
      {
        MFlagListPanel panel = new MFlagListPanel();
        // Copies the set into a list so the flags can be sorted.
        List<string> flags = new List<string>( category.Value );
        flags.Sort();
        panel.SetFlags( category.Key, flags );
        MFlagListContainer container = new MFlagListContainer();
        container.m_Panel = panel;
        m_FlagTypes.Items.Add( container );
      }
    }
  }
}
