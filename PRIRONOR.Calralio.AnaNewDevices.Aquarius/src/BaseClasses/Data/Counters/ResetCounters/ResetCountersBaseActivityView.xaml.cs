using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.ResetCounters
{
    /// <summary>
    /// Interaction logic for ResetCountersBaseActivityView.xaml.
    /// </summary>
    public partial class ResetCountersBaseActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResetCountersBaseActivityView"/> class.
        /// </summary>
        public ResetCountersBaseActivityView()
        {
            // Builds the empty UserControl declared in the XAML.
            InitializeComponent();
        }
    }
}
