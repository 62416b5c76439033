/*
 * Lists item source kinds, numbered from one so zero matches none.
 */
using System.ComponentModel;

namespace EoCUI.TEAnalyzer.MVVM.Converters
{
    public enum EItemSource
    {
        Exploration = 1,
        WorldItem,
        Container,
        Character,
        Quest
    }
}
