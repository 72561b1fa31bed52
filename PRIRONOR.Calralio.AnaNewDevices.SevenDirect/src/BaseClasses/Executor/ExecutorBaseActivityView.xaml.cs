/*
 * Lets the user pick up to three XML files through open-file dialogs and writes each chosen name
 * and full path into the view model held in DataContext. The three click handlers follow the same
 * pattern and differ only in which FileSignature, FileName and FullFileName slot they use. Each
 * dialog starts in the config data folder. Nothing is written back when the user cancels.
 * DataContext must be an ExecutorBaseActivityViewModel, or the casts throw InvalidCastException.
 */
using Microsoft.Win32;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
    public partial class ExecutorBaseActivityView
    {
        /// <summary>
        /// Shared start folder for all three dialogs, taken from
        /// CommonBaseConstants.ConfigDataPath.
        /// </summary>
        private string _path = CommonBaseConstants.ConfigDataPath;

        /// <summary>
        ///     Opens the dialog for selecting the first file
        /// </summary>
        private void OnOpenDialogClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The view model's FileSignature1 is the pattern half of the filter pair, so the
            // dialog lists only files matching it. Multiselect is off, so only one file can be
            // chosen.
            OpenFileDialog openFileDialog1 = new OpenFileDialog
            { Multiselect = false, DefaultExt = ".xml", InitialDirectory = _path, Filter = $"XML documents (.xml)|{((ExecutorBaseActivityViewModel)DataContext).FileSignature1}",

            };

            // ShowDialog returns a nullable bool, and only an explicit true (OK) stores the
            // result. SafeFileName is the bare name; FileName is the full path.
            if (openFileDialog1.ShowDialog() == true)
            {
                ((ExecutorBaseActivityViewModel)DataContext).FileName = openFileDialog1.SafeFileName;
                ((ExecutorBaseActivityViewModel)DataContext).FullFileName = openFileDialog1.FileName;
            }
        }


        /// <summary>
        /// Second-file handler; same flow as the first, using FileSignature2, FileName2 and
        /// FullFileName2.
        /// </summary>
        private void OnOpenDialogClicked2(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog2 = new OpenFileDialog
            { Multiselect = false, DefaultExt = ".xml", InitialDirectory = _path, Filter = $"XML documents (.xml)|{((ExecutorBaseActivityViewModel)DataContext).FileSignature2}",

            };

            if (openFileDialog2.ShowDialog() == true)
            {
                ((ExecutorBaseActivityViewModel)DataContext).FileName2 = openFileDialog2.SafeFileName;
                ((ExecutorBaseActivityViewModel)DataContext).FullFileName2 = openFileDialog2.FileName;
            }
        }


        /// <summary>
        /// Third-file handler; same flow, using FileSignature3, FileName3 and FullFileName3.
        /// </summary>
        private void OnOpenDialogClicked3(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog3 = new OpenFileDialog
            { Multiselect = false, DefaultExt = ".xml", InitialDirectory = _path, Filter = $"XML documents (.xml)|{((ExecutorBaseActivityViewModel)DataContext).FileSignature3}",

            };

            if (openFileDialog3.ShowDialog() == true)
            {
                ((ExecutorBaseActivityViewModel)DataContext).FileName3 = openFileDialog3.SafeFileName;
                ((ExecutorBaseActivityViewModel)DataContext).FullFileName3 = openFileDialog3.FileName;
            }
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        public ExecutorBaseActivityView()
        {
            this.InitializeComponent();
        }
    }
}
