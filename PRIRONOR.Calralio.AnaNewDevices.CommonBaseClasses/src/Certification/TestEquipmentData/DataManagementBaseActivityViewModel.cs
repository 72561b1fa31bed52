/*
 * Drives the user interface of a DataManagementBaseActivity. It exposes the activity's function,
 * file and folder selection as bindable properties, turns the activity's State and the chosen
 * function into visibility flags, a button label, a title and instruction text, and forwards the
 * proceed and reset commands to the activity. ProceedCommand and ResetCommand are enabled through
 * CanProceed and CanReset, which read the activity's State, and the dialog-path setters
 * re-evaluate ProceedCommand so it becomes enabled once the needed paths are chosen. Confirmation
 * requests ask before deleting the old copy of a renamed file and before abandoning a chosen
 * function.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    using Microsoft.Win32;
    using Microsoft.WindowsAPICodePack.Dialogs;

    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Properties;
    using PRIRONOR.Calralio.Style.Controls;

    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;

    using Properties;

    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public abstract class DataManagementBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Private Members
        private readonly DataManagementBaseActivity _activity;
        /// <summary>
        /// Read from the activity on each use, so the file filter always follows what the derived
        /// activity reports.
        /// </summary>
        private string[] _fileSignatures => _activity.FileSignatures;
        protected static readonly ILogger Logger = new Logger();
        #endregion

        #region Properties
        public string Name => _activity.Name;
        #endregion

        #region Commands
        /// <summary>
        /// Command to open folder picking dialog.
        /// </summary>
        public DelegateCommand SelectFolderCommand { get; }

        /// <summary>
        /// Command to open file picking dialog.
        /// </summary>
        public DelegateCommand SelectFileCommand { get; }

        /// <summary>
        /// Continue command.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Reset command.
        /// </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// Request to show a confirmation for cancel, confirmation mode is ok or cancel.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Request to show a confirmation for changed settings.
        /// </summary>
        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        /// Request to show a confirmation for deleting old file after name change
        /// </summary>
        public InteractionRequest<IConfirmation> FileNameChangeConfirmationRequest { get; }
        #endregion

        #region Model Properties
        /// <summary>
        /// The value is kept in the base class's property store, which the constructor registers
        /// against the activity property of the same name.
        /// </summary>
        public TestEquipmentManagmentDataFunction ActivityFunction
        {
            get { return GetProperty<TestEquipmentManagmentDataFunction>(nameof(ActivityFunction)); }
            set
            {
                SetProperty(nameof(ActivityFunction), value);
                RaisePropertyChanged(nameof(ActivityFunction));
            }
        }

        /// <summary>
        /// Besides notifying, this re-evaluates ProceedCommand, because CanProceed for Edit,
        /// Import, Export and Delete depends on a file being chosen.
        /// </summary>
        public string DialogFileName
        {
            get { return GetProperty<string>(nameof(DialogFileName)); }
            set
            {
                SetProperty(nameof(DialogFileName), value);
                RaisePropertyChanged(nameof(DialogFileName));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Also re-evaluates ProceedCommand, because Export can proceed only once a destination
        /// folder is set.
        /// </summary>
        public string DialogFolderName
        {
            get { return GetProperty<string>(nameof(DialogFolderName)); }
            set
            {
                SetProperty(nameof(DialogFolderName), value);
                RaisePropertyChanged(nameof(DialogFolderName));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Empty unless the derived view model chooses to show the name the activity would save
        /// under.
        /// </summary>
        public string NewFileName => ShowNewFileName ? _activity.NewFileName : string.Empty;
        #endregion

        #region PropertyList
        /// <summary>
        /// Offers the five user choices; None is left out, so it occurs only as the start value and
        /// after a reset.
        /// </summary>
        public IEnumerable<TestEquipmentManagmentDataFunction> ActivityFunctionList => new[] { TestEquipmentManagmentDataFunction.CreateNew, TestEquipmentManagmentDataFunction.Edit, TestEquipmentManagmentDataFunction.Export, TestEquipmentManagmentDataFunction.Import, TestEquipmentManagmentDataFunction.Delete };

        #region Visibility

        public bool ShowActivityFunction => _activity.State == TestEquipmentDataManagementActivityState.SelectingFunction;

        /// <summary>
        /// Choosing the test equipment applies only to creating new data, and only before editing
        /// starts.
        /// </summary>
        public bool ShowTestEquipmentSelection => _activity.State == TestEquipmentDataManagementActivityState.SelectingFunction && ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew;

        /// <summary>
        /// The four functions that act on an existing file need a file picker; CreateNew does not.
        /// </summary>
        public bool ShowDialogFileName => _activity.State == TestEquipmentDataManagementActivityState.SelectingFunction &&
                                          (ActivityFunction == TestEquipmentManagmentDataFunction.Edit || ActivityFunction == TestEquipmentManagmentDataFunction.Import || ActivityFunction == TestEquipmentManagmentDataFunction.Export || ActivityFunction == TestEquipmentManagmentDataFunction.Delete);

        /// <summary>
        /// Only Export needs a destination folder; Import always copies into the activity's
        /// OutputPath.
        /// </summary>
        public bool ShowDialogFolderName => _activity.State == TestEquipmentDataManagementActivityState.SelectingFunction && ActivityFunction == TestEquipmentManagmentDataFunction.Export;

        public abstract bool ShowNewFileName { get; }
        #endregion
        #endregion

        public string FunctionTitleText
        {
            get
            {
                // Reads the activity's own function rather than this view model's property;
                // CreateNew and None have no title and yield an empty string.
                switch (_activity.ActivityFunction)
                {
                    case TestEquipmentManagmentDataFunction.Edit:
                        return CommonBaseClassesText.EditFile;
                    case TestEquipmentManagmentDataFunction.Export:
                        return CommonBaseClassesText.ExportFile;
                    case TestEquipmentManagmentDataFunction.Import:
                        return CommonBaseClassesText.ImportFIle;
                    case TestEquipmentManagmentDataFunction.Delete:
                        return CommonBaseClassesText.DeleteFile;
                    default:
                        return string.Empty;
                }
            }
        }

        #region Instruction properties
        public string ProceedLabel
        {
            get
            {
                // While editing or saving, CreateNew and Edit show save-and-close. In Finished and
                // Error the button reads finish, because the next Proceed only completes the
                // activity. In all other states it reads next.
                switch (_activity.State)
                {
                    case TestEquipmentDataManagementActivityState.Editing:
                    case TestEquipmentDataManagementActivityState.Loading:
                        return ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew || ActivityFunction == TestEquipmentManagmentDataFunction.Edit ? CommonBaseClassesText.SaveAndClose : Text.Finish;
                    case TestEquipmentDataManagementActivityState.Error:
                        // fallthrough
                    case TestEquipmentDataManagementActivityState.Finished:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }
        #endregion

        #region Can Methods
        public bool CanProceed()
        {
            switch (_activity.State)
            {
                case TestEquipmentDataManagementActivityState.Initializing:
                    return false;
                case TestEquipmentDataManagementActivityState.SelectingFunction:
                    // Since && binds tighter than ||, each function is paired with its own path
                    // checks: CreateNew needs nothing, Export needs both a file and a folder, and
                    // the other three need a file. For example, Export with a chosen file but an
                    // empty folder gives false.
                    return ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew
                             || ActivityFunction == TestEquipmentManagmentDataFunction.Edit && !string.IsNullOrEmpty(DialogFileName)
                             || ActivityFunction == TestEquipmentManagmentDataFunction.Import && !string.IsNullOrEmpty(DialogFileName)
                             || ActivityFunction == TestEquipmentManagmentDataFunction.Export && !string.IsNullOrEmpty(DialogFileName) && !string.IsNullOrEmpty(DialogFolderName)
                             || ActivityFunction == TestEquipmentManagmentDataFunction.Delete && !string.IsNullOrEmpty(DialogFileName);
                case TestEquipmentDataManagementActivityState.Editing:
                    // Saving needs CreateNew or Edit and data that the derived view model reports
                    // as free of errors.
                    return (ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew || ActivityFunction == TestEquipmentManagmentDataFunction.Edit) && DataHasNoErrors;
                case TestEquipmentDataManagementActivityState.Loading:
                    return false;
                default:
                    // The remaining states, such as Finished, Error and Resetting, allow
                    // proceeding; in the two end states that only completes the activity.
                    return true;
            }
        }

        public bool CanReset()
        {
            // Reset is blocked while a reset or a save is running, and in Error, where the only
            // way on is Proceed to finish.
            return _activity.State != TestEquipmentDataManagementActivityState.Resetting &&
                   _activity.State != TestEquipmentDataManagementActivityState.Loading &&
                   _activity.State != TestEquipmentDataManagementActivityState.Error;
        }
        #endregion

        #region Instruction
        /// <summary>
        /// Returns the current instruction.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    // During editing, only CreateNew and Edit have instructions, and they tell the
                    // user how to save.
                    case TestEquipmentDataManagementActivityState.Editing:
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.CreateNew:
                                return new Instruction(
                                    CommonBaseClassesText.CreateNewInstruction,
                                    CommonBaseClassesText.ClickSaveAndCloseToSaveFile);
                            case TestEquipmentManagmentDataFunction.Edit:
                                return new Instruction(
                                    CommonBaseClassesText.EditFileInstruction,
                                    CommonBaseClassesText.ClickSaveAndCloseToSaveChanges);
                            default:
                                return new Instruction(string.Empty);
                        }
                    case TestEquipmentDataManagementActivityState.SelectingFunction:
                    // Loading, held while the activity saves, shows the same texts as function
                    // selection.
                    case TestEquipmentDataManagementActivityState.Loading:
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.None:
                                return new Instruction(CommonBaseClassesText.SelectFunctionInstruction);
                            case TestEquipmentManagmentDataFunction.CreateNew:
                                return new Instruction(
                                    CommonBaseClassesText.SelectServiceToolInstruction);
                            case TestEquipmentManagmentDataFunction.Edit:
                                return new Instruction(CommonBaseClassesText.SelectFileToEdit,
                                    CommonBaseClassesText.ClickNextToEdit);
                            case TestEquipmentManagmentDataFunction.Export:
                                return new Instruction(CommonBaseClassesText.SelectFileToExport,
                                    CommonBaseClassesText.ClickNextToExport);
                            case TestEquipmentManagmentDataFunction.Import:
                                return new Instruction(CommonBaseClassesText.SelectFileToImport,
                                    CommonBaseClassesText.ClickNextToImport);
                            case TestEquipmentManagmentDataFunction.Delete:
                                return new Instruction(CommonBaseClassesText.SelectFileToDelete,
                                    CommonBaseClassesText.ClickNextToDelete);
                            default:
                                return new Instruction(string.Empty);
                        }
                    case TestEquipmentDataManagementActivityState.Error:
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.CreateNew:
                                return new Instruction(CommonBaseClassesText.FailedToSaveFile, InstructionCharacter.Error);
                            case TestEquipmentManagmentDataFunction.Edit:
                                // IsEditing tells the two failures apart: it is set only after
                                // InitializeData returns, so a failed load leaves it false and
                                // shows the read error, while a failed save leaves it true.
                                return new Instruction(
                                    _activity.IsEditing ? CommonBaseClassesText.FailedToSaveFile : CommonBaseClassesText.FailedToReadFile,
                                    InstructionCharacter.Error);
                            case TestEquipmentManagmentDataFunction.Export:
                                return new Instruction(CommonBaseClassesText.FailedToExportFile, InstructionCharacter.Error);
                            case TestEquipmentManagmentDataFunction.Import:
                                // Every exception caught during an import leads to this same text.
                                return new Instruction(CommonBaseClassesText.FileCannotBeImported,
                                    CommonBaseClassesText.SourceAndDestinationMustBeDifferent, InstructionCharacter.Error);
                            case TestEquipmentManagmentDataFunction.Delete:
                                return new Instruction(CommonBaseClassesText.FailedToDeleteFile, InstructionCharacter.Error);
                            default:
                                // Reached with None, for example when initialization fails before
                                // any function is chosen.
                                return new Instruction(CommonBaseClassesText.FailedToLoad, InstructionCharacter.Error);
                        }
                    case TestEquipmentDataManagementActivityState.Finished:
                        // CreateNew and Edit get an empty instruction here because a successful
                        // save completes the activity in the same step.
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.Export:
                            case TestEquipmentManagmentDataFunction.Import:
                                return new Instruction(CommonBaseClassesText.ImportExportSuccessful,
                                    CommonBaseClassesText.ClickFinishToCloseActivity, InstructionCharacter.Success);
                            case TestEquipmentManagmentDataFunction.Delete:
                                return new Instruction(CommonBaseClassesText.DeleteSuccessful,
                                    CommonBaseClassesText.ClickFinishToCloseActivity, InstructionCharacter.Success);
                            default:
                                return new Instruction(string.Empty);
                        }
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }
        #endregion
        #region ViewModelMethods
        /// <summary>
        /// The commands are built before RegisterProperty, because the DialogFileName and
        /// DialogFolderName setters call ProceedCommand.RaiseCanExecuteChanged, which needs the
        /// command to exist.
        /// </summary>
        public DataManagementBaseActivityViewModel(DataManagementBaseActivity activity) : base()
        {
            _activity = activity;

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
            FileNameChangeConfirmationRequest = new InteractionRequest<IConfirmation>();
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            SelectFolderCommand = new DelegateCommand(SelectFolder);
            SelectFileCommand = new DelegateCommand(SelectFile);

            RegisterProperty<TestEquipmentManagmentDataFunction>(_activity, nameof(ActivityFunction));
            RegisterProperty<string>(_activity, nameof(DialogFileName));
            RegisterProperty<string>(_activity, nameof(DialogFolderName));
        }

        private void SelectFile()
        {
            // Joins the activity's file signatures with ";" into a single filter entry; with
            // signatures *_a.xml and *_b.xml the filter becomes XML documents
            // (.xml)|*_a.xml;*_b.xml. With no signatures the pattern part is empty.
            StringBuilder filter = new StringBuilder();
            foreach (string signature in _fileSignatures)
            {
                if (filter.Length > 0)
                {
                    filter.Append(";");
                }
                filter.Append($"{signature}");
            }

            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                Filter = $"XML documents (.xml)|{filter}",
                InitialDirectory = _activity.OutputPath
            };
            // ShowDialog returns a nullable bool; only true, a confirmed choice, replaces the
            // path, so cancelling keeps the previous selection.
            if (openFileDialog.ShowDialog() == true)
            {
                DialogFileName = openFileDialog.FileName;
            }
        }

        private void Proceed()
        {
            // When an existing file is about to be saved under a different name, the user is asked
            // first whether to delete the old copy. The callback deletes only on confirmation, and
            // DeleteOldFile checks the same conditions again itself.
            if (_activity.State == TestEquipmentDataManagementActivityState.Editing && ActivityFunction == TestEquipmentManagmentDataFunction.Edit && _activity.IsFileNameChanged)
            {
                FileNameChangeConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                {
                    Title = CommonBaseClassesText.FileNameChanged,
                    Content = CommonBaseClassesText.DeleteOldFileMessage,
                    AcceptLabel = CommonBaseClassesText.DeleteOldFile,
                    CancelLabel = CommonBaseClassesText.KeepOldFile
                },
                    r =>
                    {
                        if (r.Confirmed)
                        {
                            _activity.DeleteOldFile();
                        }
                    }
                );
            }
            // The activity proceeds whether or not the user agreed to delete the old file.
            _activity.Proceed();
        }

        private void Reset()
        {
            try
            {
                // Any chosen function counts as unsaved data, so the confirmation appears whenever
                // a function other than None is set. Declining leaves the activity and this view
                // model unchanged. In both paths the activity is reset before ResetToModelValues
                // runs.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                        {
                            Title = Text.CancelConfirmationTitle,
                            Content = Text.CancelConfirmationMessage
                        },
                        r =>
                        {
                            if (r.Confirmed)
                            {
                                _activity.Reset();
                                ResetToModelValues();
                            }
                        }
                    );
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the reset are logged and not passed on to the command.
                Logger.Error(ex);
            }
        }

        private void SelectFolder()
        {
            // Opens a folder picker starting at the current destination folder; only an Ok result
            // replaces DialogFolderName, which in turn re-evaluates ProceedCommand for Export.
            CommonOpenFileDialog dlg = new CommonOpenFileDialog
            {
                IsFolderPicker = true,
                Multiselect = false,
                InitialDirectory = DialogFolderName
            };
            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
            {
                DialogFolderName = dlg.FileName;
            }
        }
        #endregion

        /// <summary>
        /// Checked by CanProceed in Editing; the derived view model reports whether the edited
        /// values are valid.
        /// </summary>
        protected abstract bool DataHasNoErrors { get; }
    }
}
