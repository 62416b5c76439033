namespace EoCPluginCSharp
{
    // What the publish window offers: the project's category, where it goes, who sees it on the
    // workshop and the workshop feature tags.

    public enum EPublishTag
    {
        EPublishTag_NONE,
        EPublishTag_StoryCampaign,
        EPublishTag_GMCampaign,
        EPublishTag_Addon,
        EPublishTag_Story,
        EPublishTag_GM,
        EPublishTag_Arena,
        EPublishTag_DefinitiveEdition
    }

    public enum EPublishTarget
    {
        EPublishTarget_Local,
        EPublishTarget_SteamWorkshop
    }

    public enum EWorkshopVisibility
    {
        EWorkshopVisibility_Public,
        EWorkshopVisibility_FriendsOnly,
        EWorkshopVisibility_Private
    }

    public enum EWorkshopFeatureTags
    {
        None,
        Armors,
        BalancingStats,
        Classes,
        Companions,
        Consumables,
        Maps,
        Origins,
        Overhauls,
        QualityOfLife,
        Quests,
        Races,
        RunesBoosts,
        Skills,
        Utility,
        VisualOverrides,
        Weapons
    }
}
