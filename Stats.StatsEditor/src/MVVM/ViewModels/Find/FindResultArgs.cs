/*
 * Carries a list of find results as event data, storing the given list reference unchanged.
 */
using System;
using System.Collections.Generic;

namespace Stats.StatsEditor.MVVM.ViewModels.Find
{
    public class FindResultArgs: EventArgs
    {
        public List<FindResult> Results { get; }

        public FindResultArgs(List<FindResult> results)
        {
            this.Results = results;
        }
    }
}
