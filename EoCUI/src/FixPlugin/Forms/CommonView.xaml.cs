/*
 * Code-behind for this view; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace EoCUI.FixPlugin.Forms
{
    public partial class CommonView : UserControl
    {
        public CommonView()
        {
            InitializeComponent();
        }
    }
}
