/*
 * Holds one status entry of a surface as edited in a property grid, storing chance as a fraction
 * and duration as six units per turn while the grid shows a whole percentage and whole turns.
 * ToString writes every field as "Key:value" segments joined by ';', and FromString reads that
 * form back onto the constructor defaults, returning null when a value won't parse.
 * ToDisplayString gives the short "+Id" or "-Id" label that MSurfaceStatusDataConverter shows, and
 * MSurfaceStatusDataList joins many entries in both forms.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using BelraLor.Xctk.ItemsSource;
using EditorFramework.XceedTypeEditors;

namespace EoCPlugin
{
    [TypeConverter(typeof(MSurfaceStatusDataConverter))]
    [DisplayName("Surface Status")]
    public class MSurfaceStatusData
    {
        private string m_StatusId;

        /// <summary>
        /// Fraction of one, so the default 1.0 reads as 100 through Chance.
        /// </summary>
        public float m_Chance;

        /// <summary>
        /// Six units per turn, so the default 6.0 reads as 1 through Duration.
        /// </summary>
        public float m_Duration;

        private bool m_Remove;

        private bool m_OnlyWhileMoving;

        private bool m_KeepAlive;

        private bool m_ApplyToCharacters;

        private bool m_ApplyToItems;

        private bool m_VanishOnApply;

        private bool m_Force;

        public MSurfaceStatusData()
        {
            this.m_StatusId = "";
            this.m_Chance = 1.0f;
            this.m_Duration = 6.0f;
            this.m_Remove = false;
            this.m_OnlyWhileMoving = false;
            this.m_KeepAlive = true;
            this.m_ApplyToCharacters = true;
            this.m_ApplyToItems = true;
            this.m_VanishOnApply = false;
            this.m_Force = false;
        }

        /// <summary>
        /// Every field is a value type or a string, so the memberwise copy shares no mutable state
        /// with the original.
        /// </summary>
        public MSurfaceStatusData Clone()
        {
            return (MSurfaceStatusData)this.MemberwiseClone();
        }

        /// <summary>
        /// Ties the property to StatusTypeConverter, whose standard values and string check apply
        /// to the status id.
        /// </summary>
        [ItemsSource(typeof(TypeConverterItemsSource))]
        [TypeConverter(typeof(StatusTypeConverter))]
        public string StatusId
        {
            get
            {
                return m_StatusId;
            }
            set
            {
                m_StatusId = value;
            }
        }

        [Description("The chance in percent this status will be applied.")]
        public uint Chance
        {
            get
            {
                // Rounds half away from zero to a whole percent: 0.125 gives 12.5 and then 13,
                // while the stored fraction stays 0.125 until Chance is set.
                var chance = (this.m_Chance * 100.0f);
                return (uint)Math.Round(chance, MidpointRounding.AwayFromZero);
            }
            set
            {
                // Setting 25 stores 0.25; values over 100 are stored as fractions above one.
                this.m_Chance = (value / 100.0f);
            }
        }
        
        [Description("The time in turns this status will remain on the character or item.")]
        public uint Duration
        {
            get
            {
                // Rounds half away from zero to whole turns: 15 gives 2.5 and then 3, while 12
                // gives exactly 2.
                var duration = this.m_Duration / 6.0f;
                return (uint)Math.Round(duration, MidpointRounding.AwayFromZero);
            }
            set
            {
                // Setting 2 stores 12.
                this.m_Duration = value * 6.0f;
            }
        }

        [Description("The Surface removes this status instead of applying it.")]
        public bool Remove
        {
            get { return m_Remove; }
            set { m_Remove = value; }
        }

        [DisplayName("Only While Moving")]
        [Description("The Surface only applies this status when the character is moving on it.")]
        public bool OnlyWhileMoving
        {
            get { return m_OnlyWhileMoving; }
            set { m_OnlyWhileMoving = value; }
        }

        [DisplayName("Keep Alive")]
        [Description("The status duration will not progress while the character or item is on this surface.")]
        public bool KeepAlive
        {
            get { return m_KeepAlive; }
            set { m_KeepAlive = value; }
        }

        [Description("The Surface will vanish when it applies this status.")]
        [DisplayName("Vanish On Apply")]
        public bool VanishOnApply
        {
            get { return m_VanishOnApply; }
            set { m_VanishOnApply = value; }
        }

        [DisplayName("Apply To Characters")]
        [Description("This status data applies to characters.")]
        public bool ApplyToCharacters
        {
            get { return m_ApplyToCharacters; }
            set { m_ApplyToCharacters = value; }
        }

        [DisplayName("Apply To Items")]
        [Description("This status data applies to items.")]
        public bool ApplyToItems
        {
            get { return m_ApplyToItems; }
            set { m_ApplyToItems = value; }
        }

        [Description("The status will be forced through savethrows or immunities.")]
        public bool Force
        {
            get { return m_Force; }
            set { m_Force = value; }
        }

        /// <summary>
        /// Writes raw fields, not the Chance and Duration views, so a default entry gives
        /// "Chance:1" and "Duration:6". Numbers use the current culture, which float.TryParse in
        /// FromString also uses, and bools appear as True or False, which bool.TryParse accepts. A
        /// StatusId containing ';' or '|' would be split apart when read back.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}",
                string.Format("StatusId:{0}", m_StatusId),
                string.Format("Chance:{0}", m_Chance),
                string.Format("Duration:{0}", m_Duration),
                string.Format("Remove:{0}", m_Remove),
                string.Format("OnlyWhileMoving:{0}", m_OnlyWhileMoving),
                string.Format("KeepAlive:{0}", m_KeepAlive),
                string.Format("ApplyToCharacters:{0}", m_ApplyToCharacters),
                string.Format("ApplyToItems:{0}", m_ApplyToItems),
                string.Format("VanishOnApply:{0}", m_VanishOnApply),
                string.Format("Force:{0}", m_Force)
                );
        }

        public string ToDisplayString()
        {
            // A null or empty id shows "(none)" whatever the other fields hold; otherwise Remove
            // picks the sign, so id "X" with Remove set shows "-X".
            if (!string.IsNullOrEmpty(m_StatusId))
            {
                string sign;
                if (m_Remove)
                {
                    sign = "-";
                }
                else
                {
                    sign = "+";
                }
                string statusId = m_StatusId;
                return string.Format("{0}{1}",
                                sign,
                                statusId
                                );
            }
            else
            {
                return "(none)";
            }
        }

        /// <summary>
        /// Missing keys keep constructor defaults and unknown segments are skipped, so
        /// "StatusId:X;Chance:0.5" gives id X at 50 percent for one turn. A key given twice keeps
        /// its last value, and a null value throws on Split.
        /// </summary>
        public static MSurfaceStatusData FromString(string value)
        {
            MSurfaceStatusData retVal = new MSurfaceStatusData();
            // Empty text yields one empty segment, which matches no key, so the result is a
            // default entry rather than null.
            string[] parameters = value.Split(';');

            foreach (string oneParam in parameters)
            {
                if (oneParam.StartsWith("StatusId:"))
                {
                    // Each Substring start equals the length of its key prefix, here the nine
                    // characters of "StatusId:", so everything after the colon is kept and may be
                    // empty.
                    retVal.m_StatusId = oneParam.Substring(9);
                }
                else if (oneParam.StartsWith("Chance:"))
                {
                    // One unparsable number or bool discards the whole entry by returning null,
                    // which MSurfaceStatusDataList.FromString then skips.
                    if (!float.TryParse(oneParam.Substring(7), out retVal.m_Chance))
                    {
                        return null;
                    }
                }
                else if (oneParam.StartsWith("Duration:"))
                {
                    if (!float.TryParse(oneParam.Substring(9), out retVal.m_Duration))
                    {
                        return null;
                    }
                }
                else if (oneParam.StartsWith("Remove:"))
                {
                    bool remove = false;
                    if (!bool.TryParse(oneParam.Substring(7), out remove))
                    {
                        return null;
                    }

                    retVal.m_Remove = remove;
                }
                else if (oneParam.StartsWith("OnlyWhileMoving:"))
                {
                    bool onlyWhileMoving = false;
                    if (!bool.TryParse(oneParam.Substring(16), out onlyWhileMoving))
                    {
                        return null;
                    }
                    retVal.m_OnlyWhileMoving = onlyWhileMoving;
                }
                else if (oneParam.StartsWith("KeepAlive:"))
                {
                    bool keepAlive = false;
                    if (!bool.TryParse(oneParam.Substring(10), out keepAlive))
                    {
                        return null;
                    }
                    retVal.m_KeepAlive = keepAlive;
                }
                else if (oneParam.StartsWith("VanishOnApply:"))
                {
                    bool vanishOnApply = false;
                    if (!bool.TryParse(oneParam.Substring(14), out vanishOnApply))
                    {
                        return null;
                    }
                    retVal.m_VanishOnApply = vanishOnApply;
                }
                else if (oneParam.StartsWith("ApplyToCharacters:"))
                {
                    bool applyToCharacters = false;
                    if (!bool.TryParse(oneParam.Substring(18), out applyToCharacters))
                    {
                        return null;
                    }
                    retVal.m_ApplyToCharacters = applyToCharacters;
                }
                else if (oneParam.StartsWith("ApplyToItems:"))
                {
                    bool applyToItems = false;
                    if (!bool.TryParse(oneParam.Substring(13), out applyToItems))
                    {
                        return null;
                    }
                    retVal.m_ApplyToItems = applyToItems;
                }
                else if (oneParam.StartsWith("Force:"))
                {
                    bool force = false;
                    if (!bool.TryParse(oneParam.Substring(6), out force))
                    {
                        return null;
                    }
                    retVal.m_Force = force;
                }
            }

            return retVal;
        }
    }
}
