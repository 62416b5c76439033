using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Fields;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Object
{
  /// <summary>
  /// One row of the stats table. Its fields live in Container keyed by field name, and the stat's
  /// own name is read from the "Name" field. That field must therefore exist before Name is used or
  /// the stat is added to a container.
  /// </summary>
  public sealed class StatObject
  {
    #region Constants

    ///================================================================================
    /// <summary>
    /// Represents an empty Stat Object.
    /// </summary>
    ///================================================================================
    public const string EmptyStatObjectName = "##Empty##";

    ///================================================================================
    /// <summary>
    /// Default stat object prefix, used when creating new stat objects
    /// </summary>
    ///================================================================================
    public const string DefaultStatObjectNamePrefix = "New_Stat_";

    ///================================================================================
    /// <summary>
    /// The stat object field with this name represents the name of this stat object.
    /// </summary>
    ///================================================================================
    public const string NameFieldName = "Name";

    ///================================================================================
    /// <summary>
    /// The stat object field with this name represents the base class of this stat object (if any).
    /// </summary>
    ///================================================================================
    public const string BaseClassFieldName = "Using";

    ///================================================================================
    /// <summary>
    /// XML items tags (Save/Load).
    /// </summary>
    ///================================================================================
    public static readonly string Tag = "stat_object";
    /// <summary>
    /// Attribute names on the stat_object element. Save and Load must use the same strings, or
    /// colors and sub-stat flags are lost on reload.
    /// </summary>
    private static readonly string colorTag = "color";
    private static readonly string isSubStatTag = "is_substat";

    #endregion

    #region Properties

    #region Public

    ///================================================================================
    /// <summary>
    /// Gets or sets the Index property.
    /// The index represents the real row index of this Stat Object in the Stat Objects table (can change after sorting, etc.).
    /// </summary>
    ///================================================================================
    public UInt32 Index { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets or sets the VisibleIndex property.
    /// The visible index represents the index after sorting (the numbers are the row indexes that are visible).
    /// </summary>
    ///================================================================================
    public UInt32 VisibleIndex { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets or sets the Color property.
    /// Represents the color of this Statobject. Can be null.
    /// </summary>
    ///================================================================================
    public String Color { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets the Definition property.
    /// Defines the layout of the Stat Object.
    /// </summary>
    ///================================================================================
    public StatObjectDefinition Definition { get; }

    private StatObjectContainer m_Owner;
    ///================================================================================
    /// <summary>
    /// Gets or sets the Owner property.
    /// Must never be null.
    /// If value != m_Owner then Container.Owner is set to this.
    /// </summary>
    ///================================================================================
    public StatObjectContainer Owner
    {
      get { return m_Owner; }
      set
      {
        // Assigning the same owner again does nothing, so the container back-link below is only
        // rewritten when the owner really changes.
        if (m_Owner == value)
        {
          return;
        }

        m_Owner = value;
        // Keeps the field container pointing back at this stat. Fields walk Owner links upward
        // from their container, so this link must be set before they resolve a base class.
        Container.Owner = this;
      }
    }

    ///================================================================================
    /// <summary>
    /// Gets or sets the IsEmpty property.
    /// </summary>
    ///================================================================================
    public Boolean IsEmpty { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets or sets the IsSelected property.
    /// </summary>
    ///================================================================================
    public Boolean IsSelected { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets or sets the IsSubStat property.
    /// </summary>
    ///================================================================================
    public Boolean IsSubStat { get; set; }

    private StatObject m_BaseClass;
    ///================================================================================
    /// <summary>
    /// Gets or sets the BaseClass property.
    /// </summary>
    ///================================================================================
    public StatObject BaseClass
    {
      get
      {
        // Resolved lazily from the "Using" field and cached once found. While the name is empty or
        // unknown, the result stays null and the lookup runs again on every read.
        if (m_BaseClass == null)
        {
          StatObjectField field;
          if (Container.Items.TryGetValue(BaseClassFieldName, out field))
          {
            // Needs Owner to be set. The cast assumes the field stored under "Using" is a
            // BaseClassStatObjectField.
            Owner.Items.TryGetValue(((BaseClassStatObjectField)field).BaseClassName, out m_BaseClass);
          }
        }
        return m_BaseClass;
      }
      set
      {
        // m_BaseClass changes before the name is written. A null value or a missing "Using" field
        // therefore makes UpdateBaseClassName throw with the new value already stored.
        if (m_BaseClass != value)
        {
          m_BaseClass = value;
          UpdateBaseClassName();
        }
      }
    }

    ///================================================================================
    /// <summary>
    /// Gets the Name property.
    /// </summary>
    ///================================================================================
    public String Name
    {
      // Throws KeyNotFoundException when no "Name" field is present. Load guarantees the field for
      // loaded stats.
      get { return ((NameStatObjectField)Container.Items[NameFieldName]).StatObjectName; }
    }

    ///================================================================================
    /// <summary>
    /// Gets the Container property.
    /// </summary>
    ///================================================================================
    public StatObjectFieldContainer Container { get; } = new StatObjectFieldContainer();

    ///================================================================================
    /// <summary>
    /// Gets or sets the IsVisible property.
    /// </summary>
    ///================================================================================
    public Boolean IsVisible { get; set; } = true;

    #endregion

    #endregion

    #region Construction / Destruction

    ///================================================================================
    /// <summary>
    /// Creates a new stat object.
    /// </summary>
    ///================================================================================
    public StatObject(StatObjectDefinition definition)
    {
      // Starts with no fields and no owner. Fields are added by Load or by cloning.
      Definition = definition;
    }

    ///================================================================================
    /// <summary>
    /// Clone constructor.
    /// </summary>
    ///================================================================================
    private StatObject(StatObject stat)
    {
      // Only Definition, IsSubStat and the fields are copied. Owner, Index, VisibleIndex, Color
      // and the cached base class start unset, so the clone belongs to no container until one is
      // assigned.
      Definition = stat.Definition;
      Container.Owner = this;
      IsSubStat = stat.IsSubStat;

      // ToList takes a snapshot of the source fields before the clone's dictionary is filled.
      stat.Container.Items.Values.ToList().ForEach(field =>
      {
        StatObjectField statField = field.Clone();
        Container.Items.Add(statField.Name, statField);
        // Each cloned field is re-pointed at the new container, so it resolves its owners through
        // the clone and not through the source stat.
        statField.Owner = Container;
      });
    }

    #endregion

    #region Methods

    #region Public

    ///================================================================================
    /// <summary>
    /// Creates a clone of the current stat object.
    /// Clone means that Container and Container.Items are also cloned.
    /// </summary>
    /// <returns>A copy of this stat object.</returns>
    ///================================================================================
    public StatObject Clone()
    {
        return new StatObject(this);
    }

    ///================================================================================
    /// <summary>
    /// Loads a stat object and all the child elements.
    /// </summary>
    /// <param name="item">The item to load. Must not be null. Will throw an exception if item has a wrong name or doesn't contain the name field.</param>
    /// <returns>this</returns>
    ///================================================================================
    public StatObject Load(XElement item)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }

      if (item.Name != Tag)
      {
        throw new InvalidDataException("Cannot load stats because item is invalid");
      }

      // A missing color attribute yields an empty string, never null.
      Color = item.Attribute(colorTag)?.Value ?? String.Empty;

      Container.Load(item.Element(StatObjectFieldContainer.Tag));
      // The container key and the Name property both come from this field, so a stat without it is
      // rejected here.
      if (!Container.Items.ContainsKey(NameFieldName))
      {
        throw new InvalidDataException("Cannot load stats because name item is missing");
      }

      // A missing attribute leaves IsSubStat as it was. An unparsable value sets it to false.
      if (item.Attribute(isSubStatTag) != null)
      {
        Boolean result = false;
        Boolean.TryParse(item.Attribute(isSubStatTag).Value, out result);
        IsSubStat = result;
      }

      return this;
    }

    ///================================================================================
    /// <summary>
    /// Saves the current stat object including all children.
    /// </summary>
    /// <returns>a valid XElement or null.</returns>
    ///================================================================================
    public XElement Save()
    {
      var element = new XElement(Tag, Container.Save());
      // Null and empty colors are omitted. Load reads the absent attribute back as an empty
      // string.
      if (!String.IsNullOrEmpty(Color))
      {
        element.Add(new XAttribute(colorTag, Color));
      }

      // Always written. The bool is stored as "true" or "false", which Boolean.TryParse reads back
      // on Load.
      element.Add(new XAttribute(isSubStatTag, IsSubStat));

      return element;
    }

    ///================================================================================
    /// <summary>
    /// Returns the next stat object field right of the currentFieldIndex with a !IsEmpty value.
    /// Graphically speaking this represents the next field left.
    /// </summary>
    /// <param name="currentFieldIndex">the current field index.</param>
    /// <returns>The next Non Empty Field right of currentFieldIndex. Can return null.</returns>
    ///================================================================================
    public StatObjectField GetNextNonEmptyField(Int32 currentFieldIndex)
    {
      // Candidates are non-internal fields after the current index, in ascending order. Sub-stats
      // also skip the Name field.
      var fields =
                Container.Items.Values
                  .Where(field => !field.StatObjectFieldDefinition.IsInternal && field.Index > currentFieldIndex)
                  .Where(field => !IsSubStat || field.Name != NameFieldName)
                  .OrderBy(field => field.Index);

      StatObjectField fieldAtIndex = Container.Items.Values.FirstOrDefault(field => field.Index == currentFieldIndex);

      StatObjectField result = null;
      // Spreadsheet-style jump. If the current field or its right neighbour is empty, go to the
      // first filled field. If both are filled, go to the end of the filled run. Example with
      // fields 1 to 6 and only 4 empty: from 1 the result is 3, and from 3 it is 5.
      if (fieldAtIndex == null || fieldAtIndex.IsContentEmpty || (fields.FirstOrDefault()?.IsContentEmpty ?? true))
      {
        result = fields.FirstOrDefault(x => !x.IsContentEmpty);
      }
      else
      {
        result = fields.TakeWhile(x => !x.IsContentEmpty).LastOrDefault();
      }

      // With no filled field ahead, falls back to the farthest candidate. Returns null only when
      // there are no candidates at all.
      return result ?? fields.LastOrDefault();
    }

    ///================================================================================
    /// <summary>
    /// Returns the previous stat object field (left of currentFieldIndex with a !IsEmpty value).
    /// Graphically speaking this represents the previous field left.
    /// </summary>
    /// <param name="currentFieldIndex">the current field index.</param>
    /// <returns>The previous Non Empty Field left of currentFieldIndex. Can return null.</returns>
    ///================================================================================
    public StatObjectField GetPrevNonEmptyField(Int32 currentFieldIndex)
    {
      // Mirror of GetNextNonEmptyField. Candidates lie before the current index, nearest first, so
      // "last" below means the lowest index.
      var fields =
          Container.Items.Values
            .Where(field => !field.StatObjectFieldDefinition.IsInternal && field.Index < currentFieldIndex)
            .Where(field => !IsSubStat || field.Name != NameFieldName)
            .OrderByDescending(field => field.Index);

      StatObjectField fieldAtIndex = Container.Items.Values.FirstOrDefault(field => field.Index == currentFieldIndex);

      StatObjectField result = null;
      // Same rule as the forward search. Example with fields 1 to 6 and only 3 empty: from 6 the
      // result is 4, and from 4 it is 2.
      if (fieldAtIndex == null || fieldAtIndex.IsContentEmpty || (fields.FirstOrDefault()?.IsContentEmpty ?? true))
      {
        result = fields.FirstOrDefault(x => !x.IsContentEmpty);
      }
      else
      {
        result = fields.TakeWhile(x => !x.IsContentEmpty).LastOrDefault();
      }

      // With no filled field behind, falls back to the lowest-index candidate.
      return result ?? fields.LastOrDefault();
    }

    ///================================================================================
    /// <summary>
    /// Updates the base class name.
    /// </summary>
    ///================================================================================
    public void UpdateBaseClassName()
    {
      // Requires a base class to be set and a "Using" field in the container. Otherwise this
      // throws before anything changes.
      if (m_BaseClass == null)
      {
        throw new NullReferenceException("m_BaseClass");
      }

      // Setting BaseClassName on the field also drops that field's own cached base class.
      StatObjectField field = null;
      if (!Container.Items.TryGetValue(BaseClassFieldName, out field))
      {
        throw new NullReferenceException(String.Format("Cannot find stat object field with name '{0}'", BaseClassFieldName));
      }

      ((BaseClassStatObjectField)field).BaseClassName = m_BaseClass.Name;
    }

    #endregion

    #endregion
  }
}
