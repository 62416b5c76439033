/*
 * Selects whether rotation pivots on each object's center (0) or on the selection's center (1).
 */
namespace AlnoTix
{
    public enum RotatePivot
    {
        ObjectCenter            = 0,
        SelectionCenter         = 1
    }
}
