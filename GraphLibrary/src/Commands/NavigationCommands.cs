using BelraLor.Commands;
using GraphLibrary.Documents;

namespace GraphLibrary.Commands
{
    /// <summary>
    /// Steps back and forth through the graph navigation history of the document given as the
    /// command parameter; the command is disabled without a document or a history step
    /// in its direction.
    /// </summary>
    public static class NavigationCommands
    {
        public static DelegateCommand GoToPrevHistoryItemCommand { get; } =
            new DelegateCommand(parameter => ((GraphDocument)parameter).NavigationHistory.GoToPrev(),
                                parameter => (parameter as GraphDocument)?.NavigationHistory.HasPrev == true);

        public static DelegateCommand GoToNextHistoryItemCommand { get; } =
            new DelegateCommand(parameter => ((GraphDocument)parameter).NavigationHistory.GoToNext(),
                                parameter => (parameter as GraphDocument)?.NavigationHistory.HasNext == true);
    }
}
