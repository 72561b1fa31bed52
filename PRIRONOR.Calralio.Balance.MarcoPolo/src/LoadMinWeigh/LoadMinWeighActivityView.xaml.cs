/*
 * Code-behind whose constructor builds the visual tree declared in XAML through
 * InitializeComponent, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LoadMinWeigh
{
    /// <summary>
    /// Interaction logic for LoadMinWeighActivityView.xaml
    /// </summary>
    public partial class LoadMinWeighActivityView : ActivityView
    {
        public LoadMinWeighActivityView()
        {
            InitializeComponent();
        }
    }
}
