using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Links
{
    /// <summary>
    /// Класс, описывающий исполняемую связь между нодами.
    /// </summary>
    public sealed class ExecLink : Connection
    {
        #region Методы

        #endregion

        #region Конструкторы

        public ExecLink(Graph graph) : base(graph)
        {}

        #endregion
    }
}
