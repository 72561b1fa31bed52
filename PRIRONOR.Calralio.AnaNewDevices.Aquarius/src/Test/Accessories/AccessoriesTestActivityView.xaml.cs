using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Accessories
{
    /// <summary>
    /// View for the accessories test
    /// </summary>
    public partial class AccessoriesTestActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessoriesTestActivityView" /> class.
        /// </summary>
        public AccessoriesTestActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
