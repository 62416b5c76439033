/*
 * Closes the generic CommonCollectionEditor over MSurfaceStatusDataList and adds no members of its
 * own.
 */
using System.Windows;
using EditorFramework.XceedTypeEditors;
using Xceed.Wpf.Toolkit;

namespace EoCPlugin
{
    public class SurfaceStatusDataListEditor : CommonCollectionEditor<MSurfaceStatusDataList>
    {
    }
}
