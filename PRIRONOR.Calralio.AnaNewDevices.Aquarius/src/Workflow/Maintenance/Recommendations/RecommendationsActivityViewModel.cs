/*
 * Drives the recommendations view by exposing the activity's remarks and parts, with each part
 * model projected into an AttentionNeededPartsItemViewModel. It also offers add, delete and
 * proceed commands. The row list is built in the constructor and rebuilt whenever the activity
 * replaces its parts group. Each part model listed or added here gets a PropertyChanged handler
 * that keeps part name and recommended action validated together. An empty group gets a blank row,
 * the last row cannot be deleted, and Proceed is enabled only while neither the remarks nor any
 * row has errors.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Linq;

using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Recommendations
{
    public class RecommendationsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly RecommendationsActivity _activity;
        public string Name
        {
            get
            {
                return _activity.Name;
            }
        }
        /// <summary>
        /// Read through on each use so it reflects the activity's current group; its name matches
        /// the activity property, so nameof(AttentionNeededParts) equals the name in the activity's
        /// change notice.
        /// </summary>
        private AttentionNeededPartsGroup AttentionNeededParts
        {
            get
            {
                return _activity.AttentionNeededParts;
            }
        }
        /// <summary>
        /// Stays null until the activity has a parts group, and is replaced rather than updated
        /// when that group changes.
        /// </summary>
        public ProjectedObservableCollection<AttentionNeededPartsItemViewModel, AttentionNeededPartsItem> AttentionNeededPartsGroupItems { get; private set; }
        public DelegateCommand AddAttentionNeededPartCommand { get; }
        public DelegateCommand<string> DeleteAttentionNeededPartCommand { get; }
        public DelegateCommand ProceedCommand { get; }

        public bool ShowAddAttentionNeededParts => CanAddAttentionNeededPart() && AttentionNeededParts != null;

        public RecommendationsActivityViewModel(RecommendationsActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;

            AddAttentionNeededPartCommand = new DelegateCommand(AddAttentionNeededPart, CanAddAttentionNeededPart);
            DeleteAttentionNeededPartCommand = new DelegateCommand<string>(DeleteAttentionNeededPart, CanDeleteAttentionNeededPart);

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            // If the group is already filled, its items are subscribed; if it is empty, a blank
            // row is added before projecting; if it is null, the rows are built later in
            // _activity_PropertyChanged.
            var comp = AttentionNeededParts;

            if (comp != null)
            {
                if (comp.Items.Count > 0)
                {
                    foreach (var item in comp.Items)
                    {
                        item.PropertyChanged += _attentionNeededPartsItem_PropertyChanged;
                    }
                }
                else
                {
                    AddAttentionNeededPart();
                }

                AttentionNeededPartsGroupItems = new ProjectedObservableCollection<AttentionNeededPartsItemViewModel, AttentionNeededPartsItem>(comp.Items, AttentionNeededPartsItemFactory);

            }

            RegisterProperty<string>(_activity, "Remarks");

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Any row's error change can flip CanProceed, so the command is asked to re-query.
        /// </summary>
        private void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        private AttentionNeededPartsItemViewModel AttentionNeededPartsItemFactory(object arg)
        {
            var item = (AttentionNeededPartsItem)arg;
            var model = new AttentionNeededPartsItemViewModel(item);

            model.ErrorsChanged += ViewModel_ErrorsChanged;

            if (string.IsNullOrEmpty(item.PartName))
            {
                ProceedCommand.RaiseCanExecuteChanged();
            }

            return model;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires when OnActivateAsync assigns a new group; handlers are removed before being
            // added so an already subscribed item is not handled twice.
            if (e.PropertyName == nameof(AttentionNeededParts))
            {
                var comp = AttentionNeededParts;

                if (comp != null)
                {
                    if (comp.Items.Count == 0)
                    {
                        AddAttentionNeededPart();
                    }
                    else
                    {
                        foreach (var item in comp.Items)
                        {
                            item.PropertyChanged -= _attentionNeededPartsItem_PropertyChanged;
                            item.PropertyChanged += _attentionNeededPartsItem_PropertyChanged;
                        }
                    }

                    AttentionNeededPartsGroupItems = new ProjectedObservableCollection<AttentionNeededPartsItemViewModel, AttentionNeededPartsItem>(comp.Items, AttentionNeededPartsItemFactory);
                }

                RaisePropertyChanged(nameof(AttentionNeededPartsGroupItems));
                RaisePropertyChanged(nameof(ShowAddAttentionNeededParts));

            }

            // An empty property name means all properties changed, so Remarks is refreshed then as
            // well.
            if (e.PropertyName == nameof(Remarks) || e.PropertyName == string.Empty)
            {
                RaisePropertyChanged(nameof(Remarks));
            }


        }

        public string Remarks
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(Remarks));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public PRIRONOR.Calralio.Style.Controls.Instruction Instruction => new Style.Controls.Instruction(AquariusText.RecommendationsInstruction);

        private async void Proceed()
        {
            await _activity.Finish();
        }

        private bool CanProceed()
        {
            // A missing row list counts as no row errors, so only the remarks decide in that case.
            return !HasErrors && !(AttentionNeededPartsGroupItems?.Any(item => item.HasErrors)??false);
        }

        public string ProceedLabel => PRIRONOR.Calralio.Properties.Text.Finish;

        private void AddAttentionNeededPart()
        {
            AttentionNeededParts.AddItem_Get().PropertyChanged += _attentionNeededPartsItem_PropertyChanged;

            AddAttentionNeededPartCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ShowAddAttentionNeededParts));
            DeleteAttentionNeededPartCommand.RaiseCanExecuteChanged();
        }

        private bool CanAddAttentionNeededPart()
        {
            if (AttentionNeededParts == null)
            {
                return false;
            }

            // With MaxItems at 20, a group of 19 rows allows one more, while a group of 20
            // disables the command and hides the add button.
            return AttentionNeededParts.Items.Count < AttentionNeededPartsGroup.MaxItems;
        }

        private void DeleteAttentionNeededPart(string id)
        {
            var comp = AttentionNeededParts.Items;

            if (comp != null)
            {
                // Single throws if no row, or more than one row, has this id.
                var item = AttentionNeededPartsGroupItems.Single(i => i.Id == id).SettingsItem;

                item.PropertyChanged -= _attentionNeededPartsItem_PropertyChanged;

                comp.Remove(item);
            }

            ProceedCommand.RaiseCanExecuteChanged();
            DeleteAttentionNeededPartCommand.RaiseCanExecuteChanged();
            AddAttentionNeededPartCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ShowAddAttentionNeededParts));
        }

        private bool CanDeleteAttentionNeededPart(string id)
        {
            // Keeps the last row: with one row left, delete is disabled.
            return (AttentionNeededParts.Items.Count > 1);
        }

        private void _attentionNeededPartsItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var item = (AttentionNeededPartsItem)sender;
            var comp = AttentionNeededPartsGroupItems.Single(i => i.SettingsItem == sender);

            switch (e.PropertyName)
            {
                // When the action changes while the part name is empty, the empty part name is set
                // again through the row view model, so the partner field is set once more and can
                // report the both-or-neither rule too. The PartName case does the same for an
                // empty action.
                case nameof(AttentionNeededPartsItem.RecommendedAction):
                    if (string.IsNullOrEmpty(item.PartName))
                    {
                        comp.PartName = "";
                    }
                    break;
                case nameof(AttentionNeededPartsItem.PartName):
                    {
                        if (string.IsNullOrEmpty(item.RecommendedAction))
                        {
                            comp.RecommendedAction = "";
                        }
                    }
                    break;
            }
        }
    }
}
