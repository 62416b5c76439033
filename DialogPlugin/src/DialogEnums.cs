using System;
using NodeGraph;

namespace AlreRio
{
    /// <summary>Direction in which the layout manager places child nodes.</summary>
    public enum Direction
    {
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    /// <summary>Where a node search looks (combinable).</summary>
    [Flags]
    public enum ESearchProperty
    {
        ESP_NONE = 0,
        ESP_NAME = 1,
        ESP_NODE_UUID = 2,
        ESP_NODE_ID = 4,
        ESP_TEXT = 8,
        ESP_NODE_FLAGS = 16,
        ESP_TAGS = 32,
    }

    /// <summary>How a node search compares (combinable).</summary>
    [Flags]
    public enum ESearchOptions
    {
        ESO_NONE = 0,
        ESO_MATCH_CASE = 1,
    }

    /// <summary>How the leaves of a tag rule combine.</summary>
    public enum ERuleLeafCombiner
    {
        LEAF_INVALID,
        LEAF_ALL,
        LEAF_ANY,
    }

    /// <summary>State of the graph's tooltip.</summary>
    public enum ETooltipState
    {
        Hidden,
        Showing,
        Vanishing,
    }

    /// <summary>Where a jump node continues: at the start or the end of its target node.</summary>
    public enum EJumpPoint
    {
        NODE_START,
        NODE_END,
    }

    /// <summary>Answer of a node pick filter: accept ends pick mode, reject keeps it.</summary>
    public enum ENodeSelectionFilterReturn
    {
        ENSFR_ACCEPT,
        ENSFR_REJECT,
    }

    /// <summary>Asked for each clicked element while the graph is in node pick mode.</summary>
    public delegate ENodeSelectionFilterReturn FilterNodeSelection(UIElement clickedElement);

    /// <summary>Called when node pick mode is left with escape.</summary>
    public delegate void OnNodeSelectionFilterEscaped();
}
