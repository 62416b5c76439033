using System;
using System.Collections.Generic;
using System.Threading;

namespace AlreRio
{
    /// <summary>
    /// @brief Options for starting a search.
    /// @detail Caches the results of the search and passes them
    /// to the handler in batches.
    /// </summary>
    public class MSearchStartOptions : EventArgs
    {
        /// brief delegate method to add results to the DGV
        /// param result list of result objects to be displayed in the dgv
        public delegate void AddResultHandler(List<string[]> result);

        // The search-string
        string m_SearchString;

        // The locations where to search
        HashSet<string> m_Locations;

        // The options
        HashSet<string> m_Options;

        // The delegate that receives the results
        AddResultHandler m_Handler;

        // The token indicating whether or not to stop the search and exit
        System.ValueType m_CancellationToken;

        /// <summary>
        /// Results are handed on once this many are cached; 10 unless ResultBatchSize sets it.
        /// </summary>
        int m_BatchSize;
        /// <summary>
        /// Filled until it reaches the batch size, then passed to the handler and replaced, never
        /// cleared, so the handler may keep the list it got.
        /// </summary>
        List<string[]> m_ResultCache;

        /// brief Constructor. Initializes the internals
        /// param token CancellationToken
        /// param searchstring the string to search for.
        /// param options options such as longname or exactmatch flag.
        /// param locations the facets to search for.
        /// param handler delegate to add results to the DGV.
        public MSearchStartOptions(System.ValueType token, string searchString, HashSet<string> options, HashSet<string> locations, AddResultHandler handler)
        {
            m_SearchString = searchString;
            m_Locations = locations;
            m_Options = options;
            m_Handler = handler;
            m_CancellationToken = token;
            m_BatchSize = 10;
            m_ResultCache = new List<string[]>(m_BatchSize);
        }

        /// brief updates the batchsize of the results.
        public int ResultBatchSize
        {
            set { m_BatchSize = value; }
        }

        /// A string to search for in the database
        public string Searchstring
        {
            get { return m_SearchString; }
        }

        /// A hashset of the locations/facets
        public HashSet<string> Locations
        {
            get { return m_Locations; }
        }

        /// A hashset of options for the search
        public HashSet<string> Options
        {
            get { return m_Options; }
        }

        /// Cancellationtoken, an boxed int
        public System.ValueType Token
        {
            get { return m_CancellationToken; }
        }

        /// <summary>
        /// A null result marks the end of the search: any partly filled batch is flushed first,
        /// then null is passed so the receiver knows no more results follow.
        /// </summary>
        public void HandleResult(string[] o)
        {
            if (m_Handler != null)
            {
                if (o == null)
                {
                    // Skipped when empty so the handler never gets an empty batch, e.g. 20 results
                    // with batch size 10 end with no extra flush.
                    if (m_ResultCache.Count != 0)
                        m_Handler(m_ResultCache);
                    m_Handler(null);
                }
                else
                {
                    m_ResultCache.Add(o);
                    // With batch size 10, the 10th, 20th, ... results each trigger one handler
                    // call.
                    if (m_ResultCache.Count >= m_BatchSize)
                    {
                        m_Handler(m_ResultCache);
                        m_ResultCache = new List<string[]>(m_BatchSize);
                        // Short pause after each full batch gives the receiving side time to
                        // process it before the next one builds up.
                        Thread.Sleep(10);
                    }
                }
            }
        }
    };
}
