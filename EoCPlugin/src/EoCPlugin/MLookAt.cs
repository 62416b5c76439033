using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EoCPlugin
{
    /// <summary>
    /// One look-at of a dialog node: the speaker slot m_Source looks at the speaker slot m_Target
    /// (-1 = none).
    /// </summary>
    [Serializable]
    public struct MLookAt
    {
        public int m_Source;
        public int m_Target;

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(MLookAt))
                return false;
            MLookAt other = (MLookAt)obj;
            return other.m_Source == m_Source && other.m_Target == m_Target;
        }

        public override int GetHashCode()
        {
            return m_Source * 397 ^ m_Target;
        }

        /// <summary>Written as "source;target", e.g. "0;1".</summary>
        public override string ToString()
        {
            return String.Format("{0};{1}", m_Source, m_Target);
        }

        /// <summary>Reads "source;target"; null when the line is not of that form.</summary>
        public static MLookAt? Parse(string line)
        {
            string[] parts = line.Split(';');
            int source, target;
            if (parts.Length != 2 || !int.TryParse(parts[0].Trim(), out source) || !int.TryParse(parts[1].Trim(), out target))
                return null;
            MLookAt lookAt = new MLookAt();
            lookAt.m_Source = source;
            lookAt.m_Target = target;
            return lookAt;
        }
    }

    /// <summary>
    /// The look-ats of a dialog node, in order; its text form (one look-at a line) is what the
    /// copy and paste buttons and the node's game data hold.
    /// </summary>
    public class MLookAtCollection
    {
        private readonly List<MLookAt> m_Speakers = new List<MLookAt>();

        public List<MLookAt> Speakers
        {
            get { return m_Speakers; }
            set
            {
                m_Speakers.Clear();
                m_Speakers.AddRange(value);
            }
        }

        public override bool Equals(object obj)
        {
            MLookAtCollection other = obj as MLookAtCollection;
            if (other == null || obj.GetType() != typeof(MLookAtCollection) || other.m_Speakers.Count != m_Speakers.Count)
                return false;
            for (int i = 0; i < m_Speakers.Count; ++i)
            {
                if (!m_Speakers[i].Equals(other.m_Speakers[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return m_Speakers.Count;
        }

        public MLookAtCollection Clone()
        {
            MLookAtCollection clone = new MLookAtCollection();
            clone.Speakers = new List<MLookAt>(m_Speakers);
            return clone;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (MLookAt lookAt in m_Speakers)
                sb.AppendLine(lookAt.ToString());
            return sb.ToString();
        }

        /// <summary>Reads one look-at a line; lines of another form are skipped.</summary>
        public static MLookAtCollection Parse(string description)
        {
            MLookAtCollection lookAts = new MLookAtCollection();
            StringReader reader = new StringReader(description ?? "");
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                MLookAt? lookAt = MLookAt.Parse(line);
                if (lookAt != null)
                    lookAts.m_Speakers.Add((MLookAt)lookAt);
            }
            return lookAts;
        }
    }
}
