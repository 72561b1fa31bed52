using System.Windows;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData
{
    /// <summary>
    /// The load cell data screen: the file is chosen as on the base screen of these balances.
    /// </summary>
    public partial class LoadCellDataActivityView : ActivityView
    {
        public LoadCellDataActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog { Multiselect = false, DefaultExt = ".xml", Filter = "XML documents (.xml)|*.xml;*.txt;" };
            if (openFileDialog.ShowDialog() == true)
            {
                ((LoadCellDataActivityViewModel)DataContext).FileName = openFileDialog.FileName;
            }
        }
    }
}
