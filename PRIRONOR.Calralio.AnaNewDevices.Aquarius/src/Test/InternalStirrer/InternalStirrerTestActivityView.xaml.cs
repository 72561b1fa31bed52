using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.InternalStirrer
{
    /// <summary>
    /// View implementation of the internal stirrer
    /// </summary>
    public partial class InternalStirrerTestActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalStirrerTestActivityView"/> class.
        /// </summary>
        public InternalStirrerTestActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
