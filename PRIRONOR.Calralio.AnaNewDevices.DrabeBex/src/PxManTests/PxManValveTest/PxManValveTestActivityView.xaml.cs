/*
 * Code-behind that loads the XAML and sets the view as its own DataContext, so bindings without an
 * explicit source resolve against the view.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManValveTest
{
    /// <summary>
    /// Interaction logic for PxManValveTestActivityView.xaml
    /// </summary>
    public partial class PxManValveTestActivityView : ActivityView
    {
        public PxManValveTestActivityView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
