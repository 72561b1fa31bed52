/*
 * Code-behind for the LAN connection activity view; the constructor only loads its XAML.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public partial class LanSicsConnectorActivityView : ActivityView
    {
        public LanSicsConnectorActivityView()
        {
            InitializeComponent();
        }
    }
}
