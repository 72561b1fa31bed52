/*
 * Code-behind for the PhTempNtc30kOhm view; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.PhTempNtc30kOhm
{
    public partial class PhTempNtc30kOhmBaseActivityView
    {
        public PhTempNtc30kOhmBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
