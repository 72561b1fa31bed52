/*
 * Connects the restore view to its RestoreActivityViewModel. When the DataContext is set, it hands
 * the three backup lists to their controls, writes their headers with item counts and subscribes
 * to TargetDirectoryRequired. A folder picker then supplies either the restore target or the
 * import folder. Checking a radio button makes its item the selected one.
 */
using PRIRONOR.Calralio.Properties;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    /// <summary>
    /// Interaction logic for RestoreActivityView.xaml
    /// </summary>
    public partial class RestoreActivityView : Style.Controls.ActivityView
    {
        public RestoreActivityView()
        {
            InitializeComponent();
            DataContextChanged += RestoreActivityView_DataContextChanged;
        }

        private void RestoreActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A cleared DataContext is skipped. Any non-null value is cast to
            // RestoreActivityViewModel, and a different type throws.
            if (DataContext == null)
            {
                return;
            }

            ThisVisitControl.DataContext = ((RestoreActivityViewModel) DataContext).ThisVisit;
            LastVisitControl.DataContext = ((RestoreActivityViewModel) DataContext).LastVisit;
            EarlierControl.DataContext = ((RestoreActivityViewModel) DataContext).Earlier;

            // The counts are read once here, so each header shows the list size at the moment the
            // DataContext was set.
            VisitsLastSevenDays.Text = $"{PRIRONOR.Calralio.Properties.Text.VisitsLastSevenDays} ({((RestoreActivityViewModel) DataContext).ThisVisit.Count})";
            VisitsUpToLastOneYear.Text = $"{PRIRONOR.Calralio.Properties.Text.VisitsUpToLastOneYear} ({((RestoreActivityViewModel) DataContext).LastVisit.Count})";
            VisitsOlderThanOneYear.Text = $"{PRIRONOR.Calralio.Properties.Text.VisitsOlderThanOneYear} ({((RestoreActivityViewModel) DataContext).Earlier.Count})";

            ((RestoreActivityViewModel) DataContext).TargetDirectoryRequired += RestoreActivityView_TargetDirectoryRequired;
        }

        private void RestoreActivityView_TargetDirectoryRequired(object sender, TargetDirectoryEventArgs e)
        {
            var dialog = new CommonOpenFileDialog { IsFolderPicker = true };
            // If the picker is cancelled, RestoreToDirectory is not called and nothing is
            // restored.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                ((RestoreActivityViewModel)DataContext).RestoreToDirectory(dialog.FileName);
            }
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // Each radio button's DataContext is a RestoreItem. Selecting it updates
            // SelectedRestoreItem, which re-evaluates Proceed.
            var radioButton = (RadioButton) sender;
            ((RestoreActivityViewModel) DataContext).SelectedRestoreItem = (RestoreItem) radioButton.DataContext;
        }

        private void ButtonBrowseImportDirectory_OnClick(object sender, RoutedEventArgs e)
        {
            // The chosen folder becomes the view model's ExternalRestoreItem.
            var dialog = new CommonOpenFileDialog { IsFolderPicker = true };
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                ((RestoreActivityViewModel) DataContext).ImportDirectory(dialog.FileName);
            }
        }
    }
}
