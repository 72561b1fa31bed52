/*
 * Code-behind for the DaVinci settings report view. Its browse button lets the user pick a single
 * XML file and passes that path to the view model's AsFoundFileName property, whose setter builds
 * the as-found report.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    public partial class DaVinciBalanceSettingsReportActivityView : ActivityView
    {
        public DaVinciBalanceSettingsReportActivityView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A cancelled dialog leaves the current as-found file name unchanged.
        /// </summary>
        private void ButtonBrowseAsFound_OnClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog {Multiselect = false, DefaultExt = ".xml", Filter = "XML documents (.xml)|*.xml"};
            // ShowDialog returns a nullable bool, so comparing with true skips both a cancel and a
            // null result.
            if (openFileDialog.ShowDialog() == true)
            {
                // DataContext must be a DaVinciBalanceSettingsReportActivityViewModel, or this
                // cast throws InvalidCastException.
                var viewModel = (DaVinciBalanceSettingsReportActivityViewModel) DataContext;
                viewModel.AsFoundFileName = openFileDialog.FileName;
            }
        }
    }
}
