namespace Genome.DataModel.Events
{
    /// <summary>
    /// Класс, представляющий объект исходящего события. Реакция Genome Engine на такое событие - вызов определённого юнитом метода.
    /// </summary>
    public abstract class OutgoingEvent : ParametrizedEvent
    {
        #region Конструкторы

        /// <summary>
        /// Outgoing events make the engine call a method the unit defines.
        /// </summary>
        protected OutgoingEvent()
        { }

        #endregion
    }
}
