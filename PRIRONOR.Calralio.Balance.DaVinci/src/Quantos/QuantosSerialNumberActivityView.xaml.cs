namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Interaction logic for QuantosSerialNumberActivityView.xaml
    /// </summary>
    public partial class QuantosSerialNumberActivityView
    {
        /// <summary>
        /// Code-behind only wires up the XAML; bindings go to QuantosSerialNumberActivityViewModel.
        /// </summary>
        public QuantosSerialNumberActivityView()
        {
            InitializeComponent();
        }
    }
}
