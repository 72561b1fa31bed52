using System;
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.LoadData
{
    /// <summary>
    /// The PCBA data load screen: the file is chosen in a dialog and handed to the view model.
    /// </summary>
    public partial class LoadPcbaDataActivityView : ActivityView
    {
        private readonly string _path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Example Instruments\LARS III\Data\AnalogPcbDataFile");

        public LoadPcbaDataActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog { Multiselect = false, DefaultExt = ".xml", InitialDirectory = _path, Filter = "XML documents (.xml)|*.xml" };
            if (dlg.ShowDialog() == true)
            {
                ((LoadPcbaDataActivityViewModel)DataContext).FileName = dlg.FileName;
            }
        }
    }
}
