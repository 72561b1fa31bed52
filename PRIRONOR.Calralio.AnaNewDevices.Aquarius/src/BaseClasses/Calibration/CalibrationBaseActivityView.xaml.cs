/*
 * Code-behind for the calibration activity view; its constructor only loads the XAML markup
 * through InitializeComponent, and all other behavior comes from the markup and the ActivityView
 * base.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System.Windows.Markup;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    /// <summary>
    /// Interaction logic for CalibrationBaseActivityView.xaml
    /// </summary>
    public partial class CalibrationBaseActivityView : ActivityView
    {
        public CalibrationBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
