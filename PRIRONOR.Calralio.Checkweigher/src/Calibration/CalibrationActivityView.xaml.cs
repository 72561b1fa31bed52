/*
 * Code-behind for the calibration view: two browse buttons open standard save and open dialogs
 * filtered to XML files. When the user confirms, each writes the chosen path into the view model's
 * export or import file property.
 */
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;

namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    public partial class CalibrationActivityView : ActivityView
    {
        public CalibrationActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBrowseExportLocation_OnClick(object sender, RoutedEventArgs e)
        {
            // The suggested file name comes from the current order's FileName.
            var dialog = new SaveFileDialog
            {
                FileName = ((CalibrationActivityViewModel) DataContext).Order.Order.FileName,
                DefaultExt = ".xml",
                Filter = "XML documents (.xml)|*.xml",
                InitialDirectory = @"c:\"
            };

            // ShowDialog returns a nullable bool, so comparing with true skips both cancel and a
            // null result, leaving the path unchanged.
            if (dialog.ShowDialog() == true)
                ((CalibrationActivityViewModel) DataContext).OrderExportFile = dialog.FileName;
        }

        private void ButtonBrowseImportLocation_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                Filter = "XML documents (.xml)|*.xml"
            };

            // The cast assumes DataContext is a CalibrationActivityViewModel and throws otherwise.
            if (dialog.ShowDialog() == true)
                ((CalibrationActivityViewModel) DataContext).ResultImportFile = dialog.FileName;
        }

        private void ActivityView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
