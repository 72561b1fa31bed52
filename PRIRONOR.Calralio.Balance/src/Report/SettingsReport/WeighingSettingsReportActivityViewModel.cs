/*
 * Drives the weighing variant of a settings report, deriving what the UI shows and allows from the
 * activity's State and Mode. The activity's PropertyChanged reaches _activity_PropertyChanged,
 * which on a State change locks or unlocks certificate references and re-raises the state-derived
 * properties, on CertificateReferenceData rebuilds the certificate projection, and on Mode
 * switches the report. Three radio-button properties write the chosen Mode back into the activity.
 * CanProceed, ProceedLabel and Proceed together decide whether the main button is enabled, what it
 * reads, and whether it saves, exports or finishes. Certificate reference view models report error
 * changes back here, and a shared handler keeps the three fields of each reference in step.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class WeighingSettingsReportActivityViewModel : SettingsReportActivityViewModel
    {
        #region Fields

        /// <summary>
        /// Same object the base class exposes as Activity, held with its concrete type; the code
        /// reads State through either reference.
        /// </summary>
        private readonly WeighingSettingsReportActivity _activity;
        /// <summary>
        /// Backing fields for the three report-choice radio buttons; their setters also write the
        /// activity's Mode.
        /// </summary>
        private bool isAsFoundButtonChecked, isAsFoundAndAsLeftButtonChecked, isAsLeftButtonChecked;

        #endregion Fields

        #region Hook/UnHook

        /// <summary>
        /// Recomputed on every read by casting Activity; it can be null, which the Show, Can and
        /// Initialize members below check for.
        /// </summary>
        public CertificateReferenceGroup _certificateReferenceGroup
            => ((WeighingSettingsReportActivity) Activity).CertificateReferenceData;

        /// <summary>
        /// As-found values are never editable in this view model, whatever the state.
        /// </summary>
        public override bool CanEditAsFound => false;

        public override bool CanEditAsLeft
            => _activity.State == BalanceSettingsReportState.EditAsFound ||
               _activity.State == BalanceSettingsReportState.EditFinalAsLeft ||
               _activity.State == BalanceSettingsReportState.EditAsLeft;
        /// <summary>
        /// True in nine states; for example AwaitingAsFoundFile, AsLeftFileLoaded and ExportFailed
        /// hide the as-found data. Proceed also passes this value to ExportReport.
        /// </summary>
        public override bool ShowAsFound
               => _activity.State == BalanceSettingsReportState.EditModeNew ||
                  _activity.State == BalanceSettingsReportState.ModeResume ||
                  _activity.State == BalanceSettingsReportState.EditAsFound ||
                  _activity.State == BalanceSettingsReportState.AwaitingAsLeftFile ||
                  _activity.State == BalanceSettingsReportState.EditAsLeft ||
                  _activity.State == BalanceSettingsReportState.EditFinalAsLeft ||
                  _activity.State == BalanceSettingsReportState.ReportSaved ||
                  _activity.State == BalanceSettingsReportState.ExportingReport ||
                  _activity.State == BalanceSettingsReportState.ReadyToFinish;
        /// <summary>
        /// Narrower than ShowAsFound: EditModeNew, AwaitingAsLeftFile and ReportSaved show as-found
        /// values but not as-left ones.
        /// </summary>
        public override bool ShowAsLeft
               => _activity.State == BalanceSettingsReportState.ModeResume ||
                  _activity.State == BalanceSettingsReportState.EditAsFound ||
                  _activity.State == BalanceSettingsReportState.EditAsLeft ||
                  _activity.State == BalanceSettingsReportState.EditFinalAsLeft ||
                  _activity.State == BalanceSettingsReportState.ExportingReport ||
                  _activity.State == BalanceSettingsReportState.ReadyToFinish;
        /// <summary>
        /// Switching requires one of the two edit states and no errors on the view model, the
        /// editable items or the certificate references. It is re-raised when errors change and
        /// when Remarks is set.
        /// </summary>
        public override bool CanSwitchReport
               => (Activity.State == BalanceSettingsReportState.EditAsFound ||
                   Activity.State == BalanceSettingsReportState.EditAsLeft) &&
                  !HasErrors &&
                  (EditableItems == null || !EditableItemsHaveErrors()) &&
                  !CertificateReferenceHasErrors;
        /// <summary>
        /// In practice true only in EditModeNew; once State equals EditModeNew, the two inequality
        /// checks always hold.
        /// </summary>
        public bool CanEditAsFoundEnvironment
               => _activity.State == BalanceSettingsReportState.EditModeNew                   &&
                  _activity.State != BalanceSettingsReportState.ReportSaved                   &&
                  _activity.State != BalanceSettingsReportState.ReadyToFinish;

        /// <summary>
        /// True in EditAsFound, EditAsLeft and EditFinalAsLeft; the ReadyToFinish check can never
        /// fail once one of those three matches.
        /// </summary>
        public bool CanEditAsLeftEnvironment
               => (_activity.State == BalanceSettingsReportState.EditAsFound                 ||
                   Activity.State == BalanceSettingsReportState.EditAsLeft                   ||
                   _activity.State == BalanceSettingsReportState.EditFinalAsLeft)            &&
                  _activity.State != BalanceSettingsReportState.ReadyToFinish;

        public WeighingSettingsReportActivityViewModel(WeighingSettingsReportActivity activity,
            IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
            _activity = activity;

            // Prompt shown while the user must pick which data the report covers.
            AsLeftAsFoundFinalAsLeftInstruction =
                new Instruction(Properties.Text.ChooseWhichInformation);

            AddCertificateReferenceCommand =
                new DelegateCommand(AddCertificateReference, CanAddCertificateReference);
            DeleteCertificateReferenceCommand =
                new DelegateCommand<string>(DeleteCertificateReference, CanDeleteCertificateReference);

            // Registers Remarks with the base so that the Remarks property can read and write it
            // through GetProperty and SetProperty.
            RegisterProperty<string>(activity, "Remarks");

            // When the view model is built in EditFinalAsLeft, the combined button is preselected,
            // and its setter sets the activity's Mode to AsFoundAndAsLeft.
            if (Activity.State == BalanceSettingsReportState.EditFinalAsLeft)
            {
                IsAsFoundAndAsLeftButtonChecked = true;
            }
        }

        /// <summary>
        /// CanSwitchReport depends on HasErrors, so every error change also refreshes it.
        /// Certificate reference view models are hooked to this handler in their factory.
        /// </summary>
        protected override void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            base.ViewModel_ErrorsChanged(sender, e);
            RaisePropertyChanged("CanSwitchReport");
        }

        /// <summary>
        /// Runs when the activity reports a change of its Mode property.
        /// </summary>
        private void SwitchReport()
        {
            // Switch report
            _activity.SwitchReport();
        }

        #endregion Hook/UnHook

            /// <summary>
            /// In EditModeNew and ModeResume the specific prompt is used only when Mode matches the
            /// state; otherwise the base prompt applies. States not listed, such as Ready or
            /// AsLeftFileLoaded, get an empty instruction.
            /// </summary>
            public override Instruction Instruction
        {
            get
            {
                switch (Activity.State)
                {
                    case BalanceSettingsReportState.EditModeNew:
                        if (_activity.Mode != ReportMode.ModeNew)
                        {
                            return base.Instruction;
                        }

                        return new Instruction(Properties.Text.FillEnvironmentSaveSuspendContinue);

                    case BalanceSettingsReportState.ModeResume:
                        if (_activity.Mode != ReportMode.ModeResume)
                        {
                            return base.Instruction;
                        }
                        else
                        {
                            return
                                new Instruction(Properties.Text.SelectAsFoundonlyAsLeftonlyAsFoundandAsLeft);
                        }

                    case BalanceSettingsReportState.EditAsFound:
                    case BalanceSettingsReportState.EditAsLeft:
                    case BalanceSettingsReportState.EditFinalAsLeft:
                        return new Instruction(Properties.Text.SelectAsFoundonlyAsLeftonlyAsFoundandAsLeft);

                    case BalanceSettingsReportState.AwaitingAsFoundFile:
                    case BalanceSettingsReportState.AwaitingAsLeftFile:
                    case BalanceSettingsReportState.ReportSaved:
                    case BalanceSettingsReportState.ExportingReport:
                    case BalanceSettingsReportState.ExportFailed:
                    case BalanceSettingsReportState.UserHasNoRights:
                    case BalanceSettingsReportState.DeviceNotInDsm:
                    case BalanceSettingsReportState.ReadyToFinish:
                    case BalanceSettingsReportState.Finished:
                        return base.Instruction;

                    default:
                        return new Instruction("");
                }
            }
        }

        #region Remarks

        /// <summary>
        /// Besides storing the value, the setter re-raises CanSwitchReport and re-evaluates the
        /// proceed command, so the UI refreshes whenever the text changes.
        /// </summary>
        public string Remarks
        {
            get { return GetProperty<string>("Remarks"); }
            set
            {
                SetProperty("Remarks", value);
                RaisePropertyChanged("Remarks");
                RaisePropertyChanged("CanSwitchReport");
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Remarks

        #region Certificate reference items

        /// <summary>
        /// Used by the certificate projection to wrap each model item. Each wrapper's ErrorsChanged
        /// is routed to ViewModel_ErrorsChanged, so its errors feed CanSwitchReport. A reference
        /// with no certificate type also makes the proceed button re-check whether it may run.
        /// </summary>
        private CertificateReferenceItemViewModel CertificateReferenceItemFactory(object arg)
        {
            CertificateReferenceItem item = (CertificateReferenceItem)arg;
            CertificateReferenceItemViewModel viewModel = new CertificateReferenceItemViewModel(item, this);
            viewModel.ErrorsChanged += ViewModel_ErrorsChanged;

            if (string.IsNullOrEmpty(item.CertificateType))
            {
                ProceedCommand.RaiseCanExecuteChanged();
            }
            return viewModel;
        }

        /// <summary>
        /// The base handler runs first, then only State, CertificateReferenceData and Mode changes
        /// get extra work here.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base._activity_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "State":
                    // The three edit states unlock certificate references. AwaitingAsLeftFile,
                    // AsLeftFileLoaded, ReportSaved and every other unlisted state lock them and
                    // refresh the button, add-parameter and proceed bindings. ExportingReport and
                    // Finished match their own empty case, so they only get the shared refresh
                    // after the inner switch.
                    switch (Activity.State)
                    {
                        case BalanceSettingsReportState.EditFinalAsLeft:
                        case BalanceSettingsReportState.EditAsLeft:
                        case BalanceSettingsReportState.EditAsFound:
                            CertificateReferenceReadOnly(false);
                            RaisePropertyChanged("IsCertificateReferenceEditable");
                            RaisePropertyChanged("CertRefGroupItems");
                            RaisePropertyChanged("IsRemarksEditable");
                            RaisePropertyChanged("ShowAsFound");
                            RaisePropertyChanged("ShowAsLeft");
                            RaisePropertyChanged("CanEditAsFoundEnvironment");

                            // Initialize_EditableItems keeps an existing projection, so in
                            // EditFinalAsLeft this mainly builds it when it is still missing and
                            // re-raises EditableItems.
                            if (Activity.State == BalanceSettingsReportState.EditFinalAsLeft)
                            {
                                Initialize_EditableItems();
                            }
                           
                            break;

                        case BalanceSettingsReportState.AwaitingAsLeftFile:
                            CertificateReferenceReadOnly(true);
                            RaisePropertyChanged("IsCertificateReferenceEditable");
                            RaisePropertyChanged("IsRemarksEditable");
                            RaisePropertyChanged("IsAsFoundButtonEnabled");
                            RaisePropertyChanged("IsAsLeftButtonEnabled");
                            RaisePropertyChanged("IsAsFoundAndAsLeftButtonEnabled");
                            RaisePropertyChanged("CanEditAsFoundEnvironment");
                            RaisePropertyChanged("CanEditAsLeftEnvironment");
                            RaisePropertyChanged("ShowAddParameter");
                            AddParameterCommand.RaiseCanExecuteChanged();
                            ProceedCommand.RaiseCanExecuteChanged();

                            RaisePropertyChanged("ProceedLabel");
                            break;

                        case BalanceSettingsReportState.AsLeftFileLoaded:
                            CertificateReferenceReadOnly(true);
                            RaisePropertyChanged("IsCertificateReferenceEditable");
                            RaisePropertyChanged("IsRemarksEditable");
                            RaisePropertyChanged("IsAsFoundButtonEnabled");
                            RaisePropertyChanged("IsAsLeftButtonEnabled");
                            RaisePropertyChanged("IsAsFoundAndAsLeftButtonEnabled");
                            RaisePropertyChanged("CanEditAsFoundEnvironment");
                            RaisePropertyChanged("CanEditAsLeftEnvironment");
                            RaisePropertyChanged("ShowAddParameter");
                            AddParameterCommand.RaiseCanExecuteChanged();
                            ProceedCommand.RaiseCanExecuteChanged();

                            RaisePropertyChanged("ProceedLabel");
                            break;

                        case BalanceSettingsReportState.ReportSaved:
                        default:
                            CertificateReferenceReadOnly(true);
                            RaisePropertyChanged("IsCertificateReferenceEditable");
                            RaisePropertyChanged("IsRemarksEditable");
                            RaisePropertyChanged("IsAsFoundButtonEnabled");
                            RaisePropertyChanged("IsAsLeftButtonEnabled");
                            RaisePropertyChanged("IsAsFoundAndAsLeftButtonEnabled");
                            RaisePropertyChanged("CanEditAsFoundEnvironment");
                            RaisePropertyChanged("CanEditAsLeftEnvironment");
                            RaisePropertyChanged("ShowAddParameter");
                            AddParameterCommand.RaiseCanExecuteChanged();
                            ProceedCommand.RaiseCanExecuteChanged();

                            RaisePropertyChanged("ProceedLabel");
                            break;

                        case BalanceSettingsReportState.ExportingReport:
                        case BalanceSettingsReportState.Finished:
                            break;
                    }

                    // Runs for every State value, including ExportingReport and Finished, because
                    // add and delete availability depend on State.
                    AddCertificateReferenceCommand.RaiseCanExecuteChanged();
                    DeleteCertificateReferenceCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("ShowAddCertificateReference");
                    break;

                // A new certificate group replaces the projection entirely, so every binding to it
                // is refreshed.
                case "CertificateReferenceData":
                    InitializeCertRefGroupItems();
                    RaisePropertyChanged("CertRefGroupItems");
                    RaisePropertyChanged("ShowCertificateReference");
                    RaisePropertyChanged("ShowAddCertificateReference");
                    break;

                case "Mode":
                    SwitchReport();
                    break;
            }
        }

        /// <summary>
        /// The projection is created only once, over the first group marked IsEditable. If there is
        /// no editable group it stays as it was, and if Report is null it is cleared. The change is
        /// raised in every case.
        /// </summary>
        protected override void Initialize_EditableItems()
        {
            if (Report != null)
            {
                var editableGroup = Report.Groups.FirstOrDefault(g => g.IsEditable);
                if (editableGroup != null)
                {
                    if (EditableItems == null)
                    {
                        EditableItems = new ProjectedObservableCollection<SettingsItemViewModel, SettingsItem>(
                            editableGroup.Items, ItemFactory);
                    }
                }
            }
            else
            {
                EditableItems = null;
            }
            RaisePropertyChanged("EditableItems");
        }

        /// <summary>
        /// When the base finds no error, only the first item with HasErrors is inspected, and it
        /// counts only if it has errors on ValueAsFound. Callers check that EditableItems is not
        /// null before calling this.
        /// </summary>
        protected override bool EditableItemsHaveErrors()
        {
            bool hasErrors = base.EditableItemsHaveErrors();

            if (!hasErrors)
            {
                var testParameterSetting = EditableItems.FirstOrDefault(item => item.HasErrors);

                if (testParameterSetting != null)
                {
                    hasErrors =
                        testParameterSetting.GetErrors("ValueAsFound") != null;
                }
            }

            return hasErrors;
        }

        #endregion

        #region ProceedStuff

        /// <summary>
        /// returns true if adding of a parameter is possible
        /// </summary>
        protected override bool CanAddParameter()
        {
            // Adding is possible only in the three edit states and EditModeNew, and only while the
            // editable group holds fewer than 10 items without value options. Example: 12 items, 3
            // of them with options, gives 9 and allows adding; one more item gives 10 and blocks
            // it.
            switch (_activity.State)
            {
                case BalanceSettingsReportState.EditAsFound:
                case BalanceSettingsReportState.EditAsLeft:
                case BalanceSettingsReportState.EditFinalAsLeft:
                case BalanceSettingsReportState.EditModeNew:


                    SettingsGroup group = Report.Groups.FirstOrDefault(g => g.IsEditable);
                    if (group != null)
                    {

                        //Only user editable getX, manifestations are counted
                        int getXWithValueOptionsCount = group.Items.Count(item =>
                            item.ValueOptions != null &&
                            item.ValueOptions.Any());


                        return ((group.Items.Count - getXWithValueOptionsCount) < 10);
                    }
                    return false;
                default:
                    return false;

            }
        }

        /// <summary>
        /// returns true if deleting the parameter with the given id is possible
        /// </summary>
        public override bool CanDeleteParameter(string id)
        {
            // In EditFinalAsLeft only items without an as-found value can go. Single throws when
            // the id matches no item or several items, and that exception gives false.
            switch (_activity.State)
            {
                case BalanceSettingsReportState.EditAsFound:
                case BalanceSettingsReportState.EditAsLeft:
                case BalanceSettingsReportState.EditModeNew:
                    return true;
                case BalanceSettingsReportState.EditFinalAsLeft:
                    try
                    {
                        return (EditableItems.Single(i => i.Id == id).ValueAsFound == null); // Only delete added parameters
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// All six listed states share one body. With no radio button checked and Mode neither
        /// ModeNew nor SaveDone, for example ModeResume, proceeding is blocked; otherwise the view
        /// model, the editable items and the certificate references must all be free of errors.
        /// </summary>
        protected override bool CanProceed()
        {
            switch (Activity.State)
            {
                case BalanceSettingsReportState.EditModeNew:

                case BalanceSettingsReportState.EditAsFound:
                case BalanceSettingsReportState.EditAsLeft:
                case BalanceSettingsReportState.ReportSaved:
                case BalanceSettingsReportState.EditFinalAsLeft:

                case BalanceSettingsReportState.ReadyToFinish:
                    if (IsAsFoundButtonChecked == false &&
                        IsAsFoundAndAsLeftButtonChecked == false &&
                        IsAsLeftButtonChecked == false &&
                        _activity.Mode != ReportMode.ModeNew &&
                        _activity.Mode != ReportMode.SaveDone)
                    {
                            return false;
                    }

                    return !HasErrors && (EditableItems == null || !EditableItemsHaveErrors()) &&
                           !CertificateReferenceHasErrors;

                default:
                    return base.CanProceed();
            }
        }

        /// <summary>
        /// Label follows State: Save while waiting for a file or in a new report, GenerateReport in
        /// Ready and the edit states, Suspend once saved, Finish in end states, and Next for any
        /// other state.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case BalanceSettingsReportState.AwaitingAsFoundFile:
                    case BalanceSettingsReportState.AwaitingAsLeftFile:
                    case BalanceSettingsReportState.EditModeNew:
                        return (PRIRONOR.Calralio.Properties.Text.Save);
                    case BalanceSettingsReportState.Ready:
                    case BalanceSettingsReportState.EditAsFound:
                    case BalanceSettingsReportState.EditAsLeft:
                    case BalanceSettingsReportState.EditFinalAsLeft:
                        return (PRIRONOR.Calralio.Properties.Text.GenerateReport);
                    case BalanceSettingsReportState.ReportSaved:
                        return (PRIRONOR.Calralio.Properties.Text.Suspend);
                    case BalanceSettingsReportState.UserHasNoRights:
                    case BalanceSettingsReportState.DeviceNotInDsm:
                    case BalanceSettingsReportState.ReadyToFinish:
                    case BalanceSettingsReportState.Finished:
                        return (PRIRONOR.Calralio.Properties.Text.Finish);
                    default:
                        return (PRIRONOR.Calralio.Properties.Text.Next);
                }
            }
        }

        /// <summary>
        /// Being async void, this method must catch its own exceptions, because the caller cannot
        /// observe them. A missing connection is published as an event, cancellations are dropped
        /// silently, and every other exception, including the ArgumentOutOfRangeException for an
        /// unlisted state, is logged.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case BalanceSettingsReportState.EditModeNew:
                        _activity.SaveReport();
                        break;

                    case BalanceSettingsReportState.EditAsFound:
                    case BalanceSettingsReportState.EditAsLeft:
                    case BalanceSettingsReportState.EditFinalAsLeft:
                        // In an edit state the Mode picks the action: ModeNew saves, and the four
                        // report modes export. Modes not listed here, such as None or SaveDone, do
                        // nothing.
                        switch (_activity.Mode)
                        {
                            case ReportMode.ModeNew:
                                _activity.SaveReport();
                                break;

                            case ReportMode.ModeResume:
                            case ReportMode.AsFound:
                            case ReportMode.AsLeft:
                            case ReportMode.AsFoundAndAsLeft:
                                await _activity.ExportReport(ShowAsFound);
                                break;
                        }

                        break;

                    case BalanceSettingsReportState.ReportSaved:
                    case BalanceSettingsReportState.UserHasNoRights:
                    case BalanceSettingsReportState.DeviceNotInDsm:
                    case BalanceSettingsReportState.ReadyToFinish:
                        _activity.Finish();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (ConnectionRequiredException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                if (!(ex is OperationCanceledException))
                {
                    Logger.Error(ex);
                }
            }
        }

        #endregion

        #region Certificate reference items

        /// <summary>
        /// View-model projection of the certificate reference items; it is null when the activity
        /// has no certificate group.
        /// </summary>
        public ProjectedObservableCollection<CertificateReferenceItemViewModel, CertificateReferenceItem>
            CertRefGroupItems
        { get; private set; }

        /// <summary>
        /// Hooks the shared field-sync handler to every existing model item before building the
        /// projection, and locks the new wrappers while waiting for the as-left file, since the
        /// State handler may have run before they existed.
        /// </summary>
        protected void InitializeCertRefGroupItems()
        {
            if (_certificateReferenceGroup == null)
            {
                CertRefGroupItems = null;
            }
            else
            {
                // subscribe to certificate property changes
                foreach (var certificateReference in _certificateReferenceGroup.Items)
                {
                    certificateReference.PropertyChanged += _certificateReferenceItem_PropertyChanged;
                }

                CertRefGroupItems = new ProjectedObservableCollection<CertificateReferenceItemViewModel, CertificateReferenceItem>(
                _certificateReferenceGroup.Items, CertificateReferenceItemFactory);

                if (Activity.State == BalanceSettingsReportState.AwaitingAsLeftFile)
                {
                    CertificateReferenceReadOnly(true);
                }
            }
        }

        #endregion

        #region AddCertificateReference

        public DelegateCommand AddCertificateReferenceCommand { get; }

        public DelegateCommand<string> DeleteCertificateReferenceCommand { get; }

        /// <summary>
        /// HasSettings comes from the base; both it and a certificate group are needed.
        /// </summary>
        public virtual bool ShowCertificateReference
        {
            get
            {
                return _certificateReferenceGroup != null && HasSettings;
            }
        }

        public virtual bool ShowAddCertificateReference
        {
            get { return CanAddCertificateReference() && ShowCertificateReference; }
        }

        /// <summary>
        /// False when there is no projection; otherwise true if any wrapped reference reports
        /// errors.
        /// </summary>
        public bool CertificateReferenceHasErrors => CertRefGroupItems?.Any(item2 => item2.HasErrors) ?? false;

        /// <summary>
        /// Same three states as CanEditAsLeft; it also gates deleting references.
        /// </summary>
        public virtual bool IsCertificateReferenceEditable
        {
            get
            {
                return _activity.State == BalanceSettingsReportState.EditAsFound ||
                       _activity.State == BalanceSettingsReportState.EditAsLeft ||
                       _activity.State == BalanceSettingsReportState.EditFinalAsLeft;
            }
        }

        /// <summary>
        /// Remarks stay editable in every state except ReportSaved and ReadyToFinish.
        /// </summary>
        public virtual bool IsRemarksEditable
        {
            get
            {
                return Activity.State != BalanceSettingsReportState.ReportSaved &&
                       Activity.State != BalanceSettingsReportState.ReadyToFinish;
            }
        }

        /// <summary>
        /// The item returned by AddItem_Get gets the same field-sync handler as existing items. The
        /// add command is re-evaluated because of the five-reference limit.
        /// </summary>
        private void AddCertificateReference()
        {
            _certificateReferenceGroup
                .AddItem_Get().PropertyChanged += _certificateReferenceItem_PropertyChanged;

            AddCertificateReferenceCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("ShowAddCertificateReference");
        }

        /// <summary>
        /// Only the three report modes allow adding, never in ReadyToFinish or Finished, and only
        /// while fewer than 5 references exist. Example: 4 references allow a fifth; at 5, adding
        /// is off.
        /// </summary>
        protected bool CanAddCertificateReference()
        {
            switch (_activity.Mode)
            {
                case ReportMode.AsFound:
                case ReportMode.AsLeft:
                case ReportMode.AsFoundAndAsLeft:
                    if (_activity.State == BalanceSettingsReportState.ReadyToFinish ||
                        _activity.State == BalanceSettingsReportState.Finished)
                        return false;

                    if (_certificateReferenceGroup == null)
                    {
                        return false;
                    }

                    return (_certificateReferenceGroup.Items.Count < 5);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Does nothing until the projection exists; otherwise it sets the same flag on every
        /// wrapper.
        /// </summary>
        protected void CertificateReferenceReadOnly(bool itemReadonly)
        {
            if (CertRefGroupItems == null)
            {
                return;
            }
            foreach (var item in CertRefGroupItems)
            {
                item.IsItemReadonly = itemReadonly;
            }
        }

        /// <summary>
        /// The wrapper is found by Id, and Single throws if none or several match. Its model item
        /// is unhooked from the sync handler and then removed from the model collection. The
        /// commands are refreshed because the count limits change.
        /// </summary>
        private void DeleteCertificateReference(string id)
        {
            var certificateReferenceItems = _certificateReferenceGroup.Items;

            if (certificateReferenceItems != null)
            {
                var itemToDelete = CertRefGroupItems.Single(i => i.Id == id).SettingsItem;
                itemToDelete.PropertyChanged -= _certificateReferenceItem_PropertyChanged;
                certificateReferenceItems.Remove(itemToDelete);
            }

            ProceedCommand.RaiseCanExecuteChanged();
            AddCertificateReferenceCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("ShowAddCertificateReference");
        }

        /// <summary>
        /// returns true if deleting the certificate reference with the given id is possible
        /// </summary>
        private bool CanDeleteCertificateReference(string id)
        {
            // References can only be deleted while they are editable, and the last one can never
            // be deleted, so at least one always remains.
            if (!IsCertificateReferenceEditable)
            {
                return false;
            }

            return _certificateReferenceGroup.Items.Count > 1;
        }

        /// <summary>
        /// Keeps the three fields of one reference in step. When one field changes, each of the
        /// other two that is null or empty on the model is set to an empty string through its view
        /// model. Example: setting CertificateType while CertificateId is null assigns "" to the
        /// wrapper's CertificateId.
        /// </summary>
        private void _certificateReferenceItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var certificateRef = (CertificateReferenceItem)sender;
            var editableItem = CertRefGroupItems.Single(i => i.SettingsItem == sender);

            switch (e.PropertyName)
            {
                case "CertificateType":
                    if (string.IsNullOrEmpty(certificateRef.CertificateId))
                    {
                        editableItem.CertificateId = "";
                    }
                    if (string.IsNullOrEmpty(certificateRef.ProfileUsed))
                    {
                        editableItem.ProfileUsed = "";
                    }

                    break;
                case "CertificateId":
                    if (string.IsNullOrEmpty(certificateRef.CertificateType))
                    {
                        editableItem.CertificateType = "";
                    }
                    if (string.IsNullOrEmpty(certificateRef.ProfileUsed))
                    {
                        editableItem.ProfileUsed = "";
                    }


                    break;
                case "ProfileUsed":
                    if (string.IsNullOrEmpty(certificateRef.CertificateType))
                    {
                        editableItem.CertificateType = "";
                    }
                    if (string.IsNullOrEmpty(certificateRef.CertificateId))
                    {
                        editableItem.CertificateId = "";
                    }


                    break;

            }
        }

        #endregion

        #region RadioButtons

        /// <summary>
        /// All three buttons share one rule: enabled once a report mode other than None, ModeNew or
        /// SaveDone is set, and not in ReadyToFinish.
        /// </summary>
        public bool IsAsFoundButtonEnabled
        {
            get
            {
                return _activity.Mode != ReportMode.None
                       && _activity.Mode != ReportMode.ModeNew
                       && _activity.Mode != ReportMode.SaveDone
                       && Activity.State != BalanceSettingsReportState.ReadyToFinish;
            }
        }
        public bool IsAsFoundAndAsLeftButtonEnabled
        {
            get
            {
                return _activity.Mode != ReportMode.None
                       && _activity.Mode != ReportMode.ModeNew
                       && _activity.Mode != ReportMode.SaveDone
                       && Activity.State != BalanceSettingsReportState.ReadyToFinish;
            }
        }
        public bool IsAsLeftButtonEnabled
        {
            get
            {
                return _activity.Mode != ReportMode.None
                       && _activity.Mode != ReportMode.ModeNew
                       && _activity.Mode != ReportMode.SaveDone
                       && Activity.State != BalanceSettingsReportState.ReadyToFinish;
            }
        }


        /// <summary>
        /// The change is raised only when the value differs, but Mode is written on every set.
        /// Checking selects AsFound. Unchecking falls back to ModeResume only when the other two
        /// buttons are also unchecked, so unchecking during a switch to another button leaves that
        /// button's Mode in place.
        /// </summary>
        public bool IsAsFoundButtonChecked
        {
            get { return isAsFoundButtonChecked; }

            set
            {
                if (isAsFoundButtonChecked != value)
                {
                    isAsFoundButtonChecked = value;
                    RaisePropertyChanged("IsAsFoundButtonChecked");
                }

                if (isAsFoundButtonChecked)
                {
                    _activity.Mode = ReportMode.AsFound;
                }
                else
                {
                    if (!IsAsFoundAndAsLeftButtonChecked && !IsAsLeftButtonChecked)
                    {
                        _activity.Mode = ReportMode.ModeResume;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as IsAsFoundButtonChecked: checking selects AsFoundAndAsLeft, and Mode
        /// returns to ModeResume only when no button is checked.
        /// </summary>
        public bool IsAsFoundAndAsLeftButtonChecked
        {
            get { return isAsFoundAndAsLeftButtonChecked; }

            set
            {
                if (isAsFoundAndAsLeftButtonChecked != value)
                {
                    isAsFoundAndAsLeftButtonChecked = value;
                    RaisePropertyChanged("IsAsFoundAndAsLeftButtonChecked");
                }

                if (isAsFoundAndAsLeftButtonChecked)
                {
                    _activity.Mode = ReportMode.AsFoundAndAsLeft;
                }
                else
                {
                    if (!IsAsFoundButtonChecked && !IsAsLeftButtonChecked)
                    {
                        _activity.Mode = ReportMode.ModeResume;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern: checking selects AsLeft, and unchecking resets Mode to ModeResume only if
        /// the other two are unchecked.
        /// </summary>
        public bool IsAsLeftButtonChecked
        {
            get { return isAsLeftButtonChecked; }

            set
            {
                if (isAsLeftButtonChecked != value)
                {
                    isAsLeftButtonChecked = value;
                    RaisePropertyChanged("IsAsLeftButtonChecked");
                }

                if (isAsLeftButtonChecked)
                {
                    _activity.Mode = ReportMode.AsLeft;
                }
                else
                {
                    if (!IsAsFoundAndAsLeftButtonChecked && !IsAsFoundButtonChecked)
                    {
                        _activity.Mode = ReportMode.ModeResume;
                    }
                }
            }
        }

        #endregion
    }
}
