/*
 * Numeric filter operator: matches when both texts parse and the field value is smaller.
 */
namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public sealed class LessThanOperator : OperatorBase
  {
    #region Construction / Destruction

    ///<summary>
    /// Constructor
    ///</summary>
    public LessThanOperator()
    {
      Text = "Is less than";
    }
    #endregion

    #region Methods

    #region Public

    public override bool GetResult(string left, string right)
    {
      double l;
      double r;

      // "2" against "10" is true, since values compare numerically, not as text.
      return TryParseNumber(left, out l) && TryParseNumber(right, out r) && l < r;
    }

    #endregion

    #endregion
  }
}
