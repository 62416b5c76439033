using System;
using System.Collections.Generic;
using System.Linq;
using Stats.StatsDataModel.Stats.Filter.Operator;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsDataModel.Stats.Filter
{
  public class FilterCondition
  {
    #region Properties
    #region Public

    /// <summary>
    /// All available / supported operators.
    /// </summary>
    public static readonly List<OperatorBase> AvailableOperatorList;

    #endregion
    #endregion

    #region Construction / Destruction
    /// <summary>
    /// Every subclass of OperatorBase in this assembly is instantiated once. Each must be concrete
    /// with a public parameterless constructor, or type initialization fails. List order follows
    /// GetTypes and is not fixed.
    /// </summary>
    static FilterCondition()
    {
      AvailableOperatorList = new List<OperatorBase>();
      var operators =
        System.Reflection.Assembly
        .GetExecutingAssembly()
        .GetTypes()
        .Where(type => type.IsSubclassOf(typeof(OperatorBase)));

      foreach (Type type in operators)
      {
        AvailableOperatorList.Add(Activator.CreateInstance(type) as OperatorBase);
      }
    }

    public FilterCondition()
    {
    }

    /// <summary>
    /// Shallow copy: Criteria and Operator instances are shared with the source.
    /// </summary>
    public FilterCondition(FilterCondition other)
    {
      this.Criteria = other.Criteria;
      this.Operator = other.Operator;
      FilterText = other.FilterText;
    }

    /// <summary>
    /// Clones this object
    /// </summary>
    public FilterCondition Clone()
    {
      return new FilterCondition(this);
    }
    #endregion

    #region Properties
    #region Public

    /// <summary>
    /// Holds the current Criteria object (e.g. 'Name'). Can be null if nothing is yet defined.
    /// </summary>
    public Criteria Criteria { get; set; }

    /// <summary>
    /// Holds the current Operator object (e.g. 'Equals'). Can be null if nothing is yet defined.
    /// </summary>
    public OperatorBase Operator { get; set; }

    /// <summary>
    /// Holds the filter string (e.g. 'SomeSearchString'). Can be null if nothing is yet defined.
    /// </summary>
    public string FilterText { get; set; }

    /// <summary>
    /// Determines if this condition is a valid one
    /// </summary>
    public bool IsValid => Criteria != null && Operator != null && !string.IsNullOrEmpty(FilterText);

    #endregion
    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Creates a string representation of this object
    /// </summary>
    /// <returns>a string representation of this object</returns>
    public override string ToString()
    {
      if (!IsValid)
      {
        return string.Empty;
      }

      return $"{Criteria.Text} field {Operator.Text} \"{FilterText}\"";
    }

    /// <summary>
    /// Check if this condition matches for a specific <see cref="StatObject"/>
    /// </summary>
    /// <param name="stat">The <see cref="StatObject"/> to check against</param>
    /// <returns>true if the condition returns true for the given <see cref="StatObject"/></returns>
    public bool Check(StatObject stat)
    {
      // Reference comparison. Only the AnyCriteria instance selects the all-fields branch. An
      // equal but separate Criteria takes the per-field branch with a null definition.
      if (Criteria == Criteria.AnyCriteria)
      {
        // Operator and FilterText must be set (see IsValid). The check passes if any single field
        // passes, so a negated operator means "some field differs". With fields "Sword" and
        // "Iron", Not contains "iron" is true.
        return stat.Container.Items.Values.Any(field => Operator.GetResult(field.ValueAsString, FilterText));
      }
      else
      {
        // Field definitions are matched by reference. A stat with no matching field never passes,
        // whatever the operator.
        return stat.Container.Items.Values.Any(field => (field.StatObjectFieldDefinition == Criteria.FieldDefinition) && Operator.GetResult(field.ValueAsString, FilterText));
      }
    }

    #endregion

    #endregion
  }
}
