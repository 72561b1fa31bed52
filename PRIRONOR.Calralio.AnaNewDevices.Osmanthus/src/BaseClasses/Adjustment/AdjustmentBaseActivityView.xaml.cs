using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment
{
    /// <summary>
    /// Interaction logic for AdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class AdjustmentBaseActivityView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Constructor for AdjustmentBaseActivityView
        /// </summary>
        public AdjustmentBaseActivityView()
        {
            InitializeComponent();
        }
        #endregion Constructor
    }
}
