using System;
using System.IO;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Fields
{
  /// <summary>
  /// The color of a stat as text, e.g. "#FF0000".
  /// </summary>
  public sealed class ColorStatObjectField : StatObjectField
  {
    #region Properties

    #region Public

    ///============================================================================
    /// <summary>
    /// Gets or sets the Value property.
    /// This represents the color (e.g. hex) value.
    /// </summary>
    ///============================================================================
    public string Value { get; set; } = string.Empty;

    /// <summary>
    /// Fields with an internal definition always count as empty, whatever their value.
    /// </summary>
    public override bool IsContentEmpty => StatObjectFieldDefinition.IsInternal || string.IsNullOrEmpty(Value);
    public override bool HasInhertitableValues => true;

    public override string ValueAsString => Value;
    public override string UnderlyingValueAsString => Value;

    #endregion

    #endregion

    #region Construction / Destruction

    ///============================================================================
    /// <summary>
    /// Creates a new color field representation.
    /// </summary>
    ///============================================================================
    public ColorStatObjectField(ColorStatObjectFieldDefinition definition)
        : base(definition)
    {
    }

    ///============================================================================
    /// <summary>
    /// Clone constructor.
    /// </summary>
    ///============================================================================
    private ColorStatObjectField(ColorStatObjectField field)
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
      return new ColorStatObjectField(this);
    }

    ///============================================================================
    /// <summary>
    /// Loads the StatObjectField element using the Load method of StatObjectField.
    /// After that it trys to load the value element.
    /// </summary>
    ///============================================================================
    public override StatObjectField Load(XElement item)
    {
      base.Load(item);

      // The value attribute is required. Its text is stored verbatim, without the prefix and
      // validation that TryParse applies.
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
    /// Saves the field if ShouldBeSaved() returns true. If not null is returned.
    /// </summary>
    /// <returns>a valid XElement or null.</returns>
    ///============================================================================
    public override XElement Save()
    {
      if (!ShouldBeSaved())
      {
        return null;
      }

      // When base.ShouldBeSaved asks for the field, the value attribute is written even if Value
      // is empty.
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

    ///============================================================================
    /// <summary>
    /// Returns true if the field should be saved, i.e. if the base requires it or the Value is not empty.
    /// </summary>
    ///============================================================================
    protected override bool ShouldBeSaved()
    {
      // A non-empty Value forces a save even when the base would skip the field.
      return base.ShouldBeSaved() || !string.IsNullOrEmpty(Value);
    }

    public override bool TryParse(string stringValue)
    {
      // Adds a missing '#', so "FF0000" becomes "#FF0000". A null input throws here, outside the
      // try.
      var value = stringValue.StartsWith("#") ? stringValue : $"#{stringValue}";
      try
      {
        // Used only to validate. On failure Value keeps its old content and false is returned.
        System.Windows.Media.ColorConverter.ConvertFromString(value);
        Value = value;
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    #endregion

    #endregion
  }
}
