/*
 * Filter operator that negates the equals test: numbers compare by value, other texts ordinally
 * ignoring case.
 */
using System;

namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public sealed class NotEqualsOperator : OperatorBase
  {
    #region Construction / Destruction

    ///<summary>
    /// Constructor
    ///</summary>
    public NotEqualsOperator()
    {
      Text = "Not equals";
    }

    #endregion

    #region Methods

    #region Public

    public override bool GetResult(string left, string right)
    {
      double l;
      double r;

      // "1.0" and "1" parse to the same number, so they are not unequal; "abc" and "ABC" are also
      // equal.
      if (TryParseNumber(left, out l) && TryParseNumber(right, out r))
      {
        return !l.Equals(r);
      }
      else
      {
        return !string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
      }
    }

    #endregion

    #endregion
  }
}
