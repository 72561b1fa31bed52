/*
 * Code-behind for the interface test view; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InterfaceTest
{
    public partial class InterfaceTestBaseActivityView
    {
        public InterfaceTestBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
