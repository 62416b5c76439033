/*
 * Adds structure checks, serialization, cloning and row-based reading and writing to the flag
 * collection, and defines the speaker tag collection that uses the same visitor. Both Visit
 * methods branch on visitor.IsReading(). When reading, they parse string rows whose first cell
 * names the row kind, and skip rows of another kind or with too few cells, so flag rows and tag
 * rows can share one row list. When writing, they append one row per item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using DortaLor;

namespace AlreRio
{
    public partial class MFlagCollection
    {
        /// <summary>
        /// The problems of the flags, joined with ';' ("" when there are none): a flag without a
        /// name, or without the value its category asks for.
        /// </summary>
        public string EvaluateStructure(ITypeDescriptorContext context)
        {
            List<string> problems = new List<string>();
            // Categories are keyed by their flag info; only categories that are MFlagDescription
            // can demand a value.
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in GetFlags())
            {
                MFlagDescription description = category.Key as MFlagDescription;
                foreach (IFlag flag in category.Value)
                {
                    // A flag without a name is reported once, and its value is not checked.
                    if (string.IsNullOrEmpty(flag.Name))
                        problems.Add("Flag without a name in category " + category.Key.Name);
                    else if (description != null && description.HasExtraParam && flag.ParamValue == null)
                        problems.Add("Flag " + flag.Name + " of category " + category.Key.Name + " has no value");
                }
            }
            // No problems join to ""; two problems give "A;B".
            return string.Join(";", problems);
        }

        protected MFlagCollection(SerializationInfo info, StreamingContext context)
        {
            // The flag set is restored from the same "Flags" key that GetObjectData writes.
            m_Flags = (MFlagSet)info.GetValue("Flags", typeof(MFlagSet));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Flags", m_Flags);
        }

        /// <summary>A copy with the same categories and copies of every flag.</summary>
        public object Clone()
        {
            MFlagCollection copy = new MFlagCollection();
            copy.m_Flags = Module1.CopyFlagSet(m_Flags);
            return copy;
        }

        /// <summary>
        /// Writes the flags as rows ("flag", category, id, name, check value, parameter) or reads
        /// them back into the categories this collection already has.
        /// </summary>
        public void Visit(MObjectVisitor visitor)
        {
            if (visitor.IsReading())
            {
                foreach (string[] row in visitor.Rows)
                {
                    // A row needs at least five cells: kind, category, id, name and check value;
                    // the parameter cell is optional.
                    if (row.Length < 5 || row[0] != "flag")
                        continue;
                    // Rows for categories this collection does not have are dropped, since reading
                    // never creates categories.
                    MFlagDescription category = GetFlagDescription(row[1]);
                    if (category == null)
                        continue;
                    // Only "1" reads as true; "0", "true" or anything else reads as false.
                    bool checkValue = row[4] == "1";
                    ICloneable param = null;
                    // A parameter is parsed only when the category takes one, the row has a sixth
                    // cell and the category's converter reads strings; a result that is not
                    // ICloneable becomes null.
                    if (category.HasExtraParam && row.Length > 5 && category.TypeConverter != null && category.TypeConverter.CanConvertFrom(typeof(string)))
                        param = category.TypeConverter.ConvertFrom(row[5]) as ICloneable;
                    // Categories that take a parameter always use the four-argument AddFlag, even
                    // when no value was parsed.
                    if (category.HasExtraParam)
                        AddFlag(category, new MFlagData(row[2], row[3], checkValue), param, null);
                    else
                        AddFlag(category, new MFlagData(row[2], row[3], checkValue), null);
                }
            }
            else
            {
                foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in m_Flags)
                    foreach (IFlag flag in category.Value)
                        visitor.Rows.Add(new[] { "flag", category.Key.Name, flag.Id, flag.Name, flag.CheckValue ? "1" : "0", flag.GetParamDisplayString(null) });
            }
        }
    }

    /// <summary>
    /// The speaker tags of a dialog variable set, written and read through the object visitor as
    /// rows ("tag", speaker, tag).
    /// </summary>
    public class MTagCollection
    {
        private List<MTag> m_Tags = new List<MTag>();

        public List<MTag> Tags
        {
            get { return m_Tags; }
            // Setting null stores an empty list, so Visit and callers never see null.
            set { m_Tags = value ?? new List<MTag>(); }
        }

        public void Visit(MObjectVisitor visitor)
        {
            if (visitor.IsReading())
            {
                // Reading replaces every tag, and rows whose speaker is not an integer are
                // skipped: ["tag","2","Elf"] gives speaker 2 with tag Elf.
                m_Tags = new List<MTag>();
                foreach (string[] row in visitor.Rows)
                {
                    int speaker;
                    if (row.Length < 3 || row[0] != "tag" || !int.TryParse(row[1], out speaker))
                        continue;
                    MTag tag = new MTag();
                    tag.Speaker = speaker;
                    tag.Tag = row[2];
                    m_Tags.Add(tag);
                }
            }
            else
            {
                foreach (MTag tag in m_Tags)
                    visitor.Rows.Add(new[] { "tag", tag.Speaker.ToString(), tag.Tag });
            }
        }
    }
}
