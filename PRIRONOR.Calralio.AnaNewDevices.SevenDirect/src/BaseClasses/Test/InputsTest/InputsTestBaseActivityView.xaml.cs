/*
 * Code-behind whose three click handlers each let the user pick one XML file and store the choice
 * in the view model. The handlers differ only in slot. Handler one uses FileSignature1 and writes
 * FileName and FullFileName, and handlers two and three use the matching numbered properties. Each
 * access casts DataContext to InputsTestBaseActivityViewModel, so the view must be bound to that
 * type or a click throws InvalidCastException. Every dialog starts in the config data folder and
 * allows one file.
 */
using System.Windows.Controls;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest
{
    public partial class InputsTestBaseActivityView : ActivityView
    {
        /// <summary>
        /// Starting folder for all three dialogs. It is read when the view is created and no
        /// handler changes it.
        /// </summary>
        private string _path = CommonBaseConstants.ConfigDataPath;

        public InputsTestBaseActivityView()
        {
            InitializeComponent();
        }

        private void OnOpenDialogClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The signature becomes the pattern after the bar in the filter. For example, a
            // signature of *.xml gives "XML documents (.xml)|*.xml", which lists only matching
            // files.
            var openFileDialog1 = new OpenFileDialog
                {
                    Multiselect = false,
                    DefaultExt = ".xml",
                    InitialDirectory = _path,
                    Filter = string.Format("XML documents (.xml)|{0}", ((InputsTestBaseActivityViewModel)DataContext).FileSignature1)
                };

            var result = openFileDialog1.ShowDialog();
            // ShowDialog returns a nullable bool that is true only when a file was accepted. On
            // cancel the view model keeps its earlier file names. SafeFileName is the bare name,
            // and FileName is the full path.
            if (result == true)
            {
                ((InputsTestBaseActivityViewModel)DataContext).FileName = openFileDialog1.SafeFileName;
                ((InputsTestBaseActivityViewModel)DataContext).FullFileName = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Second slot: filters by FileSignature2 and writes FileName2 and FullFileName2, otherwise
        /// the same as the first handler.
        /// </summary>
        private void OnOpenDialogClicked2(object sender, System.Windows.RoutedEventArgs e)
        {
            var openFileDialog1 = new OpenFileDialog
                                      {
                                          Multiselect = false,
                                          DefaultExt = ".xml",
                                          InitialDirectory = _path,
                                          Filter = string.Format("XML documents (.xml)|{0}", ((InputsTestBaseActivityViewModel)DataContext).FileSignature2)
                                      };

            var result = openFileDialog1.ShowDialog();
            if (result == true)
            {
                ((InputsTestBaseActivityViewModel)DataContext).FileName2 = openFileDialog1.SafeFileName;
                ((InputsTestBaseActivityViewModel)DataContext).FullFileName2 = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Third slot: filters by FileSignature3 and writes FileName3 and FullFileName3.
        /// </summary>
        private void OnOpenDialogClicked3(object sender, System.Windows.RoutedEventArgs e)
        {
            var openFileDialog1 = new OpenFileDialog
                                      {
                                          Multiselect = false,
                                          DefaultExt = ".xml",
                                          InitialDirectory = _path,
                                          Filter = string.Format("XML documents (.xml)|{0}", ((InputsTestBaseActivityViewModel)DataContext).FileSignature3)
                                      };

            var result = openFileDialog1.ShowDialog();
            if (result == true)
            {
                ((InputsTestBaseActivityViewModel)DataContext).FileName3 = openFileDialog1.SafeFileName;
                ((InputsTestBaseActivityViewModel)DataContext).FullFileName3 = openFileDialog1.FileName;
            }
        }
    }
}
