/*
 * Code-behind for the view; the constructor only loads the XAML layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
    public partial class ModifyMultipleDataActivityView : ActivityView
    {
        public ModifyMultipleDataActivityView()
        {
            this.InitializeComponent();
        }
    }
}
