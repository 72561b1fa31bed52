/*
 * View model for editing the activity's replaced parts and remarks. The constructor builds the
 * add, delete and proceed commands, makes sure at least one row exists, and wraps the activity's
 * item list in a collection of item view models made by CreateItemViewModel. Every add or delete
 * goes through RefreshCommands, so the enabled state of all three commands and the add button's
 * visibility follow the new count. Error changes on the remarks or on any item re-check only the
 * proceed command.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts
{
    /// <summary>
    /// Edits the list of replaced parts: at least one row is shown, at most
    /// ReplacedPartsGroup.MaxItems rows can be added.
    /// </summary>
    public class WearAndSparePartsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly WearAndSparePartsActivity _activity;

        public WearAndSparePartsActivityViewModel(WearAndSparePartsActivity activity)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            AddReplacedPartCommand = new DelegateCommand(AddReplacedPart, CanAddReplacedPart);
            // Delete is enabled only while more than one row exists, so the last row can never be
            // removed: with one row the command is disabled.
            DeleteReplacedPartCommand = new DelegateCommand<string>(DeleteReplacedPart, id => _activity.ReplacedParts.Items.Count > 1);
            ProceedCommand = new DelegateCommand(async () => await _activity.Finish(), CanProceed);
            if (_activity.ReplacedParts != null)
            {
                if (_activity.ReplacedParts.Items.Count == 0)
                {
                    // This runs before the item collection is created, so the new empty row is
                    // already in the list that collection is built from.
                    AddReplacedPart();
                }
                ReplacedPartsGroupItems = new ProjectedObservableCollection<ReplacedPartsItemViewModel, ReplacedPartsItem>(
                    _activity.ReplacedParts.Items, item => CreateItemViewModel((ReplacedPartsItem)item));
            }
            RegisterProperty<string>(_activity, nameof(_activity.Remarks));
        }

        public string Name => _activity.Name;

        public ProjectedObservableCollection<ReplacedPartsItemViewModel, ReplacedPartsItem> ReplacedPartsGroupItems { get; }

        public DelegateCommand AddReplacedPartCommand { get; }

        public DelegateCommand<string> DeleteReplacedPartCommand { get; }

        public DelegateCommand ProceedCommand { get; }

        public bool ShowAddReplacedParts => CanAddReplacedPart();

        public string Remarks
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public Instruction Instruction => new Instruction(DrabeBexText.WearAndSparePartsInstruction);

        public string ProceedLabel => Calralio.Properties.Text.Finish;

        private ReplacedPartsItemViewModel CreateItemViewModel(ReplacedPartsItem item)
        {
            var itemViewModel = new ReplacedPartsItemViewModel(item);
            itemViewModel.ErrorsChanged += (sender, e) => ProceedCommand.RaiseCanExecuteChanged();
            return itemViewModel;
        }

        private bool CanProceed()
        {
            // The ?. makes a null item collection count as error-free, so proceeding then depends
            // only on the view model's own errors.
            return !HasErrors && ReplacedPartsGroupItems?.Any(item => item.HasErrors) != true;
        }

        private bool CanAddReplacedPart()
        {
            return _activity.ReplacedParts != null && _activity.ReplacedParts.Items.Count < ReplacedPartsGroup.MaxItems;
        }

        private void AddReplacedPart()
        {
            _activity.ReplacedParts.AddItem_Get();
            RefreshCommands();
        }

        private void DeleteReplacedPart(string id)
        {
            // Single throws if no row, or more than one row, carries the given id.
            _activity.ReplacedParts.Items.Remove(ReplacedPartsGroupItems.Single(item => item.Id == id).SettingsItem);
            RefreshCommands();
        }

        private void RefreshCommands()
        {
            AddReplacedPartCommand?.RaiseCanExecuteChanged();
            DeleteReplacedPartCommand?.RaiseCanExecuteChanged();
            ProceedCommand?.RaiseCanExecuteChanged();
            // ShowAddReplacedParts is computed, so its change has to be announced by hand.
            RaisePropertyChanged(nameof(ShowAddReplacedParts));
        }
    }
}
