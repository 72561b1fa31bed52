using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.KfManTests
{
    /// <summary>
    /// The view of <see cref="KfManTestsActivityViewModel"/>.
    /// </summary>
    public partial class KfManTestsActivityView : ActivityView
    {
        public KfManTestsActivityView()
        {
            InitializeComponent();
        }
    }
}
