using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ServiceDate
{
    /// <summary>
    /// The view of <see cref="ServiceDateActivityViewModel"/>.
    /// </summary>
    public partial class ServiceDateActivityView : ActivityView
    {
        public ServiceDateActivityView()
        {
            InitializeComponent();
        }
    }
}
