using System;

namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public sealed class EqualsOperator : OperatorBase
  {
    #region Construction / Destruction

    ///<summary>
    /// Constructor
    ///</summary>
    public EqualsOperator()
    {
      Text = "Equals";
    }

    #endregion

    #region Methods

    #region Public

    ///<summary>
    /// case insensitive equals
    ///</summary>
    public override bool GetResult(string left, string right)
    {
      double l;
      double r;

      // Numbers compare by value, so "1.0" equals "1", with parsing in the invariant culture. If
      // either side is not a number, the texts are compared ordinally, ignoring case.
      if (TryParseNumber(left, out l) && TryParseNumber(right, out r))
      {
        return l.Equals(r);
      }
      else
      {
        return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
      }
    }

    #endregion

    #endregion
  }
}
