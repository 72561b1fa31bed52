/*
 * Code-behind for the serial-number inspection view; it only loads the layout defined in XAML
 * through InitializeComponent and holds no logic of its own.
 */
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Properties;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView : UserControl
    {
        #region Constructor

        public SerialNumberActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
