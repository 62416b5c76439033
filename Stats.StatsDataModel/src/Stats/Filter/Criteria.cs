using System.Windows;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Filter
{
  /// <summary>
  /// A filter choice shown in the UI: a field definition plus its display text. A null definition
  /// with the text "Any" means all fields.
  /// </summary>
  public sealed class Criteria
  {
    #region Constants

    ///================================================================================
    /// <summary>
    /// A special criteria which represents an 'any' filter
    /// </summary>
    ///================================================================================
    public static readonly Criteria AnyCriteria = new Criteria(null) { Text = "Any" };

    #endregion

    #region Properties

    #region Public

    ///================================================================================
    /// <summary>
    /// Gets or sets the Text property.
    /// </summary>
    ///================================================================================
    public string Text { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets the FieldDefinition property.
    /// </summary>
    ///================================================================================
    public StatObjectFieldDefinition FieldDefinition { get; }

    #endregion

    #endregion

    #region Construction / Destruction

    ///================================================================================
    /// <summary>
    /// Creates a new Criteria object.
    /// </summary>
    /// <param name="fieldDefinition">the field definition for this criteria. Can be null.</param>
    ///================================================================================
    public Criteria(StatObjectFieldDefinition fieldDefinition)
    {
      FieldDefinition = fieldDefinition;
      // A null definition leaves Text empty rather than null, which GetHashCode relies on.
      Text = fieldDefinition?.DisplayName ?? string.Empty;
    }

    #endregion

    #region Methods

    #region Public

    ///================================================================================
    /// <summary>
    /// Custom equals method.
    /// Uses FieldDefinition.Name and Text to determine equality.
    /// Needed for ComboBox selection equality check.
    /// </summary>
    ///================================================================================
    public override bool Equals(object obj)
    {
      var criteria = obj as Criteria;
      if (criteria == null)
      {
        return false;
      }

      // Definitions are compared by Name, not by reference. Two criteria with null definitions are
      // equal when their texts match, so a new Criteria(null) with Text "Any" equals AnyCriteria.
      return FieldDefinition?.Name == criteria.FieldDefinition?.Name && Text == criteria.Text;
    }

    ///================================================================================
    /// <summary>
    /// Custom hash code.
    /// </summary>
    ///================================================================================
    public override int GetHashCode()
    {
      // Equal criteria build the same string and therefore the same hash. Text must not be null
      // here. Changing Text after the object is placed in a hash-based collection changes its
      // hash.
      return string.Format("{0}{1}", FieldDefinition?.Name, Text.GetHashCode()).GetHashCode();
    }

    #endregion

    #endregion
  }
}
