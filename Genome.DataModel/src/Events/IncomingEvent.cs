namespace Genome.DataModel.Events
{
    /// <summary>
    /// Класс, представляющий объект входящего события. Реакция на такое событие - переход с одной анимации на другую.
    /// </summary>
    public abstract class IncomingEvent : ParametrizedEvent
    {
        #region Конструкторы

        /// <summary>
        /// Incoming events lead from one animation to another.
        /// </summary>
        protected IncomingEvent()
        {}

        #endregion
    }
}
