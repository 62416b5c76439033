/*
 * Outgoing send event with a shared None sentinel. IsNone checks reference identity, so another
 * instance with an empty id is not None.
 */
using System;

namespace Genome.DataModel.Events
{
    public sealed class SendEvent : OutgoingEvent
    {
        #region Статические поля

        public static readonly SendEvent None = new SendEvent { Id = Guid.Empty, Name = "None" };

        #endregion

        #region Свойства

        public override bool IsNone => this == None;

        #endregion

        #region Методы

        #endregion
    }
}
