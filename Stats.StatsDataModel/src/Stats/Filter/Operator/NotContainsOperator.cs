/*
 * Filter operator matching when the right text occurs nowhere in the field value, ignoring case;
 * it negates the contains test.
 */
using System.Globalization;

namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public sealed class NotContainsOperator : OperatorBase
  {
    #region Construction / Destruction

    ///<summary>
    /// Constructor
    ///</summary>
    public NotContainsOperator()
    {
      Text = "Not contains";
    }
    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// An empty right text never matches.
    /// </summary>
    public override bool GetResult(string left, string right)
    {
      // case-insensitive contains
      return CultureInfo.InvariantCulture.CompareInfo.IndexOf(left, right, CompareOptions.OrdinalIgnoreCase) < 0;
    }

    #endregion

    #endregion
  }
}
