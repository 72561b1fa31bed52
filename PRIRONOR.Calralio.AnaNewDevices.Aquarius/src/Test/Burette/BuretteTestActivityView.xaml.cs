/*
 * Code-behind for the burette test view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette
{
    /// <summary>
    /// Interaction logic for BuretteTestActivityView.xaml
    /// </summary>
    public partial class BuretteTestActivityView : UserControl
    {
        public BuretteTestActivityView()
        {
            InitializeComponent();
        }
    }
}
