/*
 * Base for filter operators, which FilterCondition finds by reflection and creates through the
 * parameterless constructor, each showing its Text and testing a field value against filter text.
 */
using System.Globalization;

namespace Stats.StatsDataModel.Stats.Filter.Operator
{
  public abstract class OperatorBase
  {
    #region Properties

    #region Public

    public string Text { get; protected set; }

    #endregion

    #endregion

    #region Construction / Destruction

    protected OperatorBase()
    {
    }

    #endregion

    #region Methods

    #region Public

    public abstract bool GetResult(string left, string right);

    #endregion

    #region Protected

    /// <summary>
    /// Numbers are read in the invariant culture, as field values show them.
    /// </summary>
    protected static bool TryParseNumber(string text, out double number)
    {
      // Allows sign, decimal point, exponent and separators, so "1,000.5" parses as 1000.5.
      return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number);
    }

    #endregion

    #endregion
  }
}
