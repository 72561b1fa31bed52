/*
 * Turns a settings report activity's State and Mode into what a screen shows, and turns the
 * technician's clicks back into calls on that activity. The activity's PropertyChanged drives
 * everything: a new Report rebuilds the editable rows, projected from the first editable group's
 * items, and a State or Mode change re-raises every computed property and requeries the commands.
 * Validation errors, both the view model's own and each row's, feed back into whether Proceed may
 * run. Proceed dispatches on State to save, switch, export or finish, and file names pass through
 * ChooseFile, which turns a rejected name into a property error. Nearly every member is virtual so
 * that families can change the rules.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// The screen of a settings report: the report's groups, the editable (technician-entered)
    /// settings, the file choice for file import, and the proceed button that saves, exports or
    /// finishes depending on the activity's State. Families refine what may be edited and shown.
    /// </summary>
    public class SettingsReportActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Static, so every instance of this view model and of its families logs through one
        /// logger.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Protected so that families can publish their own events; Proceed uses it to announce
        /// that a connection is needed.
        /// </summary>
        protected readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// Backing field of EditableItems; it is null while the report has no editable group.
        /// </summary>
        private ProjectedObservableCollection<SettingsItemViewModel, SettingsItem> _editableItems;

        /// <summary>
        /// All three arguments are required; a null one throws before any handler is attached.
        /// </summary>
        public SettingsReportActivityViewModel(SettingsReportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            MediaManager = mediaManager ?? throw new ArgumentNullException(nameof(mediaManager));
            _eventNotifier = eventNotifier ?? throw new ArgumentNullException(nameof(eventNotifier));

            // The delegates are only called later, so a family's overrides may use the fields its
            // own constructor sets.
            ProceedCommand = new DelegateCommand(() => Proceed(), () => CanProceed());
            // AddParameter is passed as a method group, but the can-execute check is wrapped in a
            // lambda so that it is evaluated on each query.
            AddParameterCommand = new DelegateCommand(AddParameter, () => CanAddParameter());
            DeleteParameterCommand = new DelegateCommand<string>(DeleteParameter, id => CanDeleteParameter(id));
            OpenSopCommand = new DelegateCommand(() => OpenSop());
            // Built once and reused by Instruction in the ModeResume state; families may replace
            // it through the protected setter.
            AsLeftAsFoundFinalAsLeftInstruction = new Instruction(Text.SelectAsFoundonlyAsLeftonlyAsFoundandAsLeft);

            // Subscribing to the activity and to this object's own ErrorsChanged makes overrides
            // of both handlers run.
            Activity.PropertyChanged += (sender, e) => _activity_PropertyChanged(sender, e);
            ErrorsChanged += (sender, e) => ViewModel_ErrorsChanged(sender, e);
        }

        public SettingsReportActivity Activity { get; }

        protected IMediaManager MediaManager { get; }

        public string Name => Activity.Name;

        public SettingsReport Report => Activity.Report;

        /// <summary>
        /// The groups shown, in report order.
        /// </summary>
        public IEnumerable<SettingsGroup> Groups => Report?.Groups;

        /// <summary>
        /// False when there is no report, when its Groups is null, or when it has zero groups.
        /// </summary>
        public bool HasSettings => Report?.Groups != null && Report.Groups.Any();

        /// <summary>
        /// The settings of the report's editable group, which the technician fills in.
        /// </summary>
        public ProjectedObservableCollection<SettingsItemViewModel, SettingsItem> EditableItems
        {
            get { return _editableItems; }
            // Raising the change lets the view rebind when the collection object itself is
            // replaced, not just when its contents change.
            protected set
            {
                _editableItems = value;
                RaisePropertyChanged();
            }
        }

        #region Commands

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand AddParameterCommand { get; }

        public DelegateCommand<string> DeleteParameterCommand { get; }

        public DelegateCommand OpenSopCommand { get; }

        public Instruction AsLeftAsFoundFinalAsLeftInstruction { get; protected set; }

        #endregion

        #region Files

        /// <summary>
        /// The file the technician chose: the as-found file, or the as-left file once the activity
        /// waits for it (the view has one browse button). A file that is not valid shows as an
        /// error of this property.
        /// </summary>
        public string AsFoundFileName
        {
            get { return Activity.State == BalanceSettingsReportState.AwaitingAsLeftFile ? Activity.AsLeftFileName : Activity.AsFoundFileName; }
            set
            {
                // The State at the moment of the set decides which activity property receives the
                // name; the getter applies the same test, so the single browse box reads back what
                // it wrote.
                if (Activity.State == BalanceSettingsReportState.AwaitingAsLeftFile)
                {
                    ChooseFile(name => Activity.AsLeftFileName = name, value);
                }
                else
                {
                    ChooseFile(name => Activity.AsFoundFileName = name, value);
                }
            }
        }

        public string AsLeftFileName
        {
            get { return Activity.AsLeftFileName; }
            // Because ChooseFile takes the caller's name, errors from this setter land on
            // AsLeftFileName, and errors from the setter above land on AsFoundFileName.
            set { ChooseFile(name => Activity.AsLeftFileName = name, value); }
        }

        /// <summary>
        /// The activity's setter validates the name, and an ArgumentException from it becomes this
        /// property's error message. A successful set clears any earlier error. The property change
        /// is raised in both cases so that the view rereads the value, which stays at its old one
        /// when the setter threw. Any resulting error change reaches ViewModel_ErrorsChanged, which
        /// requeries ProceedCommand, and CanProceed refuses while HasErrors is true.
        /// </summary>
        private void ChooseFile(Action<string> choose, string fileName, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            try
            {
                choose(fileName);
                ClearError(propertyName);
            }
            catch (ArgumentException exception)
            {
                SetError(propertyName, exception.Message);
            }
            RaisePropertyChanged(propertyName);
        }

        #endregion

        #region What is shown

        /// <summary>
        /// As-found values are editable only while a new report is entered; in EditAsFound this
        /// base rule gives false.
        /// </summary>
        public virtual bool CanEditAsFound => Activity.State == BalanceSettingsReportState.EditModeNew;

        public virtual bool CanEditAsLeft => Activity.State == BalanceSettingsReportState.EditAsLeft || Activity.State == BalanceSettingsReportState.EditFinalAsLeft;

        public virtual bool ShowAsFound => Activity.Mode != ReportMode.AsLeft;

        /// <summary>
        /// A loaded as-left file shows the as-left column even when Mode alone would hide it, for
        /// example in an as-found-only report.
        /// </summary>
        public virtual bool ShowAsLeft => Activity.Mode == ReportMode.AsLeft || Activity.Mode == ReportMode.AsFoundAndAsLeft ||
                                          Activity.State == BalanceSettingsReportState.AsLeftFileLoaded;

        /// <summary>
        /// The base class offers no report switching.
        /// </summary>
        public virtual bool CanSwitchReport => false;

        /// <summary>
        /// Computed, so it has no change of its own; AddParameter, DeleteParameter and State
        /// changes raise it by name.
        /// </summary>
        public bool ShowAddParameter => CanAddParameter();

        public virtual Instruction Instruction
        {
            get
            {
                // A new Instruction is built on each read, except in ModeResume, which returns the
                // shared instance; any state not listed shows the wait text.
                switch (Activity.State)
                {
                    case BalanceSettingsReportState.AwaitingAsFoundFile:
                    case BalanceSettingsReportState.AwaitingAsLeftFile:
                        return new Instruction(Text.ReportSelectImportInstruction);
                    case BalanceSettingsReportState.EditModeNew:
                        return new Instruction(Text.ReportAddInfoInstruction);
                    case BalanceSettingsReportState.ModeResume:
                        return AsLeftAsFoundFinalAsLeftInstruction;
                    case BalanceSettingsReportState.EditAsFound:
                    case BalanceSettingsReportState.EditAsLeft:
                    case BalanceSettingsReportState.EditFinalAsLeft:
                    case BalanceSettingsReportState.AsLeftFileLoaded:
                    case BalanceSettingsReportState.Loaded:
                        return new Instruction(Text.ClickGenerateReportToSendReportToDsm);
                    case BalanceSettingsReportState.ReportSaved:
                        return new Instruction(Text.ReportSavedInstruction);
                    case BalanceSettingsReportState.ExportingReport:
                        return new Instruction(Text.Exporting);
                    case BalanceSettingsReportState.ExportFailed:
                        // The four failure states below are marked for attention, unlike the rest.
                        return new Instruction(Text.ReportExportFailed, InstructionCharacter.Attention);
                    case BalanceSettingsReportState.LoadFailed:
                        return new Instruction(Text.ReportCreationFailed, InstructionCharacter.Attention);
                    case BalanceSettingsReportState.UserHasNoRights:
                        return new Instruction(Text.ReportUserRightsError, InstructionCharacter.Attention);
                    case BalanceSettingsReportState.DeviceNotInDsm:
                        return new Instruction(Text.ReportDeviceNotInDsmMessage, InstructionCharacter.Attention);
                    case BalanceSettingsReportState.ReadyToFinish:
                        return new Instruction(Text.ReportExportedClickFinishInstruction);
                    case BalanceSettingsReportState.Finished:
                        return new Instruction(Text.ReportExportedInstruction);
                    default:
                        return new Instruction(Text.PleaseWait);
                }
            }
        }

        #endregion

        #region Proceed

        public virtual string ProceedLabel
        {
            get
            {
                // The labels follow Proceed's branches: Save where the report is saved, Generate
                // report where it is exported, and Finish where Activity.Finish runs. ReportSaved
                // is labelled Suspend, yet Proceed still reaches Activity.Finish for it.
                // ModeResume and unlisted states read Next.
                switch (Activity.State)
                {
                    case BalanceSettingsReportState.EditModeNew:
                        return Calralio.Properties.Text.Save;
                    case BalanceSettingsReportState.EditAsFound:
                    case BalanceSettingsReportState.EditAsLeft:
                    case BalanceSettingsReportState.EditFinalAsLeft:
                    case BalanceSettingsReportState.AsLeftFileLoaded:
                    case BalanceSettingsReportState.Loaded:
                        return Calralio.Properties.Text.GenerateReport;
                    case BalanceSettingsReportState.ReportSaved:
                        return Calralio.Properties.Text.Suspend;
                    case BalanceSettingsReportState.ExportFailed:
                    case BalanceSettingsReportState.LoadFailed:
                    case BalanceSettingsReportState.UserHasNoRights:
                    case BalanceSettingsReportState.DeviceNotInDsm:
                    case BalanceSettingsReportState.ReadyToFinish:
                    case BalanceSettingsReportState.Finished:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        protected virtual bool CanProceed()
        {
            // In the edit states, Proceed needs no error on this object and no refused as-found
            // value among the rows. With no editable group (EditableItems is null), only HasErrors
            // counts. For example, in EditAsLeft a row whose ValueAsFound has an error makes this
            // false.
            switch (Activity.State)
            {
                case BalanceSettingsReportState.EditModeNew:
                case BalanceSettingsReportState.EditAsFound:
                case BalanceSettingsReportState.EditAsLeft:
                case BalanceSettingsReportState.EditFinalAsLeft:
                case BalanceSettingsReportState.AsLeftFileLoaded:
                    return !HasErrors && (EditableItems == null || !EditableItemsHaveErrors());
                case BalanceSettingsReportState.ModeResume:
                case BalanceSettingsReportState.ReportSaved:
                case BalanceSettingsReportState.ExportFailed:
                case BalanceSettingsReportState.LoadFailed:
                case BalanceSettingsReportState.UserHasNoRights:
                case BalanceSettingsReportState.DeviceNotInDsm:
                case BalanceSettingsReportState.ReadyToFinish:
                    return true;
                // States such as Loaded, AwaitingAsFoundFile, ExportingReport and Finished fall
                // here, so the button is disabled in them.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Saves a new report, goes on from a restored one with both as found and as left,
        /// exports an edited one, and finishes otherwise. Being async void, it catches everything:
        /// a missing connection is published, other failures are logged (the State tells the
        /// technician).
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                switch (Activity.State)
                {
                    case BalanceSettingsReportState.EditModeNew:
                        Activity.SaveReport();
                        break;
                    // Mode is set before SwitchReport so that the switch sees the combined mode.
                    case BalanceSettingsReportState.ModeResume:
                        Activity.Mode = ReportMode.AsFoundAndAsLeft;
                        Activity.SwitchReport();
                        break;
                    case BalanceSettingsReportState.EditAsFound:
                    case BalanceSettingsReportState.EditAsLeft:
                    case BalanceSettingsReportState.EditFinalAsLeft:
                    case BalanceSettingsReportState.AsLeftFileLoaded:
                        // ShowAsFound is false only in the as-left mode, so the export receives
                        // whether the as-found column is shown.
                        await Activity.ExportReport(ShowAsFound);
                        break;
                    default:
                        Activity.Finish();
                        break;
                }
            }
            catch (ConnectionRequiredException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception exception)
            {
                // Cancellation is swallowed without a log entry.
                if (!(exception is OperationCanceledException))
                {
                    Logger.Error(exception);
                }
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Null when there is no report, when Groups is null, or when no group is editable; only
        /// the first editable group is used, even if there are several.
        /// </summary>
        protected SettingsGroup EditableGroup => Report?.Groups?.FirstOrDefault(g => g.IsEditable);

        /// <summary>
        /// Receives each source item as object and casts it to SettingsItem. It subscribes to the
        /// row's ErrorsChanged so that a row's validation change requeries ProceedCommand.
        /// </summary>
        protected SettingsItemViewModel ItemFactory(object item)
        {
            var viewModel = new SettingsItemViewModel((SettingsItem)item, this);
            viewModel.ErrorsChanged += ViewModel_ErrorsChanged;
            return viewModel;
        }

        protected virtual void Initialize_EditableItems()
        {
            var group = EditableGroup;
            // AddParameter and DeleteParameter change group.Items, the source collection this
            // projection is built from, rather than EditableItems itself.
            EditableItems = group == null ? null : new ProjectedObservableCollection<SettingsItemViewModel, SettingsItem>(group.Items, ItemFactory);
        }

        /// <summary>
        /// An as-found value the item refuses; an as-left value that differs from the as-found one
        /// is only marked on its row (the error of ValueAsLeft).
        /// </summary>
        protected virtual bool EditableItemsHaveErrors() => EditableItems?.Any(item => item.GetErrors(nameof(SettingsItemViewModel.ValueAsFound)) != null) ?? false;

        /// <summary>
        /// Up to 10 parameters of the technician's own (those without value options) while the
        /// report is edited.
        /// </summary>
        protected virtual bool CanAddParameter()
        {
            switch (Activity.State)
            {
                case BalanceSettingsReportState.EditModeNew:
                case BalanceSettingsReportState.EditAsFound:
                case BalanceSettingsReportState.EditAsLeft:
                case BalanceSettingsReportState.EditFinalAsLeft:
                    var group = EditableGroup;
                    // Only items with null or empty ValueOptions count, and added parameters have
                    // none. With 9 such items this is true; after the 10th is added the count is
                    // 10 and it turns false. Items that carry options never use up the limit.
                    return group != null && group.Items.Count(item => item.ValueOptions == null || !item.ValueOptions.Any()) < 10;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A parameter of the technician's own, with its value in the column being edited.
        /// </summary>
        protected virtual void AddParameter()
        {
            var group = EditableGroup;
            if (group == null)
            {
                return;
            }

            // New and EditAsFound edit the as-found column; EditAsLeft and EditFinalAsLeft edit
            // the as-left one.
            bool asFound = Activity.State == BalanceSettingsReportState.EditModeNew || Activity.State == BalanceSettingsReportState.EditAsFound;
            // A fresh GUID keeps each added key distinct. The edited column starts as an empty
            // string and the other as null, so in EditAsLeft the row gets ValueAsFound null and
            // ValueAsLeft "".
            group.Items.Add(new SettingsItem
            {
                Key = Guid.NewGuid().ToString(),
                Label = string.Empty,
                IsEditable = true,
                ValueAsFound = asFound ? string.Empty : null,
                ValueAsLeft = asFound ? null : string.Empty,
            });
            // The count behind CanAddParameter changed, and the new empty row may carry an error,
            // so both commands and ShowAddParameter are refreshed.
            AddParameterCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ShowAddParameter));
        }

        public virtual bool CanDeleteParameter(string id)
        {
            switch (Activity.State)
            {
                case BalanceSettingsReportState.EditModeNew:
                case BalanceSettingsReportState.EditAsFound:
                case BalanceSettingsReportState.EditAsLeft:
                case BalanceSettingsReportState.EditFinalAsLeft:
                    // Only ids of current rows qualify, and only while the report is edited.
                    return EditableItems != null && EditableItems.Any(i => i.Id == id);
                default:
                    return false;
            }
        }

        protected virtual void DeleteParameter(string id)
        {
            // An unknown id removes nothing, but the refresh below still runs.
            var item = EditableItems?.FirstOrDefault(i => i.Id == id);
            if (item != null)
            {
                // The underlying SettingsItem is removed from the group; the row follows through
                // the projection.
                EditableGroup?.Items.Remove(item.SettingsItem);
            }
            AddParameterCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ShowAddParameter));
        }

        #endregion

        #region SOP

        protected virtual void OpenSop()
        {
        }

        /// <summary>
        /// In the base class there is no SOP: HasOpenSop is false and OpenSop does nothing.
        /// </summary>
        public virtual bool HasOpenSop => false;

        #endregion

        #region Change notification

        /// <summary>
        /// Handles both this object's ErrorsChanged and that of every row created by ItemFactory.
        /// </summary>
        protected virtual void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new report rebuilds the editable items; every State change refreshes what is shown.
        /// </summary>
        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SettingsReportActivity.Report):
                    // EditableItems is cleared before the rebuild, so it stays null when the new
                    // report has no editable group.
                    EditableItems = null;
                    Initialize_EditableItems();
                    RaisePropertyChanged(nameof(Report));
                    RaisePropertyChanged(nameof(Groups));
                    RaisePropertyChanged(nameof(HasSettings));
                    break;
                case nameof(SettingsReportActivity.State):
                // Mode is handled like State because ShowAsFound, ShowAsLeft and the labels depend
                // on it too.
                case nameof(SettingsReportActivity.Mode):
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanEditAsFound));
                    RaisePropertyChanged(nameof(CanEditAsLeft));
                    RaisePropertyChanged(nameof(ShowAsFound));
                    RaisePropertyChanged(nameof(ShowAsLeft));
                    RaisePropertyChanged(nameof(CanSwitchReport));
                    RaisePropertyChanged(nameof(ShowAddParameter));
                    // Raised because the State decides whether this property reads the as-found or
                    // the as-left file.
                    RaisePropertyChanged(nameof(AsFoundFileName));
                    ProceedCommand.RaiseCanExecuteChanged();
                    AddParameterCommand.RaiseCanExecuteChanged();
                    // All three commands are requeried, because each of their can-execute rules
                    // switches on State.
                    DeleteParameterCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        #endregion
    }
}
