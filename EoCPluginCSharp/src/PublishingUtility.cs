/*
 * Maps two tag enums to display labels and back. PublishTagToString and StringToPublishTag form
 * one pair, and FeatureTagToString and StringToFeatureTag form the other. Every label produced for
 * a tag parses back to that same tag, and the parser for publish tags also accepts a few extra
 * aliases. Publish-tag parsing is case-sensitive, while feature-tag parsing ignores letter case.
 * Values that don't match fall back to an empty string when converting to text and to the
 * NONE/None member when parsing.
 */
using System;

namespace EoCPluginCSharp
{
    public static class PublishingUtility
    {
        /// <summary>
        /// Each label here must stay identical to a string tested in StringToPublishTag, or it will
        /// parse back as NONE; for example, Addon gives "Add-on", which parses back to Addon.
        /// </summary>
        public static string PublishTagToString(EPublishTag publishTag)
        {
            switch (publishTag)
            {
                // NONE gets a visible label rather than an empty string. Parsing "NONE" has no
                // branch of its own and reaches NONE through the final fallback.
                case (EPublishTag.EPublishTag_NONE):
                    return "NONE";
                case (EPublishTag.EPublishTag_StoryCampaign):
                    return "Story Campaign";
                case (EPublishTag.EPublishTag_GMCampaign):
                    return "GM Campaign";
                case (EPublishTag.EPublishTag_Addon):
                    return "Add-on";
                case (EPublishTag.EPublishTag_Story):
                    return "Story";
                case (EPublishTag.EPublishTag_GM):
                    return "GM";
                case (EPublishTag.EPublishTag_Arena):
                    return "Arena";
                case (EPublishTag.EPublishTag_DefinitiveEdition):
                    return "Definitive Edition";
                // An enum value without a case, such as an integer cast to EPublishTag, yields an
                // empty string, which StringToPublishTag turns into NONE.
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Each label must match a string in StringToFeatureTag apart from letter case. None has no
        /// case here, so it falls to the default and becomes an empty string.
        /// </summary>
        public static string FeatureTagToString(EWorkshopFeatureTags featureTag)
        {
            switch (featureTag)
            {
                case (EWorkshopFeatureTags.Armors):
                    return "Armors";
                case (EWorkshopFeatureTags.BalancingStats):
                    return "Balancing/Stats";
                case (EWorkshopFeatureTags.Classes):
                    return "Classes";
                case (EWorkshopFeatureTags.Companions):
                    return "Companions";
                case (EWorkshopFeatureTags.Consumables):
                    return "Consumables";
                case (EWorkshopFeatureTags.Maps):
                    return "Maps";
                case (EWorkshopFeatureTags.Origins):
                    return "Origins";
                case (EWorkshopFeatureTags.Overhauls):
                    return "Overhauls";
                case (EWorkshopFeatureTags.QualityOfLife):
                    return "Quality Of Life";
                case (EWorkshopFeatureTags.Quests):
                    return "Quests";
                case (EWorkshopFeatureTags.Races):
                    return "Races";
                case (EWorkshopFeatureTags.RunesBoosts):
                    return "Runes/Boosts";
                case (EWorkshopFeatureTags.Skills):
                    return "Skills";
                case (EWorkshopFeatureTags.Utility):
                    return "Utility";
                case (EWorkshopFeatureTags.VisualOverrides):
                    return "Visual Overrides";
                case (EWorkshopFeatureTags.Weapons):
                    return "Weapons";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Matching uses ==, which is ordinal and case-sensitive, so "story" returns NONE. A null
        /// argument matches nothing and also returns NONE.
        /// </summary>
        public static EPublishTag StringToPublishTag(string tagString)
        {
            // "Campaign" and "Adventure" are aliases that also map to StoryCampaign. Several
            // strings therefore parse to one tag, while PublishTagToString only ever produces
            // "Story Campaign".
            if (tagString == "Story Campaign" || tagString == "Campaign" || tagString == "Adventure")
            {
                return EPublishTag.EPublishTag_StoryCampaign;
            }
            else if (tagString == "GM Campaign" || tagString == "GMCampaign")
            {
                // Reached for "GM Campaign" or the spaceless alias "GMCampaign".
                return EPublishTag.EPublishTag_GMCampaign;
            }
            else if (tagString == "Add-on")
            {
                return EPublishTag.EPublishTag_Addon;
            }
            else if (tagString == "Story")
            {
                return EPublishTag.EPublishTag_Story;
            }
            else if (tagString == "GM")
            {
                return EPublishTag.EPublishTag_GM;
            }
            else if (tagString == "Arena")
            {
                return EPublishTag.EPublishTag_Arena;
            }
            else if (tagString == "Definitive Edition")
            {
                return EPublishTag.EPublishTag_DefinitiveEdition;
            }
            return EPublishTag.EPublishTag_NONE;
        }

        /// <summary>
        /// Comparisons are ordinal but ignore case, so "quality of life" returns QualityOfLife.
        /// tagString must not be null, because calling Equals on a null reference throws
        /// NullReferenceException.
        /// </summary>
        public static EWorkshopFeatureTags StringToFeatureTag(string tagString)
        {
            if (tagString.Equals("Armors", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Armors;
            }
            else if (tagString.Equals("Balancing/Stats", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.BalancingStats;
            }
            else if (tagString.Equals("Classes", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Classes;
            }
            else if (tagString.Equals("Companions", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Companions;
            }
            else if (tagString.Equals("Consumables", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Consumables;
            }
            else if (tagString.Equals("Maps", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Maps;
            }
            else if (tagString.Equals("Origins", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Origins;
            }
            else if (tagString.Equals("Overhauls", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Overhauls;
            }
            else if (tagString.Equals("Quality Of Life", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.QualityOfLife;
            }
            else if (tagString.Equals("Quests", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Quests;
            }
            else if (tagString.Equals("Races", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Races;
            }
            else if (tagString.Equals("Runes/Boosts", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.RunesBoosts;
            }
            else if (tagString.Equals("Skills", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Skills;
            }
            else if (tagString.Equals("Utility", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Utility;
            }
            else if (tagString.Equals("Visual Overrides", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.VisualOverrides;
            }
            else if (tagString.Equals("Weapons", StringComparison.OrdinalIgnoreCase))
            {
                return EWorkshopFeatureTags.Weapons;
            }
            // Any text without a match returns None, including the empty string that
            // FeatureTagToString gives for unlisted values.
            return EWorkshopFeatureTags.None;
        }
    }
}
