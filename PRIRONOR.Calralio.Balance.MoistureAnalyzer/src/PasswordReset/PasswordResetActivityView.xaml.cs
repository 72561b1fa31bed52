/*
 * Code-behind for a WPF view deriving from ActivityView, adding no behavior beyond loading its
 * XAML markup.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset
{
    /// <summary>
    /// Interaction logic for PasswordResetActivityView.xaml
    /// </summary>
    public partial class PasswordResetActivityView : ActivityView
    {
        public PasswordResetActivityView()
        {
            // Builds the XAML-defined element tree; without it, the view shows nothing.
            InitializeComponent();
        }
    }
}
