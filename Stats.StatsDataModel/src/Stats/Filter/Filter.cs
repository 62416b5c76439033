/*
 * Joins a list of conditions into one predicate over stat objects, which passes a stat only when
 * every condition's Check returns true, and into a readable summary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsDataModel.Stats.Filter
{
  public class Filter
  {
    #region Properties
    #region Public

    public List<FilterCondition> Conditions { get; } = new List<FilterCondition>();

    public bool IsEmpty => !Conditions.Any();

    public bool IncludeDependentStats { get; set; }

    #endregion
    #endregion

    #region Methods
    #region Public

    /// <summary>
    /// Creates a filter func based on all conditions contained in this filter
    /// </summary>
    public Func<StatObject, bool> GetFilterFunc()
    {
      if (Conditions.Any())
      {
        // The lambda enumerates the live Conditions list on each call and stops at the first
        // failing condition.
        return (stat) =>
        {
          foreach (var condition in Conditions)
          {
            if (!condition.Check(stat))
              return false;
          }
          return true;
        };
      }
      else
      {
        return (stat) => true;
      }
    }

    public override String ToString()
    {
      if (!Conditions.Any())
        return string.Empty;

      // Invalid conditions print as empty text between the separators.
      return string.Join(" AND ", Conditions.Select(condition => condition.ToString()));
    }

    #endregion
    #endregion
  }
}
