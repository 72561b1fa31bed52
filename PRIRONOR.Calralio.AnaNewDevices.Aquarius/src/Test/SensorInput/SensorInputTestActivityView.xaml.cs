using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.SensorInput
{
    /// <summary>
    /// View implementation for the sensor input test
    /// </summary>
    public partial class SensorInputTestActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorInputTestActivityView"/> class.
        /// </summary>
        public SensorInputTestActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
