/*
 * Code-behind for the authentication view; it only loads its XAML.
 */
namespace PRIRONOR.Calralio.Checkweigher.Authentication
{
    public partial class AuthenticationActivityView
    {
        public AuthenticationActivityView()
        {
            InitializeComponent();
        }
    }
}
