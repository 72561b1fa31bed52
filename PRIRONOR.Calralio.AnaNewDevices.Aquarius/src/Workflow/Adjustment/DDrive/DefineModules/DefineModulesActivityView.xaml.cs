using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules
{
    /// <summary>
    /// View of the define modules activity for the D-Drive Adjustment
    /// </summary>
    public partial class DefineModulesActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefineModulesActivityView"/> class.
        /// </summary>
        public DefineModulesActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
