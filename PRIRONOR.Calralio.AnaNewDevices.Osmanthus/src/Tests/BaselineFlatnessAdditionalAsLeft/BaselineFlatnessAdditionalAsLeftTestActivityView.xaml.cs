/*
 * Code-behind for BaselineFlatnessAdditionalAsLeftTestActivityView; the constructor only loads its
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatnessAdditionalAsLeft
{
    public partial class BaselineFlatnessAdditionalAsLeftTestActivityView : UserControl
    {
        public BaselineFlatnessAdditionalAsLeftTestActivityView()
        {
            this.InitializeComponent();
        }
    }
}
