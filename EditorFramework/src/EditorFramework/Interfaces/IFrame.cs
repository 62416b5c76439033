/*
 * A frame exposes its window dimension as a WPF Size value.
 */
using System.Windows;

namespace EditorFramework.Interfaces
{
    public interface IFrame
    {
        Size WindowDimension { get; }
    }
}
