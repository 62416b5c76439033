using BelraLor.Commands;
using GraphLibrary.Documents;

namespace GraphLibrary.Commands
{
    /// <summary>
    /// Steps back and forth through the graph navigation history of the document given as the
    /// command parameter; without a document the command is disabled.
    /// </summary>
    public static class NavigationCommands
    {
        public static DelegateCommand GoToPrevHistoryItemCommand { get; } =
            new DelegateCommand(parameter => ((GraphDocument)parameter).NavigationHistory.GoToPrev(), parameter => parameter is GraphDocument);

        public static DelegateCommand GoToNextHistoryItemCommand { get; } =
            new DelegateCommand(parameter => ((GraphDocument)parameter).NavigationHistory.GoToNext(), parameter => parameter is GraphDocument);
    }
}
