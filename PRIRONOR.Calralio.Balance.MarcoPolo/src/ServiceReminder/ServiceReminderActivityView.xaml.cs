using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.ServiceReminder
{
    /// <summary>
    /// Interaction logic for ServiceReminderActivityView.xaml
    /// </summary>
    public partial class ServiceReminderActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceReminderActivityView"/> class.
        /// </summary>
        public ServiceReminderActivityView()
        {
            // Loads the XAML markup; it must run before any element of this view is accessed.
            InitializeComponent();
        }
    }
}
