/*
 * Preparation step that checks required configuration files before the certificate workflow goes
 * on. OnInitializeAsync takes the checklist from the preparation list, then looks in the
 * configuration data folder for one file per signature in the file list; any miss sets State to
 * MissingFileError and stores the missing names. Proceed writes a record that the checklist was
 * performed, passes the activity and completes it. Each State change raises PropertyChanged, which
 * a bound view model can use to refresh. ServiceToolsList and MissingConfigFileList stay null
 * until OnInitializeAsync has run.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    /// <seealso cref="PRIRONOR.Calralio.Activity.BaseActivity" />
    public abstract class AnaNewDevicesPreparationBaseActivity : Activity.BaseActivity
    {
        private readonly IRecordService _recordService;
        /// <summary>
        /// Null until OnInitializeAsync copies the checklist in.
        /// </summary>
        private IEnumerable<Activity.Checklist.IChecklistItem> _items;
        /// <summary>
        /// Default value until OnInitializeAsync sets Initialize.
        /// </summary>
        private PreparationActivityState _state;
        private readonly IPreparationList _preparationList;
        private readonly IPreparationFileList _preparationFileList;

        /// <summary>
        /// Gets the service tools list.
        /// </summary>
        /// <value>
        /// The service tools list.
        /// </value>
        public IEnumerable<Activity.Checklist.IChecklistItem> ServiceToolsList => _items;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name { get { return CommonBaseClassesText.PreparationTitle; } }

        /// <summary>
        /// Gets the missing configuration file list.
        /// </summary>
        /// <value>
        /// The missing configuration file list.
        /// </value>
        public IList<string> MissingConfigFileList { get; private set; }

        /// <summary>
        /// Gets/Sets the municipalityServiceTools state.
        /// </summary>
        public PreparationActivityState State
        {
            get { return _state; }
            set
            {
                // Assigning the current state again raises no notification.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaNewDevicesPreparationBaseActivity"/> class.
        /// </summary>
        /// <param name="preparationList">The municipality municipalityServiceTools list.</param>
        /// <param name="preparationFileList">The municipality municipalityServiceTools file list.</param>
        /// <exception cref="ArgumentNullException">preparationList
        /// or
        /// preparationFileList
        /// or
        /// recordService</exception>
        public AnaNewDevicesPreparationBaseActivity(IPreparationList preparationList,
                                                    IPreparationFileList preparationFileList,
                                                    IRecordService recordService)
        {
            // All three dependencies are required; each missing one fails construction with its
            // own parameter name.
            if (preparationList == null)
            {
                throw new System.ArgumentNullException(nameof(preparationList));
            }

            if (preparationFileList == null)
            {
                throw new System.ArgumentNullException(nameof(preparationFileList));
            }

            if (recordService == null)
            {
                throw new System.ArgumentNullException(nameof(recordService));
            }

            _preparationList = preparationList;
            _preparationFileList = preparationFileList;
            _recordService = recordService;
        }

        /// <summary>
        /// Initializes the asynchronous.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialize is set first so a later MissingFileError shows up as a change.
            State = PreparationActivityState.Initialize;
            _items = _preparationList.Checklist;

            // A failed file check only changes State; base initialization still runs after it.
            if (!CheckIfConfigFilesExist())
            {
                State = PreparationActivityState.MissingFileError;
            }

            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Determines whether [municipalityServiceTools files exist].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [municipalityServiceTools files exist]; otherwise, <c>false</c>.
        /// </returns>
        private bool CheckIfConfigFilesExist()
        {
            // Stays true when the signature list is empty, so no files are then required.
            var allConfigFilesExist = true;

            var fileItemMissed = new List<string>();
            var fileConfigList = _preparationFileList.FileSignatures;
            var dirPath = CommonBaseConstants.ConfigDataPath;

            // Creating a missing folder lets GetFiles run instead of throwing
            // DirectoryNotFoundException; a new folder is empty, so every signature then counts as
            // missing.
            if (!System.IO.Directory.Exists(dirPath))
            {
                System.IO.Directory.CreateDirectory(dirPath);
            }

            foreach (var fileItem in fileConfigList)
            {
                // A signature is found when any file in the folder has a name containing its
                // value, for example value "abc" matches "x_abc_1.cfg".
                var configFileExists = System.IO.Directory.GetFiles(dirPath, $@"*{fileItem.Value}*.*").Length > 0;
                // The loop does not stop at the first miss, so every missing entry gets listed.
                allConfigFilesExist &= configFileExists;
                if (!configFileExists)
                {
                    // The key, not the searched value, is stored, since this list is what the user
                    // is shown.
                    fileItemMissed.Add(fileItem.Key);
                }
            }

            // Replaced on every check, so names from an earlier run do not linger.
            MissingConfigFileList = fileItemMissed;
            return allConfigFilesExist;
        }

        /// <summary>
        /// Proceeds this instance.
        /// </summary>
        public void Proceed()
        {
            // ReadyToFinish is raised before the record is written and Finished after it, so
            // listeners see both stages.
            State = PreparationActivityState.ReadyToFinish;
            CreateRecord();
            State = PreparationActivityState.Finished;
            Result = ExecutorResult.Passed;
            RaiseCompleted();
        }

        /// <summary>
        /// Creates the record.
        /// </summary>
        protected void CreateRecord()
        {
            // The record is keyed by the runtime type's full name, so each derived activity gets
            // its own record.
            _recordService.StartRecord(GetType().FullName);
            var result = new FormattedResult();
            // Title and parameter use resource keys for later translation, not display text.
            result.AppendTitle(new Title { Key = $@"CommonBaseClasses:PreparationChecklist"});
            result.AppendParameter(new TranslatableParameter()
            {
                Key = $@"CommonBaseClasses:Performed",
                Value = $@"CommonBaseClasses:Yes",
            });

            _recordService.AppendPart(result);
            // Record is closed with a null argument once its single part is added.
            _recordService.FinishRecord(null);
        }
    }
}
