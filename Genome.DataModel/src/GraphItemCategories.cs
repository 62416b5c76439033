/*
 * Category labels for grouping graph items, kept as const strings. Const values are copied into
 * each place that uses them at compile time, so a change takes effect only where that code is
 * rebuilt. Without an access modifier the class is internal, so only this assembly can refer to
 * these labels.
 */
namespace Genome.DataModel
{
    static class GraphItemCategories
    {
        public const string Additional = "Additional";
        public const string Blends = "Blends";
        public const string CachedPoses = "Cached Poses";
        public const string Comparison = "Comparison";
        public const string Conversion = "Conversion";
        public const string Events = "Events";
        public const string FlowControl = "Flow Control";
        public const string LogicGates = "Logic Gates";
        public const string Math = "Math";
        public const string Miscellaneous = "Miscellaneous";
        public const string StateMachines = "State Machines";
        public const string States = "States";
        public const string Variables = "Variables";
        public const string AssetPlayer = "Asset Player";
        public const string Transitions = "Transitions";
        public const string ConvertSpaces = "Convert Spaces";
        public const string Checks = "Checks";
    }
}
