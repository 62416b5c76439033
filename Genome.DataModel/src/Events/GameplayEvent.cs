/*
 * Incoming gameplay event with a shared None sentinel. IsNone checks reference identity, so a
 * loaded event with an empty id is not None.
 */
using System;

namespace Genome.DataModel.Events
{
    public sealed class GameplayEvent : IncomingEvent
    {
        #region Статические поля

        public static readonly GameplayEvent None = new GameplayEvent { Id = Guid.Empty, Name = "None" };

        #endregion

        #region Свойства

        public override bool IsNone => this == None;

        #endregion

        #region Методы

        #endregion
    }
}
