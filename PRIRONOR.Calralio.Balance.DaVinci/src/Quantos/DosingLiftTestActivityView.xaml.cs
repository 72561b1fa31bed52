namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Interaction logic for DosingLiftTestActivityView.xaml
    /// </summary>
    public partial class DosingLiftTestActivityView
    {
        /// <summary>
        /// Code-behind only wires up the XAML; keep logic in the view model so this stays a plain
        /// constructor.
        /// </summary>
        public DosingLiftTestActivityView()
        {
            InitializeComponent();
        }
    }
}
