/*
 * Code-behind for the PhMvInput view; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.PhMvInput
{
    public partial class PhMvInputBaseActivityView
    {
        public PhMvInputBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
