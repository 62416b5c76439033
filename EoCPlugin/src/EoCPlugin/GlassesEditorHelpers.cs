/*
 * Declares GlassesEditorHelpers, a public unsafe class with no members.
 */
namespace EoCPlugin
{
    public unsafe class GlassesEditorHelpers {
    }
}
