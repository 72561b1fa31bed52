/*
 * Code-behind for the home activity view; its constructor only loads the XAML-defined layout.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using Style.Controls;

    public partial class HomeActivityView : ActivityView
    {
        #region Constructor

        public HomeActivityView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
