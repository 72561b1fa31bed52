/*
 * Code-behind for the TORDEVIO external eccentricity test view; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Test.Eccentricity
{
    /// <summary>
    /// Interaction logic for ExternalEccentricityTestActivityView.xaml
    /// </summary>
    public partial class ExternalEccentricityTestActivityView : UserControl
    {
        public ExternalEccentricityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
