using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    /// <summary>
    /// Interaction logic for HomeView
    /// </summary>
    public partial class HomeActivityView : ActivityView
    {
        /// <summary>
        /// The XAML declares only the ActivityView root, without content.
        /// </summary>
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
