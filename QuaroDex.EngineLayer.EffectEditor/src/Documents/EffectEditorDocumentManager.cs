using UiLibrary.Documents;

namespace QuaroDex.EngineLayer.EffectEditor.Documents
{
    /// <summary>
    /// The one document manager of the effect editor.
    /// </summary>
    public sealed class EffectEditorDocumentManager : DocumentManager
    {
        public static EffectEditorDocumentManager Instance { get; } = new EffectEditorDocumentManager();

        private EffectEditorDocumentManager()
        {
        }
    }
}
