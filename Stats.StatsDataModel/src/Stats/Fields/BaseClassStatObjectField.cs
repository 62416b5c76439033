using System;
using System.IO;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Fields
{
  /// <summary>
  /// The "Using" field, naming the stat this one inherits from.
  /// </summary>
  public sealed class BaseClassStatObjectField : StatObjectField
  {
    #region Properties

    #region Private

    private StatObject baseClass;

    #endregion

    #region Public

    /// <summary>
    /// Gets the BaseClass property.
    /// </summary>
    public StatObject BaseClass
    {
      get
      {
        // Resolved once and cached until BaseClassName changes. Throws when no name is set or the
        // name is unknown.
        if (baseClass == null)
        {
          if (string.IsNullOrEmpty(baseClassName))
          {
            throw new NullReferenceException("baseClassName");
          }

          // Walks four Owner links up from the field, and every link must be set. A failed lookup
          // leaves the cache null, so the next read retries.
          if (!Owner.Owner.Owner.Owner.Container.Items.TryGetValue(baseClassName, out baseClass))
          {
            throw new InvalidDataException("Cannot load stats because value attribute is invalid");
          }
        }
        return baseClass;
      }
    }

    private string baseClassName = string.Empty;
    /// <summary>
    /// Gets or sets the BaseClassName property.
    /// Name of the base class is the name of the (previous) stat object, which is used as base class.
    /// </summary>
    public string BaseClassName
    {
      get { return baseClassName; }
      set
      {
        if (baseClassName == value)
        {
          return;
        }
        baseClassName = value;
        // Drops the cached stat so the next BaseClass read resolves the new name.
        baseClass = null;
      }
    }

    /// <summary>
    /// Sub-stats count as empty here, so field navigation skips their base class.
    /// </summary>
    public override bool IsContentEmpty => string.IsNullOrEmpty(BaseClassName) || Owner.Owner.IsSubStat;
    public override bool HasInhertitableValues => false;

    public override string ValueAsString => BaseClassName;
    public override string UnderlyingValueAsString => BaseClassName;

    #endregion

    #endregion

    #region Construction / Destruction

    /// <summary>
    /// Creates a new base class field representation.
    /// </summary>
    public BaseClassStatObjectField(BaseClassStatObjectFieldDefinition definition)
        : base(definition)
    {
    }

    /// <summary>
    /// Clone constructor.
    /// </summary>
    private BaseClassStatObjectField(BaseClassStatObjectField field)
        : base(field)
    {
      // Only the name is copied. The clone resolves the stat through its own owners.
      BaseClassName = field.BaseClassName;
    }

    /// <summary>
    /// Clones this field.
    /// Normally you would not override Clone(), override the Clone Constructor instead.
    /// But since we specialise from an abstract class (StatObjectField) we need to implement Clone().
    /// </summary>
    public override StatObjectField Clone()
    {
      return new BaseClassStatObjectField(this);
    }

    /// <summary>
    /// Loads the StatObjectField element using the Load method of StatObjectField.
    /// After that it trys to load the value element.
    /// </summary>
    public override StatObjectField Load(XElement item)
    {
      base.Load(item);

      // The value attribute is required, even though Save never writes an empty name.
      XAttribute selectedAttribute = item.Attribute(StatObjectField.valueTag);
      if (selectedAttribute == null)
      {
        throw new InvalidDataException("Cannot load stats because value attribute is missing");
      }

      this.BaseClassName = selectedAttribute.Value;
      return this;
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Saves the field if ShouldBeSaved() returns true. If not null is returned.
    /// </summary>
    /// <returns>a valid XElement or null.</returns>
    public override XElement Save()
    {
      if (!ShouldBeSaved())
      {
        return null;
      }

      XElement element = base.Save();
      element.Add(new XAttribute(valueTag, BaseClassName));

      return element;
    }

    #endregion

    #region Protected

    /// <summary>
    /// Clears the Content to Empty. Call this method if you want to have no output for this field.
    /// </summary>
    protected override void Clear()
    {
      base.Clear();
      baseClassName = string.Empty;
      baseClass = null;
    }

    /// <summary>
    /// Only the name decides. base.ShouldBeSaved is not consulted.
    /// </summary>
    protected override bool ShouldBeSaved()
    {
      // we shouldn't save base classes which are empty
      return !string.IsNullOrEmpty(BaseClassName);
    }

    public override bool TryParse(string stringValue)
    {
      // Accepts any string and never fails.
      BaseClassName = stringValue;
      return true;
    }

    #endregion

    #endregion
  }
}
