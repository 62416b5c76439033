/*
 * Holds the editable text metadata of a combat group and a WPF converter that colours a group by
 * whether it is selected. The Category attributes split the metadata in a property grid into
 * "Combat Group" and "Wiki" sections, and the Editor attribute gives each Wiki field a multiline
 * text editor. Clone builds a separate instance, while CopyValuesFrom overwrites an existing one
 * in place and then raises ValuesChanged. Only CopyValuesFrom raises that event: setting a
 * property directly or calling Clone does not notify listeners. Equals compares all nine text
 * fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Media;
using DortaLor;
using VisualHint.SmartPropertyGrid;

namespace EoCPluginCSharp
{
    public class CombatGroupMetadata
    {
        /// <summary>
        /// Raised once at the end of CopyValuesFrom, after every field has been updated, so
        /// handlers never see a half-copied state.
        /// </summary>
        public event Action ValuesChanged;

        /// <summary>
        /// Every field starts as an empty string rather than null.
        /// </summary>
        public CombatGroupMetadata()
        {
            GroupName = String.Empty;
            LevelName = String.Empty;
            Scripter = String.Empty;
            Situation = String.Empty;
            Description = String.Empty;
            CombatStart = String.Empty;
            Events = String.Empty;
            Notes = String.Empty;
            CustomScripting = String.Empty;
        }

        [Category("Combat Group")]
        public string GroupName { get; set; }
        [Category("Combat Group")]
        public string LevelName { get; set; }

        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Scripter { get; set; }
        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Situation { get; set; }
        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Description { get; set; }
        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string CombatStart { get; set; }
        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Events { get; set; }
        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Notes { get; set; }
        [Category("Wiki"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string CustomScripting { get; set; }

        /// <summary>
        /// Returns a new instance with no ValuesChanged subscribers and raises no event.
        /// string.Copy gives each field its own string instance, and a null field stays null. A
        /// null src throws NullReferenceException.
        /// </summary>
        public static CombatGroupMetadata Clone(CombatGroupMetadata src)
        {
            return new CombatGroupMetadata()
            { 
                GroupName = src.GroupName == null ? null : string.Copy(src.GroupName), 
                LevelName = src.LevelName == null ? null : string.Copy(src.LevelName), 
                Scripter = src.Scripter == null ? null : string.Copy(src.Scripter), 
                Situation = src.Situation == null ? null : string.Copy(src.Situation), 
                Description = src.Description == null ? null : string.Copy(src.Description), 
                CombatStart = src.CombatStart == null ? null : string.Copy(src.CombatStart), 
                Events = src.Events == null ? null : string.Copy(src.Events), 
                Notes = src.Notes == null ? null : string.Copy(src.Notes), 
                CustomScripting = src.CustomScripting == null ? null : string.Copy(src.CustomScripting), 
            };
        }

        /// <summary>
        /// Copies field by field so that existing subscribers to this instance's ValuesChanged are
        /// kept, which replacing the object with Clone would not do. All nine fields are assigned
        /// before the event is raised, and the null-conditional call does nothing when there are no
        /// subscribers.
        /// </summary>
        public void CopyValuesFrom(CombatGroupMetadata src)
        {
            GroupName = src.GroupName == null ? null : string.Copy(src.GroupName);
            LevelName = src.LevelName == null ? null : string.Copy(src.LevelName);
            Scripter = src.Scripter == null ? null : string.Copy(src.Scripter);
            Situation = src.Situation == null ? null : string.Copy(src.Situation);
            Description = src.Description == null ? null : string.Copy(src.Description);
            CombatStart = src.CombatStart == null ? null : string.Copy(src.CombatStart);
            Events = src.Events == null ? null : string.Copy(src.Events);
            Notes = src.Notes == null ? null : string.Copy(src.Notes);
            CustomScripting = src.CustomScripting == null ? null : string.Copy(src.CustomScripting);
            ValuesChanged?.Invoke();
        }

        /// <summary>
        /// Two metadata objects are equal when all nine strings match under string.Equals, which is
        /// ordinal and case-sensitive. For example, a GroupName of "Ambush" versus "ambush" makes
        /// them unequal. A null argument or an object of another type falls through to the default
        /// reference comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as CombatGroupMetadata;
            if (other != null)
            {
                return other.GroupName.Equals(this.GroupName) &&
                other.LevelName.Equals(this.LevelName) &&
                other.Scripter.Equals(this.Scripter) &&
                other.Situation.Equals(this.Situation) &&
                other.Description.Equals(this.Description) &&
                other.CombatStart.Equals(this.CombatStart) &&
                other.Events.Equals(this.Events) &&
                other.Notes.Equals(this.Notes) &&
                other.CustomScripting.Equals(this.CustomScripting);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Turns a bool "is selected" binding value into a background brush. True gives pale yellow
    /// (255, 255, 140); false, null or any non-bool value gives white. A new brush is created on
    /// each call.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(System.Windows.Media.Brush))]
    public class CombatGroupBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast unboxes a boxed bool and yields null for anything else, so non-bool
            // input takes the white branch.
            var isSelected = value as bool?;
            if (isSelected != null && (bool)isSelected)
            {
                return new SolidColorBrush(Color.FromRgb(255, 255, 140));
            }
            else
            {
                return new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }
        }

        /// <summary>
        /// Only one-way bindings are supported; converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
