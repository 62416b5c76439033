/*
 * Collects the field view models found by a search in a public list that starts out empty.
 */
using System.Collections.Generic;
using Journal.JournalEditor.MVVM.ViewModels.Fields;

namespace Journal.JournalEditor.MVVM.ViewModels.Types
{
    public sealed class JournalFieldSearchResult
    {
        public List<AbstractFieldViewModel> Fields;

        public JournalFieldSearchResult()
        {
            Fields = new List<AbstractFieldViewModel>();
        }
    }
}
