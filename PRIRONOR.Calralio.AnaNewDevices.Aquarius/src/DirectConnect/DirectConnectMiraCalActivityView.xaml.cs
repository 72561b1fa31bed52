/*
 * Code-behind for the MiraCal activity view. Its constructor only loads the XAML-defined
 * components.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    public partial class DirectConnectMiraCalActivityView : ActivityView
    {
        public DirectConnectMiraCalActivityView() : base()
        {
            InitializeComponent();
        }
    }
}
