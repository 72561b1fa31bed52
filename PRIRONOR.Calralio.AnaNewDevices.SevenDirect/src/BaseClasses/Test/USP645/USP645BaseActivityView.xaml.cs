/*
 * Code-behind for the USP645 view; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.USP645
{
    public partial class USP645BaseActivityView
    {
        public USP645BaseActivityView()
        {
            InitializeComponent();
        }
    }
}
