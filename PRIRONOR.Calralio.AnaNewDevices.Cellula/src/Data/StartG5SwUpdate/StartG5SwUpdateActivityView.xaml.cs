/*
 * Code-behind for the firmware update view; it lets the user pick one .mender file and hands its
 * path to the data context.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.StartG5SwUpdate
{
  using System.Windows;
  using Microsoft.Win32;
  using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
  using PRIRONOR.Calralio.Logging;
  using PRIRONOR.Calralio.Properties;
  using PRIRONOR.Calralio.Style.Controls;
  using System;

    /// <summary>
    /// Interaction logic for StartG5SwUpdateActivityView
    /// </summary>
    public partial class StartG5SwUpdateActivityView
  {
    public StartG5SwUpdateActivityView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The dialog opens in the Downloads folder under the user's profile.
    /// </summary>
    private string _path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads";

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var op = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".mender",
                InitialDirectory = _path,
                Filter = "mender documents (.mender)|*.mender;"
            };
            // ShowDialog returns a nullable bool, so only an explicit true, meaning a file was
            // chosen, gets through; cancelling gives false.
            var result = op.ShowDialog();
            if (result == true)
            {
                // DataContext must be a StartG5SwUpdateActivityViewModel, because any other type
                // makes this cast throw InvalidCastException.
                var context = (StartG5SwUpdateActivityViewModel)DataContext;
                context.FileName = op.FileName;
            }
        }

    }
}
