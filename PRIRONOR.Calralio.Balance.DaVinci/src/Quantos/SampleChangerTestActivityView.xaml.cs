/*
 * Builds the view's component tree from its XAML markup and does nothing else.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    using Style.Controls;

    public partial class SampleChangerTestActivityView : ActivityView
    {
        public SampleChangerTestActivityView()
        {
            InitializeComponent();
        }
    }
}
