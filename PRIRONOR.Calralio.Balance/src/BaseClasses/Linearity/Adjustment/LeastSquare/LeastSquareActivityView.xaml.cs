/*
 * Code-behind that loads the linearization view's XAML and makes the view its own data context.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    public partial class LeastSquareActivityView : ActivityView
    {
        public LeastSquareActivityView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
