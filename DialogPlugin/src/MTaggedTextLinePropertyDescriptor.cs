using System;
using System.ComponentModel;

namespace AlreRio
{
    /// <summary>Shows one text line of a tagged text as a property of it in the grid.</summary>
    internal class MTaggedTextLinePropertyDescriptor : PropertyDescriptor
    {
        private readonly MTaggedTextLine m_Line;

        public MTaggedTextLinePropertyDescriptor(string name, MTaggedTextLine line)
            : base(name, null)
        {
            m_Line = line;
        }

        public override Type ComponentType
        {
            get { return typeof(MTaggedText); }
        }

        public override string DisplayName
        {
            get { return Name; }
        }

        public override string Description
        {
            get { return "A text line of the tagged text."; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return typeof(MTaggedTextLine); }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return m_Line;
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            MTaggedTextLine line = value as MTaggedTextLine;
            if (line != null)
            {
                m_Line.Text = line.Text;
                m_Line.Stub = line.Stub;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }
}
