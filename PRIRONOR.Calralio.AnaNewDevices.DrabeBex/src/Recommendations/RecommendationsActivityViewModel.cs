/*
 * Adapts RecommendationsActivity for its view. It wraps each AttentionNeededPartsItem in an item
 * view model through a projected collection and keeps at least one row in the list by adding a
 * blank entry when the list is empty. The list holds at most 20 rows, and the last row cannot be
 * deleted. It listens to the activity so that a replaced list, for example after activation,
 * rebuilds the projection, and it forwards Remarks changes to the view. Proceed is enabled only
 * while neither this object nor any item view model has errors; it then calls Finish on the
 * activity.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;

using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations
{
    public class RecommendationsActivityViewModel : ValidatableObservableObject, IViewModel
    { 
        private readonly RecommendationsActivity _activity;

        public string Name
        {
            get { return _activity.Name; }
        }

        private AttentionNeededPartsGroup AttentionNeededParts
        {
            get { return _activity.AttentionNeededParts; }
        }

        public ProjectedObservableCollection<AttentionNeededPartsItemViewModel, AttentionNeededPartsItem>
            AttentionNeededPartsGroupItems { get; private set; }

        public DelegateCommand AddAttentionNeededPartCommand { get; }

        public DelegateCommand<string> DeleteAttentionNeededPartCommand { get; }

        public DelegateCommand ProceedCommand { get; }

        public bool ShowAddAttentionNeededParts
        {
            // True while the list holds fewer than 20 rows, so the add control disappears once the
            // limit is reached.
            get { return CanAddAttentionNeededPart() && AttentionNeededParts != null; }
        }

        public RecommendationsActivityViewModel(RecommendationsActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;

            AddAttentionNeededPartCommand = new DelegateCommand(AddAttentionNeededPart, CanAddAttentionNeededPart);
            DeleteAttentionNeededPartCommand =
                new DelegateCommand<string>(DeleteAttentionNeededPart, CanDeleteAttentionNeededPart);

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            // If the activity has not built its list yet, the projection stays null until the
            // activity raises AttentionNeededParts.
            if (AttentionNeededParts != null)
            {
                if (AttentionNeededParts.Items.Count > 0)
                {
                    foreach (var item in AttentionNeededParts.Items)
                    {
                        // Existing entries get the same handler that new rows get, so the rule
                        // that fills a missing field applies to all of them.
                        item.PropertyChanged += _attentionNeededPartsItem_PropertyChanged;
                    }
                }
                else
                {
                    // The blank row is added before the projection is built, so it appears as the
                    // first editable row.
                    AddAttentionNeededPart();
                }

                AttentionNeededPartsGroupItems
                    = new ProjectedObservableCollection<AttentionNeededPartsItemViewModel, AttentionNeededPartsItem>(
                        AttentionNeededParts.Items, AttentionNeededPartsItemFactory);
            }

            RegisterProperty<string>(_activity, nameof(Remarks));
            // This handler also covers the case where the list is created only after this
            // constructor has run.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called by the projected collection to wrap a part. It hooks ErrorsChanged so that
        /// Proceed is checked again whenever a row's errors change.
        /// </summary>
        private AttentionNeededPartsItemViewModel AttentionNeededPartsItemFactory(object arg)
        {
            var settingsItem = (AttentionNeededPartsItem)arg;
            var viewModel = new AttentionNeededPartsItemViewModel(settingsItem);
            viewModel.ErrorsChanged += ViewModel_ErrorsChanged;

            // A blank part name can change whether Proceed is allowed, so Proceed is checked again
            // as soon as such a row is wrapped.
            if (string.IsNullOrEmpty(settingsItem.PartName))
            {
                ProceedCommand.RaiseCanExecuteChanged();
            }

            return viewModel;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RecommendationsActivity.AttentionNeededParts))
            {
                // Repeats the constructor's setup for a new list: one blank row if the list is
                // empty, then a new projection. Both notifications are raised even when the list
                // is null.
                if (AttentionNeededParts != null)
                {
                    if (AttentionNeededParts.Items.Count == 0)
                    {
                        AddAttentionNeededPart();
                    }

                    AttentionNeededPartsGroupItems
                        = new ProjectedObservableCollection<AttentionNeededPartsItemViewModel, AttentionNeededPartsItem>(
                            AttentionNeededParts.Items, AttentionNeededPartsItemFactory);
                }

                RaisePropertyChanged(nameof(AttentionNeededPartsGroupItems));
                RaisePropertyChanged(nameof(ShowAddAttentionNeededParts));
            }

            // An empty property name signals that every property may have changed, so Remarks is
            // refreshed in that case too.
            if (e.PropertyName == nameof(RecommendationsActivity.Remarks) || e.PropertyName == string.Empty)
            {
                RaisePropertyChanged(nameof(Remarks));
            }
        }

        public string Remarks
        {
            get { return GetProperty<string>(nameof(Remarks)); }
            set
            {
                SetProperty(nameof(Remarks), value);
                RaisePropertyChanged(nameof(Remarks));
                // A new remark can change this object's errors, so the Proceed state is checked
                // again.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        #region IInstruction

        public Instruction Instruction
        {
            get { return new Instruction(DrabeBexText.RecommendationsInstruction); }
        }

        /// <summary>
        /// DelegateCommand takes a plain Action, so the awaited Finish is wrapped in an async void
        /// method.
        /// </summary>
        private async void Proceed()
        {
            await _activity.Finish();
        }

        private bool CanProceed()
        {
            // A null projection counts as a list with no row errors.
            return !HasErrors && !(AttentionNeededPartsGroupItems?.Any(item => item.HasErrors) ?? false);
        }

        public string ProceedLabel
        {
            get { return Text.Finish; }
        }

        #endregion IInstruction

        private void AddAttentionNeededPart()
        {
            // Each new row is subscribed just like the existing ones, so its missing field is also
            // filled.
            AttentionNeededParts.AddItem_Get().PropertyChanged +=
                _attentionNeededPartsItem_PropertyChanged;
            // Adding a row changes the row count, which both the add limit and the delete rule
            // depend on, so both commands and the visibility flag are refreshed.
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

            // With 19 rows another can be added; at 20 the command is disabled.
            return AttentionNeededParts.Items.Count < 20;
        }

        private void DeleteAttentionNeededPart(string id)
        {
            var attentionNeededPartsItems = AttentionNeededParts.Items;
            if (attentionNeededPartsItems != null)
            {
                // The row is found through its item view model by Id. Single throws if no row or
                // more than one row has that Id.
                var itemToDelete =
                    AttentionNeededPartsGroupItems.Single(i => i.Id == id).SettingsItem;
                // The handler is removed before the part leaves the list, so a removed part no
                // longer reaches this view model.
                itemToDelete.PropertyChanged -= _attentionNeededPartsItem_PropertyChanged;
                attentionNeededPartsItems.Remove(itemToDelete);
            }

            ProceedCommand.RaiseCanExecuteChanged();
            DeleteAttentionNeededPartCommand.RaiseCanExecuteChanged();
            AddAttentionNeededPartCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ShowAddAttentionNeededParts));
        }

        private bool CanDeleteAttentionNeededPart(string id)
        {
            // Deleting is allowed only while at least two rows exist, so the list never becomes
            // empty.
            return AttentionNeededParts.Items.Count > 1;
        }

        /// <summary>
        /// When one of the two fields of a row changes while the other is still null or empty, the
        /// other is set to an empty string through the row's view model. For example, choosing an
        /// action on a new row sets its part name to "".
        /// </summary>
        private void _attentionNeededPartsItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var updatedItem = (AttentionNeededPartsItem)sender;
            var viewModelItem = AttentionNeededPartsGroupItems
                .Single(i => i.SettingsItem == sender);

            switch (e.PropertyName)
            {
                case nameof(updatedItem.RecommendedAction):
                    if (string.IsNullOrEmpty(updatedItem.PartName))
                    {
                        viewModelItem.PartName = "";
                    }
                    break;
                case nameof(updatedItem.PartName):
                    if (string.IsNullOrEmpty(updatedItem.RecommendedAction))
                    {
                        viewModelItem.RecommendedAction = "";
                    }
                    break;
            }
        }
    }
}
