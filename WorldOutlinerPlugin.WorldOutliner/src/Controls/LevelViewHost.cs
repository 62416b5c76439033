/*
 * WinForms host that shows a WPF LevelView bound to a LevelViewModel built from a level document.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Controls
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Forms.Integration;

    using WorldOutlinerPlugin.WorldOutliner.Documents;
    using WorldOutlinerPlugin.WorldOutliner.MVVM.Views;
    using WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels;

    #endregion

    internal sealed class LevelViewHost : ElementHost
    {
        public LevelView View
        {
            // The cast holds while Child remains the LevelView set in the constructor.
            get { return (LevelView)Child; }
        }

        public LevelViewHost(LevelDocument doc)
        {
            if (doc == null) throw new ArgumentNullException("doc");

            var vm = new LevelViewModel(doc);
            // The view model is filled from the document before the view gets it as DataContext.
            vm.InitFromModel();
            Child = new LevelView { DataContext = vm };
        }
    }
}
