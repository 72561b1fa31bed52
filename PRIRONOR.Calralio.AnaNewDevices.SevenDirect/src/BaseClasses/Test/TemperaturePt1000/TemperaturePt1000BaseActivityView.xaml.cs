/*
 * Code-behind for the TemperaturePt1000 view; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.TemperaturePt1000
{
    public partial class TemperaturePt1000BaseActivityView
    {
        public TemperaturePt1000BaseActivityView()
        {
            InitializeComponent();
        }
    }
}
