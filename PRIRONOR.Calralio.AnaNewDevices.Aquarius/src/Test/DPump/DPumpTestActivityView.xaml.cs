/*
 * Code-behind for the DPump test WPF view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump
{
    /// <summary>
    /// Interaction logic for DPumpTestActivityView.xaml
    /// </summary>
    public partial class DPumpTestActivityView : UserControl
    {
        #region Constructor

        public DPumpTestActivityView()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
