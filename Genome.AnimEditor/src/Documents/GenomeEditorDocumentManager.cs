/*
 * Provides one shared document manager, created in the static constructor and reached through
 * Instance; the private constructor blocks further instances.
 */
namespace Genome.AnimEditor.Documents
{
    class GenomeEditorDocumentManager : UiLibrary.Documents.DocumentManager
    {
        public static GenomeEditorDocumentManager Instance { get; private set; }

        static GenomeEditorDocumentManager()
        {
            Instance = new GenomeEditorDocumentManager();
        }

        private GenomeEditorDocumentManager()
        {
        }
    }
}
