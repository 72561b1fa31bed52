/*
 * Once the view has loaded, makes its window measure itself again with its current desired size,
 * but only when the view is the window's direct content.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for IdentificationRequestView.xaml
    /// </summary>
    public partial class IdentificationRequestView : UserControl
    {
        public IdentificationRequestView()
        {
            this.InitializeComponent();
            this.Loaded += this.IdentificationRequestView_Loaded;
        }

        private void IdentificationRequestView_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = this.Parent as Window;

            window?.Measure(window.DesiredSize);
        }
    }
}
