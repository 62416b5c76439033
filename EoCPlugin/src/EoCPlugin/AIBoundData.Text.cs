using System;
using System.Globalization;
using BelraLor;

namespace EoCPlugin
{
    public partial class AIBoundData
    {
        private bool m_CanRaiseEvents = true;

        /// <summary>
        /// False mutes DataModified while several values change at once.
        /// </summary>
        public bool CanRaiseEvents
        {
            get { return m_CanRaiseEvents; }
            set { m_CanRaiseEvents = value; }
        }

        /// <summary>
        /// "type; minX, minY, minZ; maxX, maxY, maxZ; radius; height", as the property grid shows it.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}; {1}, {2}, {3}; {4}, {5}, {6}; {7}; {8}",
                m_Type, m_Min.X, m_Min.Y, m_Min.Z, m_Max.X, m_Max.Y, m_Max.Z, m_Radius, m_Height);
        }

        /// <summary>
        /// Reads the text ToString writes; false (and nothing changed) when it does not parse.
        /// </summary>
        public bool FromString(string text)
        {
            string[] parts = text.Split(';');
            if (parts.Length != 5)
                return false;
            int type;
            float radius, height;
            Vector3 min = ParseVector(parts[1]), max = ParseVector(parts[2]);
            if (!int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out type)
                || !float.TryParse(parts[3].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out radius)
                || !float.TryParse(parts[4].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out height)
                || min == null || max == null)
                return false;
            m_Type = type;
            m_Min = min;
            m_Max = max;
            m_Radius = radius;
            m_Height = height;
            m_ValidData = true;
            return true;
        }

        /// <summary>
        /// Writes the bound to the given template (and keeps it as this data's template).
        /// </summary>
        public void Apply(MEoCGameObjectTemplate template)
        {
            m_Template = template;
            Apply();
        }

        private static Vector3 ParseVector(string text)
        {
            string[] values = text.Split(',');
            float x, y, z;
            if (values.Length != 3
                || !float.TryParse(values[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(values[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                || !float.TryParse(values[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out z))
                return null;
            return new Vector3(x, y, z);
        }
    }
}
