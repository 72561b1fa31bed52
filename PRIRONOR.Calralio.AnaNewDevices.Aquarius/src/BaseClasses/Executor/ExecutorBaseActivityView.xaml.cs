/*
 * Code-behind for the executor activity view, with up to three file pickers for reference files.
 * Each click handler opens an OpenFileDialog in the configuration data folder. The dialog filter
 * is built from the matching FileSignature of the view model, and a confirmed choice is written
 * back to that view model. The DataContext must be an ExecutorBaseActivityViewModel, otherwise the
 * casts throw InvalidCastException.
 */
using System.Windows;
using Microsoft.Win32;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// Interaction logic for ExecutorBaseActivityView.xaml.
    /// </summary>
    public partial class ExecutorBaseActivityView : ActivityView
    {
        /// <summary>
        /// Initial folder for all three dialogs, taken from CommonBaseConstants.ConfigDataPath.
        /// </summary>
        private readonly string _path = CommonBaseConstants.ConfigDataPath;

        /// <summary>
        /// Constructs a <see cref="ExecutorBaseActivityView"/>.
        /// </summary>
        public ExecutorBaseActivityView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills FileName with the bare file name from SafeFileName and FullFileName with the full
        /// path. The filter text after the bar uses FileSignature1 as the file pattern.
        /// </summary>
        private void OnOpenDialogClicked(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                InitialDirectory = _path,
                Filter = string.Format("XML documents (.xml)|{0}",
                    ((ExecutorBaseActivityViewModel)DataContext).FileSignature1)
            };

            // Show open file dialog box.
            bool? result = fileDialog.ShowDialog();
            // ShowDialog returns false or null when the user cancels, and the existing file names
            // are then left unchanged.
            if (result != null && (bool)result)
            {
                ((ExecutorBaseActivityViewModel)DataContext).FileName = fileDialog.SafeFileName;
                ((ExecutorBaseActivityViewModel)DataContext).FullFileName = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Same flow as the first picker, but it uses FileSignature2 and writes FileName2 and
        /// FullFileName2.
        /// </summary>
        private void OnOpenDialogClicked2(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                InitialDirectory = _path,
                Filter = string.Format("XML documents (.xml)|{0}",
                    ((ExecutorBaseActivityViewModel)DataContext).FileSignature2)
            };

            // Show open file dialog box.
            bool? result = fileDialog.ShowDialog();
            if (result != null && (bool)result)
            {
                ((ExecutorBaseActivityViewModel)DataContext).FileName2 = fileDialog.SafeFileName;
                ((ExecutorBaseActivityViewModel)DataContext).FullFileName2 = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Same flow for the third slot, using FileSignature3 and writing FileName3 and
        /// FullFileName3.
        /// </summary>
        private void OnOpenDialogClicked3(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                InitialDirectory = _path,
                Filter = string.Format("XML documents (.xml)|{0}",
                    ((ExecutorBaseActivityViewModel)DataContext).FileSignature3)
            };

            // Show open file dialog box.
            bool? result = fileDialog.ShowDialog();
            if (result != null && (bool)result)
            {
                ((ExecutorBaseActivityViewModel)DataContext).FileName3 = fileDialog.SafeFileName;
                ((ExecutorBaseActivityViewModel)DataContext).FullFileName3 = fileDialog.FileName;
            }
        }
    }
}
