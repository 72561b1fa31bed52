using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.ExecutorTester
{
    /// <summary>
    /// Interaction logic for ExecutorTesterActivityView.xaml
    /// </summary>
    public partial class ExecutorTesterActivityView
    {
        /// <summary>
        /// The constructor
        /// </summary>
        public ExecutorTesterActivityView()
        {
            // Loads the XAML-defined layout for the executor tester.
            InitializeComponent();
        }
    }
}
