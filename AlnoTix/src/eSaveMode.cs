/*
 * Picks one of two save behaviours; each value carries nothing beyond its name.
 */
namespace AlnoTix
{
    public enum eSaveMode
    {
        ABORT_IF_ANY_FAIL,
        IGNORE_READONLY_FILES
    }
}
