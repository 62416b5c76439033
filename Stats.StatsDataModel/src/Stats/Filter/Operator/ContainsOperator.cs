/*
 * Filter operator that matches when the right-hand text occurs anywhere in the left-hand field
 * value, ignoring case.
 */
using System.Globalization;

namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public sealed class ContainsOperator : OperatorBase
  {
    #region Construction / Destruction

    ///<summary>
    /// Constructor
    ///</summary>
    public ContainsOperator()
    {
      Text = "Contains";
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// An empty right string is found at index 0, so it always matches.
    /// </summary>
    public override bool GetResult(string left, string right)
    {
      // case-insensitive contains
      return CultureInfo.InvariantCulture.CompareInfo.IndexOf(left, right, CompareOptions.OrdinalIgnoreCase) >= 0;
    }

    #endregion

    #endregion

  }
}
