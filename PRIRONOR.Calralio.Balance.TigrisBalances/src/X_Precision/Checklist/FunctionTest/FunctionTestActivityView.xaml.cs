/*
 * Pairs a WPF user control, whose constructor loads its XAML layout, with a view model that passes
 * the function-test activity and media manager unchanged to the shared checklist function-test
 * view model.
 */
using PRIRONOR.Calralio.Record;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.Checklist.FunctionTest
{
    /// <summary>
    /// Interaction logic for FunctionTestActivityView.xaml
    /// </summary>
    public partial class FunctionTestActivityView : UserControl
    {
        public FunctionTestActivityView()
        {
            this.InitializeComponent();
        }
    }

    public class FunctionTestActivityViewModel : Calralio.Balance.TigrisBalances.Checklist.FunctionTest.FunctionTestActivityViewModel
    {
        public FunctionTestActivityViewModel(FunctionTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) { }
    }
}
