/*
 * Runs a file-management activity for test equipment data as a state machine. After initialization
 * it waits in SelectingFunction, and each Proceed call acts on the chosen ActivityFunction and the
 * dialog paths. It either copies or deletes a file at once, or enters Editing, where the next
 * Proceed saves the data through GenerateXml. Derived classes supply the data-specific parts
 * through the abstract members, which the base calls at fixed points: Initialize at start,
 * InitializeData on entering Editing, GenerateXml on save and ResetInternal during Reset. State,
 * Result, IsEditing and the dialog paths are read by a view model to enable its commands and
 * choose its texts.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Properties;

    public abstract class DataManagementBaseActivity : BaseActivity
    {
        #region Private Members
        private TestEquipmentManagmentDataFunction _activityFunction;
        private TestEquipmentDataManagementActivityState _state;
        private string _dialogFileName;
        private string _dialogFolderName;

        /// <summary>
        /// Shared by all instances; every exception caught below is logged here before the activity
        /// switches to Error.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        #endregion

        /// <summary>
        /// Set once in the constructor from CommonBaseConstants.ConfigDataPath. It is the
        /// destination of Import, the folder NewFileName is combined with in IsFileNameChanged, and
        /// the view model's starting folder for its file dialog.
        /// </summary>
        public readonly string OutputPath;

        #region Properties

        /// <summary>
        /// Set to true only when Proceed has entered Editing, and back to false by Reset. Because
        /// it is set after InitializeData returns, a failed Edit load leaves it false, which lets
        /// the view model tell a read failure from a save failure.
        /// </summary>
        public bool IsEditing { get; protected set; }

        public TestEquipmentManagmentDataFunction ActivityFunction
        {
            get { return _activityFunction; }
            set
            {
                if (value != _activityFunction)
                {
                    _activityFunction = value;
                    RaisePropertyChanged(nameof(ActivityFunction));
                    // Changing the function clears both dialog paths, so a file or folder picked
                    // for one function is not carried over to another; assigning the same value
                    // again clears nothing.
                    ClearDialogTextBoxes();
                }
            }
        }

        public TestEquipmentDataManagementActivityState State
        {
            get { return _state; }
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public string DialogFileName
        {
            get => _dialogFileName;
            set
            {
                if (value != _dialogFileName)
                {
                    _dialogFileName = value;
                    RaisePropertyChanged(nameof(DialogFileName));
                }
            }
        }


        public string DialogFolderName
        {
            get => _dialogFolderName;
            set
            {
                if (value != _dialogFolderName)
                {
                    _dialogFolderName = value;
                    RaisePropertyChanged(nameof(DialogFolderName));
                }
            }
        }

        /// <summary>
        /// True as soon as any function other than None is chosen, whether or not anything was
        /// changed; the view model uses it to decide whether Reset asks for confirmation first.
        /// </summary>
        public override bool HasUnsavedData => !(ActivityFunction == TestEquipmentManagmentDataFunction.None);

        public string NewFileName => GetFileName();

        public bool IsFileNameChanged
        {
            get
            {
                // Compares, ignoring case, the full path the data would be saved under with the
                // file opened for editing. With OutputPath C:\Data, NewFileName ABC.xml and
                // DialogFileName c:\data\abc.xml, both strings become C:\DATA\ABC.XML, so the name
                // counts as unchanged.
                string oldFilenameUppercase = Path.Combine(OutputPath, NewFileName).ToUpper();
                string filenameUppercase = DialogFileName.ToUpper();
                return oldFilenameUppercase != filenameUppercase;
            }
        }
        #endregion

        #region BaseActivityMethods
        protected DataManagementBaseActivity() : base()
        {
            OutputPath = CommonBaseConstants.ConfigDataPath;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Derived setup runs first, so a failure in it is caught and leaves the activity
                // in Error instead of SelectingFunction; the exception is logged and not rethrown.
                Initialize();
                State = TestEquipmentDataManagementActivityState.SelectingFunction;
                await base.OnInitializeAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                Result = ExecutorResult.Failed;
                State = TestEquipmentDataManagementActivityState.Error;
            }
        }
        #endregion

        #region ServiceActivityMethods

        /// <summary>
        /// Advances the state machine by one step per call. Each branch that touches files or saves
        /// data catches any exception, logs it and sets Failed and Error instead of letting it
        /// escape to the caller.
        /// </summary>
        public void Proceed()
        {
            switch (State)
            {
                case TestEquipmentDataManagementActivityState.SelectingFunction:
                    try
                    {
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.CreateNew:
                                // CreateNew passes no path, so InitializeData receives its default
                                // empty fullPath.
                                InitializeData(ActivityFunction);
                                State = TestEquipmentDataManagementActivityState.Editing;
                                IsEditing = true;
                                break;
                            case TestEquipmentManagmentDataFunction.Edit:
                                // Load xml data and set current service tool id and write data to dialog, enter edit state.
                                InitializeData(ActivityFunction, DialogFileName);
                                State = TestEquipmentDataManagementActivityState.Editing;
                                IsEditing = true;
                                break;
                            case TestEquipmentManagmentDataFunction.Export:
                                // Export file
                                string filename = Path.GetFileName(DialogFileName);
                                // Path.GetFileName gives null only for a null path, and in that
                                // case the copy is skipped.
                                if (filename != null)
                                {
                                    // Export keeps the source file name and overwrites a file of
                                    // that name in the chosen folder.
                                    File.Copy(DialogFileName, Path.Combine(DialogFolderName, filename), true);
                                }
                                // The file functions stop in Finished without raising completion;
                                // the user's next Proceed, handled in the Finished case below,
                                // raises it.
                                Result = ExecutorResult.Succeeded;
                                State = TestEquipmentDataManagementActivityState.Finished;
                                break;
                            case TestEquipmentManagmentDataFunction.Import:
                                // Import file
                                string importedFile = Path.GetFileName(DialogFileName);
                                if (importedFile != null)
                                {
                                    // Import always copies into OutputPath under the source name,
                                    // overwriting any file of the same name there.
                                    File.Copy(DialogFileName, Path.Combine(OutputPath, importedFile), true);
                                }
                                Result = ExecutorResult.Succeeded;
                                State = TestEquipmentDataManagementActivityState.Finished;
                                break;
                            case TestEquipmentManagmentDataFunction.Delete:
                                // Delete file
                                File.Delete(DialogFileName);
                                Result = ExecutorResult.Succeeded;
                                State = TestEquipmentDataManagementActivityState.Finished;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        Result = ExecutorResult.Failed;
                        State = TestEquipmentDataManagementActivityState.Error;
                    }
                    break;
                case TestEquipmentDataManagementActivityState.Editing:
                    try
                    {
                        // Loading is held while GenerateXml runs; the view model disables both
                        // proceed and reset in this state.
                        State = TestEquipmentDataManagementActivityState.Loading;
                        GenerateXml();
                        Result = ExecutorResult.Succeeded;
                        State = TestEquipmentDataManagementActivityState.Finished;
                        // A successful save completes the activity in the same step, unlike the
                        // file functions.
                        RaiseCompleted();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        Result = ExecutorResult.Failed;
                        State = TestEquipmentDataManagementActivityState.Error;
                    }
                    break;
                case TestEquipmentDataManagementActivityState.Error:
                    // fallthrough
                case TestEquipmentDataManagementActivityState.Finished:
                    // In both end states a further Proceed only signals completion and leaves the
                    // state unchanged.
                    RaiseCompleted();
                    break;
                case TestEquipmentDataManagementActivityState.Loading:
                    // do nothing
                    break;
                case TestEquipmentDataManagementActivityState.Resetting:
                    // Resetting exists only inside Reset, so there is nothing to do here.
                    break;
            }
        }

        public void DeleteOldFile()
        {
            // Deletes the file that was opened for editing, and only while an existing file is
            // being edited and its target name differs from it; the view model calls this after
            // the user agrees to delete the old copy.
            if (State == TestEquipmentDataManagementActivityState.Editing && ActivityFunction == TestEquipmentManagmentDataFunction.Edit
                && IsFileNameChanged)
            {
                File.Delete(DialogFileName);
            }
        }

        /// <summary>
        /// Resets the entire activity
        /// </summary>
        public void Reset()
        {
            // Setting the function to None clears the dialog paths only if it was not None
            // already; the explicit clears below cover that case. While State is Resetting the
            // view model's CanReset returns false.
            ActivityFunction = TestEquipmentManagmentDataFunction.None;
            State = TestEquipmentDataManagementActivityState.Resetting;
            // Subsequent reset of all internal values
            ResetInternal();
            DialogFileName = string.Empty;
            DialogFolderName = string.Empty;
            IsEditing = false;
            // Ends in SelectingFunction, the same state that initialization leaves the activity
            // in.
            State = TestEquipmentDataManagementActivityState.SelectingFunction;
        }

        private void ClearDialogTextBoxes()
        {
            DialogFileName = string.Empty;
            DialogFolderName = string.Empty;
        }
        #endregion

        #region AbstractMethods

        /// <summary>
        /// File name patterns that the view model joins into its open-file dialog filter.
        /// </summary>
        public abstract string[] FileSignatures { get; }

        protected abstract void Initialize();

        /// <summary>
        /// Called with CreateNew and an empty path, or with Edit and the full path of the selected
        /// file.
        /// </summary>
        protected abstract void InitializeData(TestEquipmentManagmentDataFunction function, string fullPath = "");

        protected abstract void GenerateXml();

        /// <summary>
        /// Backs NewFileName, which IsFileNameChanged combines with OutputPath and the view model
        /// may display.
        /// </summary>
        protected abstract string GetFileName();

        protected abstract void ResetInternal();
        #endregion
    }
}
