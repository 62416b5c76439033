/*
 * Filter operator that matches when both texts parse as numbers and the field value is the larger.
 */
namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public sealed class GreaterThanOperator : OperatorBase
  {
    #region Construction / Destruction

    ///<summary>
    /// Constructor
    ///</summary>
    public GreaterThanOperator()
    {
      Text = "Is greater than";
    }
    #endregion

    #region Methods

    #region Public

    public override bool GetResult(string left, string right)
    {
      double l;
      double r;

      // A non-numeric side, such as "abc", yields false.
      return TryParseNumber(left, out l) && TryParseNumber(right, out r) && l > r;
    }

    #endregion

    #endregion
  }
}
