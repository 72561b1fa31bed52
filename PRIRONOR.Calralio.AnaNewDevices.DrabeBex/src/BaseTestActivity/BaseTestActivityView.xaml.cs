using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity
{
    /// <summary>
    /// The view of <see cref="BaseTestActivityViewModel"/>.
    /// </summary>
    public partial class BaseTestActivityView : ActivityView
    {
        public BaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
