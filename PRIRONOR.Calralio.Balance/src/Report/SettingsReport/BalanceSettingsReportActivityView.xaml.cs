/*
 * Code-behind for the balance settings report view; its browse handler lets the user pick a single
 * XML file and hands the chosen path to the view model.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Interaction logic for BalanceSettingsReportActivityView.xaml
    /// </summary>
    public partial class BalanceSettingsReportActivityView : ActivityView
    {
        public BalanceSettingsReportActivityView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be a SettingsReportActivityViewModel, otherwise the cast throws.
        /// ShowDialog returns a nullable bool, so cancelling or closing the dialog leaves
        /// AsFoundFileName unchanged.
        /// </summary>
        private void ButtonBrowseAsFound_OnClick(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                Filter = "XML documents (.xml)|*.xml"
            };

            if (dlg.ShowDialog() == true)
            {
                ((SettingsReportActivityViewModel) DataContext).AsFoundFileName = dlg.FileName;
            }
        }
    }
}
