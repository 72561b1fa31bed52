/*
 * Code-behind for the interface tests activity view; the constructor only loads the XAML-defined
 * element tree.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests
{
    /// <summary>
    /// Interaction logic for InterfaceTestsActivityView.xaml
    /// </summary>
    public partial class InterfaceTestsActivityView : ActivityView
    {
        public InterfaceTestsActivityView()
        {
            InitializeComponent();
        }
    }
}
