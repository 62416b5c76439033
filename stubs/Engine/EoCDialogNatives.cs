// Stand-in for the native half of the game's dialog editor support (global namespace): the
// variable manager, the game interface and the dual dialog listener the dialog game imports keep
// pointers to. The editor only keeps the pointers.
public struct EditorVariableManager
{
    private int m_Id;
}

public struct EoCEditorDialogGameInterface
{
    private int m_Id;
}

public struct DualDialogListener
{
    private int m_Id;
}
