/*
 * Code-behind for the activity's WPF view; it only loads the XAML markup.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Interaction logic for TransportPreparationActivityView.xaml
    /// </summary>
    public partial class TransportPreparationActivityView : ActivityView
    {
        public TransportPreparationActivityView()
        {
            InitializeComponent();
        }
    }
}
