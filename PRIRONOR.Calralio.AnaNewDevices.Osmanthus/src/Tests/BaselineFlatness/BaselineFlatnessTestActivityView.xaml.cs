/*
 * Code-behind for this view; the constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatness
{
    public partial class BaselineFlatnessTestActivityView : UserControl
    {
        public BaselineFlatnessTestActivityView()
        {
            this.InitializeComponent();
        }
    }
}
