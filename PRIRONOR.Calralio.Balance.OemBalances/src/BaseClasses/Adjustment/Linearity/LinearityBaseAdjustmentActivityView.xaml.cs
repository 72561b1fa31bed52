namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using System.Windows;
    using System.Windows.Controls;
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// Interaction logic for LinearityBaseAdjustmentActivityView.xaml
    /// </summary>
    public partial class LinearityBaseAdjustmentActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinearityBaseAdjustmentActivityView"/> class.
        /// </summary>
        public LinearityBaseAdjustmentActivityView()
        {
            // The layout is an empty grid; all content comes from the base view.
            this.InitializeComponent();
        }
    }
}
