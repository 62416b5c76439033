namespace UiLibrary.Commands
{
    /// <summary>
    /// Command that does not mark its document as modified.
    /// </summary>
    public class InsignificantCommand : Command
    {
        public InsignificantCommand(string name, params Command[] commands)
            : base(name, false, commands)
        {
        }
    }
}
