/*
 * Holds the search text and keeps the FilterText of its AlnoTix.TextFilter in step with it.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Types
{
    public sealed class JournalFieldSearchParameters
    {
        string m_FilterText;

        public string SearchText
        {
            get
            {
                return m_FilterText;
            }
            set
            {
                // Only changed values reach the filter.
                if (m_FilterText != value)
                {
                    m_FilterText = value;
                    Filter.FilterText = m_FilterText;
                }
            }
        }

        public AlnoTix.TextFilter Filter { get; }

        public JournalFieldSearchParameters()
        {
            // Filter must exist before SearchText is assigned, because the setter writes to
            // Filter.
            Filter = new AlnoTix.TextFilter();
            SearchText = string.Empty;
        }
    }
}
