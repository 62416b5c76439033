using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Object
{
  /// <summary>
  /// All stats of a table, keyed by stat name, so names must be unique. Index gives the save order.
  /// </summary>
  public sealed class StatObjectContainer
  {
    #region Constants

    ///================================================================================
    /// <summary>
    /// XML items tags (Save/Load).
    /// </summary>
    ///================================================================================
    public static readonly string Tag = "stat_objects";

    #endregion

    #region Properties

    #region Public

    ///================================================================================
    /// <summary>
    /// Gets the NonEmptyStatObjects property.
    /// </summary>
    ///================================================================================
    public IEnumerable<StatObject> NonEmptyStatObjects
    {
      // Lazy. The filter runs again on every enumeration and reflects the current IsEmpty flags.
      get { return Items.Values.Where(stat => !stat.IsEmpty); }
    }

    ///================================================================================
    /// <summary>
    /// Gets or sets the Owner property.
    /// </summary>
    ///================================================================================
    public Stats Owner { get; set; }

    ///================================================================================
    /// <summary>
    /// Gets the Items property.
    /// </summary>
    ///================================================================================
    public Dictionary<String, StatObject> Items { get; } = new Dictionary<String, StatObject>();

    #endregion

    #endregion

    #region Construction / Destruction

    ///================================================================================
    /// <summary>
    /// Creates a new stat object container.
    /// </summary>
    ///================================================================================
    public StatObjectContainer()
    {
    }

    #endregion

    #region Methods

    #region Public

    ///================================================================================
    /// <summary>
    /// Loads a stat object container and all the child elements.
    /// </summary>
    /// <param name="item">The item to load. Must not be null. Will throw an exception if item has a wrong name.</param>
    /// <returns>this</returns>
    ///================================================================================
    public StatObjectContainer Load(XElement item)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }

      if (item.Name != Tag)
      {
        throw new InvalidDataException("Cannot load stats because item is invalid");
      }

      // Loaded stats are appended to Items without clearing it. Indexes restart at 0 on each Load
      // call.
      UInt32 index = 0;
      item.Elements(StatObject.Tag).ToList().ForEach(e =>
      {
        // Owner must be set before Load, because its StatObjectDefinition is used for every stat.
        // Setting stat.Owner here also links the stat's field container back to the stat before
        // its fields load.
        var stat = new StatObject(Owner.StatObjectDefinition)
        {
          Owner = this,
          Index = index,
          VisibleIndex = index
        };
        // Load runs before Add because the dictionary key is the name read from the loaded fields.
        // A duplicate name makes Add throw and stops the load, leaving the earlier stats already
        // added.
        stat.Load(e);
        Items.Add(stat.Name, stat);
        index++;
      });

      return this;
    }

    ///================================================================================
    /// <summary>
    /// Saves the current stat object container including all children.
    /// </summary>
    /// <returns>a valid XElement or null.</returns>
    ///================================================================================
    public XElement Save()
    {
      // Empty stats are dropped, and the rest are written in Index order, regardless of dictionary
      // order or VisibleIndex. Reloading renumbers from 0, so gaps left by empty stats disappear.
      return new XElement(Tag, NonEmptyStatObjects.OrderBy(stat => stat.Index).Select(item => item.Save()));
    }

    #endregion

    #endregion
  }
}
