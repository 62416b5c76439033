using System.IO;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Fields
{
  /// <summary>
  /// Free text attached to a stat.
  /// </summary>
  public sealed class CommentStatObjectField : StatObjectField
  {
    #region Properties

    ///============================================================================
    /// <summary>
    /// Gets or sets the Value property.
    /// This represents the text (string) for this field.
    /// </summary>
    ///============================================================================
    public string Value { get; set; } = string.Empty;

    public override bool IsContentEmpty => string.IsNullOrEmpty(Value);
    /// <summary>
    /// Comments are reported as not inheritable.
    /// </summary>
    public override bool HasInhertitableValues => false;

    public override string ValueAsString => Value;
    public override string UnderlyingValueAsString => Value;

    #endregion

    #region Construction / Destruction

    ///============================================================================
    /// <summary>
    /// Creates a new comment field representation.
    /// </summary>
    ///============================================================================
    public CommentStatObjectField(CommentStatObjectFieldDefinition definition)
        : base(definition)
    {
    }

    ///============================================================================
    /// <summary>
    /// Clone constructor.
    /// </summary>
    ///============================================================================
    private CommentStatObjectField(CommentStatObjectField field)
        : base(field)
    {
      this.Value = field.Value;
    }

    ///============================================================================
    /// <summary>
    /// Clones this field.
    /// Normally you would not override Clone(), override the Clone Constructor instead.
    /// But since we specialise from an abstract class (StatObjectField) we need to implement Clone().
    /// </summary>
    ///============================================================================
    public override StatObjectField Clone()
    {
      return new CommentStatObjectField(this);
    }

    ///============================================================================
    /// <summary>
    /// Loads the field if the name is correct. If not an XmlException (InvalidDataException) is thrown.
    /// </summary>
    ///============================================================================
    public override StatObjectField Load(XElement item)
    {
      base.Load(item);

      // The value attribute is required, even though Save never writes an empty comment.
      XAttribute selectedAttribute = item.Attribute(StatObjectField.valueTag);
      if (selectedAttribute == null)
      {
        throw new InvalidDataException("Cannot load stats because value attribute is missing");
      }

      Value = selectedAttribute.Value;
      return this;
    }

    #endregion

    #region Methods

    #region Public

    ///============================================================================
    /// <summary>
    /// Saves the field or returns null if the Value is Empty.
    /// </summary>
    /// <returns>a valid XElement or null.</returns>
    ///============================================================================
    public override XElement Save()
    {
      // Decides on Value alone and does not call ShouldBeSaved, so an empty comment is never
      // written.
      if (string.IsNullOrEmpty(Value))
      {
        return null;
      }

      XElement element = base.Save();
      element.Add(new XAttribute(valueTag, Value));

      return element;
    }

    #endregion

    #region Protected

    ///============================================================================
    /// <summary>
    /// Clears the Content to Empty. Call this method if you want to have no output for this field.
    /// </summary>
    ///============================================================================
    protected override void Clear()
    {
      base.Clear();
      Value = string.Empty;
    }

    public override bool TryParse(string stringValue)
    {
      // Accepts any text, null included. A null or empty value makes the field empty and unsaved.
      Value = stringValue;
      return true;
    }

    #endregion

    #endregion
  }
}
