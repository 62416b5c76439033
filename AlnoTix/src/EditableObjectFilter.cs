/*
 * Base for the filters of the object lists. It keeps display data that is fixed at construction
 * and an Enabled flag, and leaves the pass test to Filter in subclasses. The two events are raised
 * only through the protected raise methods, which pass on whatever sender they are given.
 */
using System;
using System.Drawing;

namespace AlnoTix
{
    /// <summary>
    /// Filter of the object lists: Filter returns the object when it passes and null when it is
    /// hidden. A disabled filter lets everything pass.
    /// </summary>
    public abstract class EditableObjectFilter
    {
        private string m_Name;
        private string m_Description;
        private bool m_Enabled;
        private Image m_Icon;

        public event EventHandler FilterStateChanged;
        public event EventHandler FilterClearAllButSender;

        protected EditableObjectFilter(string name, string description, bool enabled, Image icon)
        {
            m_Name = name;
            m_Description = description;
            m_Enabled = enabled;
            m_Icon = icon;
        }

        /// <summary>
        /// The parameterless form gives an empty name and description and no icon, and the filter
        /// starts enabled.
        /// </summary>
        protected EditableObjectFilter()
            : this(string.Empty, string.Empty, true, null)
        {
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string Description
        {
            get { return m_Description; }
        }

        public Image Icon
        {
            get { return m_Icon; }
        }

        /// <summary>
        /// The property is virtual so a subclass can react to switching; the base setter raises no
        /// event.
        /// </summary>
        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public abstract EditableObject Filter(EditableObject obj);

        protected void raise_FilterStateChanged(object sender, EventArgs e)
        {
            if (FilterStateChanged != null)
                FilterStateChanged(sender, e);
        }

        /// <summary>
        /// Forwards the given sender rather than this filter, so a subclass can pass on another
        /// object as the source.
        /// </summary>
        protected void raise_FilterClearAllButSender(object sender, EventArgs e)
        {
            if (FilterClearAllButSender != null)
                FilterClearAllButSender(sender, e);
        }
    }
}
