/*
 * Drives the calibration tool management screen by mirroring a ManageCalibrationToolsActivity. The
 * view binds to the function and tool type selections, the visibility flags, the instruction text
 * and the proceed button, and each of these is computed on read from the activity's State,
 * IsEditing and data list. When the activity raises a change to State, ActivityFunction,
 * CalibrationToolType or CalibrationToolsDataList, every derived property is re-raised and the
 * proceed command re-queries CanProceed. ProceedCommand goes through a local Proceed, which may
 * first ask the user whether an item with an already existing serial number should replace the
 * stored one. It then hands control to the activity's Proceed or Finish. The service manual
 * command and HasServiceManual both pass one fixed document key to the media manager.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
/// <summary>
/// View model for the calibration tool screen; ActivityFunction and CalibrationToolType are
/// registered against the activity, and all visibility, label and instruction values are derived
/// from the activity's state.
/// </summary>
public class ManageCalibrationToolsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Member

        /// <summary>
        /// Source of every State, IsEditing and data list value read in this class; the view model
        /// keeps no copy of that state, so each getter reflects the activity at the moment it is
        /// read.
        /// </summary>
        private readonly ManageCalibrationToolsActivity _activity;
        /// <summary>
        /// Used only for the service manual: opening it and checking whether it is available.
        /// </summary>
        private readonly IMediaManager _mediaManager;

        #endregion

        #region Properties

        public string Name { get { return _activity.Name; } }

        /// <summary>
        /// Document key passed to the media manager, both for opening the manual and for checking
        /// whether it exists.
        /// </summary>
        protected string ChecklistServiceManualNumber { get { return "CalibrationPreparationInstruction"; } }

        /// <summary>
        /// Created without a can-execute check, so the command stays enabled; the view can use
        /// HasServiceManual to decide whether to offer it.
        /// </summary>
        public DelegateCommand OpenServiceManualCommand { get; }
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Raised only from Proceed when the edited item's serial number already exists; the view
        /// answers it with an OK/Cancel dialog, and the callback carries the choice back.
        /// </summary>
        public InteractionRequest<IConfirmation> ExistingSerialNumberConfirmationRequest { get; }

        public CalibrationToolType CalibrationToolType
        {
            // Reads the value stored under the name that the constructor registers against the
            // activity.
            get { return GetProperty<CalibrationToolType>("CalibrationToolType"); }
            set
            {
                // The explicit change notification after SetProperty makes sure bindings on this
                // view model also hear about the new type.
                SetProperty("CalibrationToolType", value);
                RaisePropertyChanged("CalibrationToolType");
            }
        }

        public IEnumerable<CalibrationToolType> CalibrationToolTypeList
        {
           // A new list is built on every read; the order here is the order the tool types appear
           // in the selection.
           get { return new List<CalibrationToolType> { CalibrationToolType.ReferenceBurette10ML, CalibrationToolType.ReferenceBurette5ML, CalibrationToolType.ReferenceBurette2ML, CalibrationToolType.MultiMeter, CalibrationToolType.Micrometer, CalibrationToolType.MicrometerAdaptor, CalibrationToolType.ResistorBox}; }
        }

        public IEnumerable<CalibrationToolManagmentDataFunction> ActivityFunctionList
        {
            // None is not offered here, so once a function is picked the user can switch only
            // among these three.
            get { return new[] { CalibrationToolManagmentDataFunction.CreateNew, CalibrationToolManagmentDataFunction.Edit, CalibrationToolManagmentDataFunction.Delete }; }
        }

        public bool ShowActivityFunction
        {
            // True only while a function is being chosen; it turns false as soon as the activity's
            // Proceed moves State to LoadingSelectedItem.
            get { return _activity.State == ManageCalibrationToolsActivityState.SelectingFunction; }
        }

        public bool ShowCalibrationToolSelection
        {
            get
            {
                // The trailing check excludes only None, so the tool selection appears once any
                // function is chosen.
                return _activity.State == ManageCalibrationToolsActivityState.SelectingFunction && (ActivityFunction == CalibrationToolManagmentDataFunction.CreateNew || ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete);
            }
        }

        public bool ShowBuretteList
        {
            get
            {
                // Existing-item lists appear only for Edit and Delete while choosing a function;
                // CreateNew has no list to pick from.
                if(_activity.State == ManageCalibrationToolsActivityState.SelectingFunction)
                {
                    if(ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete)
                    {
                        // All three burette sizes share one list, so switching between them keeps
                        // the list shown. Example: Edit with ReferenceBurette5ML while
                        // SelectingFunction gives true, the same choice in Editing gives false,
                        // and CreateNew gives false in every state.
                        return CalibrationToolType == CalibrationToolType.ReferenceBurette10ML || CalibrationToolType == CalibrationToolType.ReferenceBurette5ML || CalibrationToolType == CalibrationToolType.ReferenceBurette2ML;
                    }
                }
                return false;
            }
        }

        public bool ShowBuretteSelectedItem
        {
             // Selected-item panels follow IsEditing rather than State, so they stay visible
             // through LoadingSelectedItem and disappear once saving starts.
             get { return _activity.IsEditing && (CalibrationToolType == CalibrationToolType.ReferenceBurette10ML || CalibrationToolType == CalibrationToolType.ReferenceBurette5ML || CalibrationToolType == CalibrationToolType.ReferenceBurette2ML); }
        }

        public bool ShowMultiMeterList
        {
            get
            {
                if (_activity.State == ManageCalibrationToolsActivityState.SelectingFunction)
                {
                    if (ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete)
                    {
                        // Follows the same rule as ShowBuretteList; each list flag matches
                        // different tool types, so at most one of the five is true at a time.
                        return CalibrationToolType == CalibrationToolType.MultiMeter;
                    }
                }
                return false;
            }
        }

        public bool ShowMultiMeterSelectedItem
        {
            // True from the moment the activity's Proceed sets IsEditing for CreateNew or Edit
            // until its Editing step clears it to save.
            get { return _activity.IsEditing && CalibrationToolType == CalibrationToolType.MultiMeter; }
        }

        public bool ShowMicrometerList
        {
            get
            {
                if (_activity.State == ManageCalibrationToolsActivityState.SelectingFunction)
                {
                    if (ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete)
                    {
                        return CalibrationToolType == CalibrationToolType.Micrometer;
                    }
                }
                return false;
            }
        }

        public bool ShowMicrometerSelectedItem
        {
            get { return _activity.IsEditing && CalibrationToolType == CalibrationToolType.Micrometer; }
        }

        public bool ShowMicrometerAdaptorList
        {
            get
            {
                if (_activity.State == ManageCalibrationToolsActivityState.SelectingFunction)
                {
                    if (ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete)
                    {
                        return CalibrationToolType == CalibrationToolType.MicrometerAdaptor;
                    }
                }
                return false;
            }
        }

        public bool ShowMicrometerAdaptorSelectedItem
        {
            get { return _activity.IsEditing && CalibrationToolType == CalibrationToolType.MicrometerAdaptor; }
        }


        public bool ShowResistorBoxList
        {
            get
            {
                if (_activity.State == ManageCalibrationToolsActivityState.SelectingFunction)
                {
                    if (ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete)
                    {
                        // Adding a tool type means adding a list flag and a selected-item flag
                        // here, cases in CanProceed and Instruction, and both flag names in
                        // Activity_PropertyChanged.
                        return CalibrationToolType == CalibrationToolType.ResistorBox;
                    }
                }
                return false;
            }
        }

        public bool ShowResistorBoxSelectedItem
        {
            // Like the other selected-item flags, this one follows IsEditing, so for Delete it
            // never turns true.
            get { return _activity.IsEditing && CalibrationToolType == CalibrationToolType.ResistorBox; }
        }

        public CalibrationToolManagmentDataFunction ActivityFunction
        {
            get { return GetProperty<CalibrationToolManagmentDataFunction>("ActivityFunction"); }
            set
            {
                // The explicit notification after SetProperty keeps bindings informed of changes
                // made from the view side as well.
                SetProperty("ActivityFunction", value);
                RaisePropertyChanged("ActivityFunction");
            }
        }

        /// <summary>
        /// In Editing and Loading, CreateNew and Edit show Save and Close; any other function shows
        /// Finish. States not listed, such as SelectingFunction, show Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch(_activity.State)
                {
                    case ManageCalibrationToolsActivityState.Editing:
                    case ManageCalibrationToolsActivityState.Loading:
                        // Example: Editing with Edit shows Save and Close, while Editing with
                        // Delete shows Finish.
                        return (ActivityFunction == CalibrationToolManagmentDataFunction.CreateNew || ActivityFunction == CalibrationToolManagmentDataFunction.Edit) ? CommonBaseClassesText.SaveAndClose : Text.Finish;
                    case ManageCalibrationToolsActivityState.Error:
                    case ManageCalibrationToolsActivityState.Finished:
                        return Text.Finish;
                    default:
                        // Reached for SelectingFunction, LoadingSelectedItem and Initializing,
                        // among others, so the first step reads Next.
                        return Text.Next;
                }
            }
        }

        /// <summary>
        /// Decides whether the proceed button is enabled; it is re-evaluated whenever
        /// Activity_PropertyChanged sees a relevant change.
        /// </summary>
        public bool CanProceed()
        {
            switch(_activity.State)
            {
                case ManageCalibrationToolsActivityState.Initializing:
                case ManageCalibrationToolsActivityState.LoadingSelectedItem:
                    // LoadingSelectedItem disables the button only between the activity setting
                    // that state and setting Editing or Finished.
                    return false;
                case ManageCalibrationToolsActivityState.SelectingFunction:
                    if (ActivityFunction == CalibrationToolManagmentDataFunction.CreateNew)
                    {
                        // CreateNew needs only a chosen function and no selected item; the tool
                        // type can still be changed before proceeding.
                        return true;
                    }
                    // Edit and Delete need an existing item of the chosen type to be selected
                    // first; with no type matched the case falls through to false.
                    if (ActivityFunction == CalibrationToolManagmentDataFunction.Edit || ActivityFunction == CalibrationToolManagmentDataFunction.Delete)
                    {
                        switch(CalibrationToolType)
                        {
                            case CalibrationToolType.ReferenceBurette10ML:
                            case CalibrationToolType.ReferenceBurette5ML:
                            case CalibrationToolType.ReferenceBurette2ML:
                                // The burette check takes the current type as an argument, while
                                // the other lists expose a single selection flag.
                                return BuretteDataList.IsBuretteSelected(CalibrationToolType);
                            case CalibrationToolType.MultiMeter:
                                return MultiMeterDataList.IsMultiMeterSelected;
                            case CalibrationToolType.Micrometer:
                                return MicrometerDataList.IsMicrometerSelected;
                            case CalibrationToolType.MicrometerAdaptor:
                                return MicrometerAdaptorDataList.IsMicrometerAdaptorSelected;
                            case CalibrationToolType.ResistorBox:
                                return ResistorBoxDataList.IsResistorBoxSelected;
                        }
                    }
                    // Reached for None, so the button stays disabled until a function is chosen.
                    break;
                // In Editing the button is enabled only while the selected item of the current
                // type has no validation error.
                case ManageCalibrationToolsActivityState.Editing:
                    switch(CalibrationToolType)
                    {
                        case CalibrationToolType.ReferenceBurette10ML:
                        case CalibrationToolType.ReferenceBurette5ML:
                        case CalibrationToolType.ReferenceBurette2ML:
                            // CanProceed is re-queried only from Activity_PropertyChanged, so a
                            // change of HasError enables the button only once it arrives under one
                            // of the four watched names.
                            return !SelectedBurette.HasError;
                        case CalibrationToolType.MultiMeter:
                            return !SelectedMultiMeter.HasError;
                        case CalibrationToolType.Micrometer:
                            return !SelectedMicrometer.HasError;
                        case CalibrationToolType.MicrometerAdaptor:
                            return !SelectedMicrometerAdaptor.HasError;
                        case CalibrationToolType.ResistorBox:
                            return !SelectedResistorBox.HasError;
                        default:
                            // When the tool type matches none of the cases, CreateNew and Edit can
                            // proceed and any other function cannot.
                            return ActivityFunction == CalibrationToolManagmentDataFunction.CreateNew || ActivityFunction == CalibrationToolManagmentDataFunction.Edit;
                    }
                case ManageCalibrationToolsActivityState.Loading:
                    return false;
                case ManageCalibrationToolsActivityState.Error:
                case ManageCalibrationToolsActivityState.Finished:
                    // Error and Finished keep the button enabled; in Finished, the activity's
                    // Proceed ends the task through Finish.
                    return true;
            }
            // States not listed above, and SelectingFunction with no function chosen, end here
            // with the button disabled.
            return false;
        }

        /// <summary>
        /// Step text shown to the user; it depends on State, then ActivityFunction, then for
        /// CreateNew on the tool type. Unhandled combinations yield an empty instruction.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case ManageCalibrationToolsActivityState.SelectingFunction:
                    // Loading shows the same text as SelectingFunction, based only on the chosen
                    // function.
                    case ManageCalibrationToolsActivityState.Loading:
                        switch (ActivityFunction)
                        {
                            case CalibrationToolManagmentDataFunction.None:
                                return new Instruction(CommonBaseClassesText.SelectFunctionInstruction);
                            case CalibrationToolManagmentDataFunction.CreateNew:
                                return new Instruction(AquariusText.SelectCalibrationToolInstruction);
                            case CalibrationToolManagmentDataFunction.Edit:
                                return new Instruction(AquariusText.EditCalibrationToolInstruction, AquariusText.ClickNextToEditTheFile);
                            case CalibrationToolManagmentDataFunction.Delete:
                                return new Instruction(AquariusText.DeleteCalibrationToolInstruction, AquariusText.ClickNextToDeleteData);
                            default:
                                return new Instruction(string.Empty);
                        }
                    case ManageCalibrationToolsActivityState.Error:
                        switch (ActivityFunction)
                        {
                            case CalibrationToolManagmentDataFunction.CreateNew:
                                return new Instruction(CommonBaseClassesText.FailedToSaveFile, InstructionCharacter.Error);
                            case CalibrationToolManagmentDataFunction.Edit:
                                // For Edit an error while IsEditing is true came from saving;
                                // otherwise it came from reading the item.
                                return new Instruction(_activity.IsEditing ? CommonBaseClassesText.FailedToSaveFile : CommonBaseClassesText.FailedToReadFile, InstructionCharacter.Error);
                            case CalibrationToolManagmentDataFunction.Delete:
                                return new Instruction(CommonBaseClassesText.FailedToDeleteFile, InstructionCharacter.Error);
                            default:
                                // Reached for None or any other function, where no specific
                                // operation can be named as failed.
                                return new Instruction(CommonBaseClassesText.FailedToLoad, InstructionCharacter.Error);
                        }               
                    case ManageCalibrationToolsActivityState.Finished:
                        switch(ActivityFunction)
                        {
                            case CalibrationToolManagmentDataFunction.Delete:
                            // In the activity's Proceed only Delete moves State to Finished, so
                            // this is the case that normally shows; other functions give an empty
                            // instruction.
                            return new Instruction(AquariusText.DataWasSuccessfullyDeleted, AquariusText.ClickFinishToCloseTask, InstructionCharacter.Success);
                            default:
                                return new Instruction(string.Empty);
                        }

                    case ManageCalibrationToolsActivityState.Editing:
                        switch (ActivityFunction)
                        {
                            case CalibrationToolManagmentDataFunction.CreateNew:
                                switch (CalibrationToolType)
                                {
                                    case CalibrationToolType.ReferenceBurette10ML:
                                    case CalibrationToolType.ReferenceBurette5ML:
                                    case CalibrationToolType.ReferenceBurette2ML:
                                        // The three burette sizes share one creation instruction.
                                        return new Instruction(AquariusText.CreateBuretteInstruction, AquariusText.ClickSaveAndClose);
                                    case CalibrationToolType.MultiMeter:
                                        return new Instruction(AquariusText.CreateMultiMeterInstruction, AquariusText.ClickSaveAndClose);
                                    
                                    case CalibrationToolType.Micrometer:
                                        return new Instruction(AquariusText.CreateMicrometerInstruction, AquariusText.ClickSaveAndClose);
                                    
                                    case CalibrationToolType.MicrometerAdaptor:
                                        return new Instruction(AquariusText.CreateMicrometerAdaptorInsturction, AquariusText.ClickSaveAndClose);
                                  
                                    case CalibrationToolType.ResistorBox:
                                        return new Instruction(AquariusText.CreateResistorBoxInstruction, AquariusText.ClickSaveAndClose);
                                    default:
                                        return new Instruction(string.Empty);
                                }
                            case CalibrationToolManagmentDataFunction.Edit:
                                // Edit uses one instruction for every tool type, whereas CreateNew
                                // varies by type.
                                return new Instruction(AquariusText.EditingCalibrationToolInstruction,
                                    AquariusText.ClickSaveAndCloseToSaveChangesAndClose);
                            default:
                                return new Instruction(string.Empty);
                        }
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// These pass-throughs read the activity's data list on every access, so they always show
        /// its current lists and selections.
        /// </summary>
        public BuretteDataList BuretteDataList { get { return _activity.CalibrationToolsDataList.BuretteDataList; } } 

        /// <summary>
        /// Read by CanProceed in Editing; it goes through the activity on each access, so a newly
        /// loaded item is seen without any extra notification.
        /// </summary>
        public BuretteData SelectedBurette { get { return _activity.CalibrationToolsDataList.BuretteDataList.SelectedBurette; } } 

        public MultiMeterDataList MultiMeterDataList { get { return _activity.CalibrationToolsDataList.MultiMeterDataList; } }

        public MultiMeterData SelectedMultiMeter { get { return _activity.CalibrationToolsDataList.MultiMeterDataList.SelectedMultiMeter; } }

        public MicrometerDataList MicrometerDataList { get { return _activity.CalibrationToolsDataList.MicrometerDataList; } }

        public MicrometerData SelectedMicrometer { get { return _activity.CalibrationToolsDataList.MicrometerDataList.SelectedMicrometer; } }

        public MicrometerAdaptorDataList MicrometerAdaptorDataList
        {
            get { return _activity.CalibrationToolsDataList.MicrometerAdaptorDataList; }
        }

        public MicrometerAdaptorData SelectedMicrometerAdaptor
        {
            get { return _activity.CalibrationToolsDataList.MicrometerAdaptorDataList.SelectedMicrometerAdaptor; }
        }

        public ResistorBoxDataList ResistorBoxDataList { get { return _activity.CalibrationToolsDataList.ResistorBoxDataList; } }

        public ResistorBoxData SelectedResistorBox { get { return _activity.CalibrationToolsDataList.ResistorBoxDataList.SelectedResistorBox; } }

        #endregion

        #region Constructor

        public ManageCalibrationToolsActivityViewModel(ManageCalibrationToolsActivity activity ,IMediaManager mediaManager)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // Registers the two selection properties by name with the activity; GetProperty and
            // SetProperty above use these same names.
            RegisterProperty<CalibrationToolManagmentDataFunction>(_activity, "ActivityFunction");
            RegisterProperty<CalibrationToolType>(_activity, "CalibrationToolType");
            ExistingSerialNumberConfirmationRequest = new InteractionRequest<IConfirmation>();
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            // CanProceed serves as the command's can-execute check, and Prism queries it again
            // only when RaiseCanExecuteChanged is called.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            // Subscribing here keeps the derived properties in step with the activity; the
            // activity holds a reference to this view model through the handler.
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        private void OpenServiceManual()
        {
            // Uses the same key as HasServiceManual, so the command and the availability check
            // refer to one document.
            _mediaManager.OpenDocument(ChecklistServiceManualNumber);
        }

        /// <summary>
        /// Queried on every read and never re-raised in this class, so the view sees a new answer
        /// only when it reads the property again.
        /// </summary>
        public bool HasServiceManual { get { return _mediaManager.IsDocumentAvailable(ChecklistServiceManualNumber); } }

        /// <summary>
        /// Any change to state, function, tool type or list contents re-raises every derived
        /// property and re-queries CanProceed, because each of them reads several of these inputs.
        /// </summary>
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names not listed are ignored. The shown IsEditing setter raises nothing, so its
            // effect on the selected-item flags reaches the view only through the State change
            // that follows it in the activity's Proceed.
            switch(e.PropertyName)
            {
                case "State":
                case "ActivityFunction":
                case "CalibrationToolType":
                case "CalibrationToolsDataList":
                    // Every derived property a view binds to must be named in this block, or that
                    // binding keeps its old value after the change.
                    ProceedCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("ShowActivityFunction");
                    RaisePropertyChanged("ShowCalibrationToolSelection");
                    RaisePropertyChanged("ShowBuretteList");
                    RaisePropertyChanged("ShowMultiMeterList");
                    RaisePropertyChanged("ShowMicrometerList");
                    RaisePropertyChanged("ShowMicrometerAdaptorList");
                    RaisePropertyChanged("ShowResistorBoxList");
                    RaisePropertyChanged("ShowBuretteSelectedItem");
                    RaisePropertyChanged("ShowMultiMeterSelectedItem");
                    RaisePropertyChanged("ShowMicrometerSelectedItem");
                    RaisePropertyChanged("ShowMicrometerAdaptorSelectedItem");
                    RaisePropertyChanged("ShowResistorBoxSelectedItem");
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// When an item being edited has a serial number that already exists, the user chooses:
        /// accept continues saving through the activity, cancel ends the activity without saving.
        /// </summary>
        private void Proceed()
        {
            // Only edits are checked: for Delete the activity sets IsEditing to false, so deleting
            // proceeds without a dialog.
            if(_activity.IsEditing && _activity.CalibrationToolsDataList.SelectedItemHasSameExistingSerialNumber)
            {
                // The user's choice is handled only in the callback; Proceed itself does nothing
                // more after raising the request.
                ExistingSerialNumberConfirmationRequest.Raise(
                    new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                    {
                        Title = AquariusText.SerialNumberAlreadExist,
                        Content = AquariusText.DoYouWantToReplaceExistingItem,
                        AcceptLabel = AquariusText.ReplaceOldCalibrationToolData,
                        CancelLabel = AquariusText.KeepOldCalibrationToolData
                    },
                    r =>
                    {
                        if (r.Confirmed)
                        {
                            // Accepting goes back into the activity in Editing, which clears
                            // IsEditing, saves and completes.
                            _activity.Proceed();
                        }
                        else
                        {
                            // Finish raises completion directly and skips the IsEditing reset and
                            // the Save call in the activity's Editing step.
                            _activity.Finish();
                        }
                    });
            }
            else
            {
               // With no serial number conflict, or outside editing, control goes straight to the
               // activity's state machine.
               _activity.Proceed();
            }
        }
        #endregion
    }
}
