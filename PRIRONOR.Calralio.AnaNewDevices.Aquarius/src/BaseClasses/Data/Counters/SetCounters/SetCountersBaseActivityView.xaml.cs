using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters
{
    /// <summary>
    /// Interaction logic for SetCountersBaseActivityView.xaml.
    /// </summary>
    public partial class SetCountersBaseActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetCountersBaseActivityView"/> class.
        /// </summary>
        public SetCountersBaseActivityView()
        {
            // Builds the empty UserControl declared in the XAML.
            InitializeComponent();
        }
    }
}
