using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.PowerSupply
{
    /// <summary>
    /// View implementation for the power supply test
    /// </summary>
    public partial class PowerSupplyTestActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyTestActivityView"/> class.
        /// </summary>
        public PowerSupplyTestActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
