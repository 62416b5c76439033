/*
 * Bit flags naming graph kinds, so one value can combine several kinds. It is stored in a byte.
 */
using System;

namespace Genome.DataModel
{
    [Flags]
    public enum GraphTypes : byte
    {
        AnimationGraph = 1 << 0,
        ConditionRule = 1 << 1,
        Conduit = 1 << 2,
        State = 1 << 3,
        StateMachine = 1 << 4,
        EventGraph = 1 << 5,
        /// <summary>
        /// This covers bits 0 to 5, which is 63, and leaves the top two bits of the byte unused.
        /// </summary>
        AllGraphs = AnimationGraph | ConditionRule | Conduit | State | StateMachine | EventGraph,
    }
}
