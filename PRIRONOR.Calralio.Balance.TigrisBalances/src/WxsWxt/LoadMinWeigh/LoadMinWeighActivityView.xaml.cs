/*
 * WPF user control code-behind; its constructor only loads the content declared in markup.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.LoadMinWeigh
{
    using System.Windows.Controls;

    public partial class LoadMinWeighActivityView : UserControl
    {
        public LoadMinWeighActivityView()
        {
            this.InitializeComponent();
        }
    }
}
