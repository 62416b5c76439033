using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Links
{
    /// <summary>
    /// Класс, описывающий исполняемую связь между нодами.
    /// </summary>
    public sealed partial class ExecLink : Link
    {
        #region Методы

        #endregion

        #region Конструкторы

        #endregion
    }
}
