/*
 * Runs the diagnosis test on the executor base. The user picks a diagnosis type and its
 * parameters. Proceed writes them to an XML record in the certificate export folder and hands that
 * file to the base step, and a comma-separated result file is turned into a results table.
 * Activation fills the parameters from any record left by an earlier run and wires change events
 * so the view model can requery its commands. CreateServiceEvent uploads the file whose name was
 * captured while the results were formatted, so the results have to be recorded first.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis
{
    public class DiagnosisActivity : ExecutorBaseActivity
    {
        private readonly IDiagnosisData _diagnosisData;
        private readonly DiagnosisDataXmlGenerator _xmlGenerator;
        private readonly ICore _core;
        private readonly IArmService _armService;
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// AddResultsToRecord sets this and CreateServiceEvent reads it. While it is still empty,
        /// the lookup there resolves to the result folder itself, which File.Exists rejects, so
        /// nothing is uploaded.
        /// </summary>
        private string _resultFileName = String.Empty;

        public override string ActivityNameTextId => "Osmanthus:DiagnosisTitle";
        protected override OsmanthusTest TestType => OsmanthusTest.Diagnosis;

        private string _filename => "Servicetool_DIAG_Record.xml";
        private string _outputPath => CommonBaseConstants.CertificateExportStoragePath;
        /// <summary>
        /// Proceed writes the record to this location and InitializeWithPreviousData reads from the
        /// same place, so a record written by one run fills the parameters on the next activation.
        /// </summary>
        private string _fullPath => Path.Combine(_outputPath, _filename);

        public IDiagnosisData DiagnosisData => _diagnosisData;

        /// <summary>
        /// Proceeding needs a selected diagnosis type whose integer form is not -1 and no
        /// validation errors; the view model adds its own executor-state checks on top.
        /// </summary>
        public bool CanProceed() => Convert.ToInt32(DiagnosisData.Values.DiagnosisTypeEnum.NewSelectedValue) != -1 &&
                                    !DiagnosisData.Values.HasErrors;

        /// <summary>
        /// Reset is offered only when there is unsaved work and the executor is not preparing the
        /// device, sending the file, running, or in ReadingResultError.
        /// </summary>
        public bool CanReset() => HasUnsavedData &&
                    OsmanthusExecutorState != OsmanthusExecutorState.PreparingDeviceBeforeExecuting &&
                    OsmanthusExecutorState != OsmanthusExecutorState.OpenAndSendConfigFileState &&
                    OsmanthusExecutorState != OsmanthusExecutorState.RunningState &&
                    OsmanthusExecutorState != OsmanthusExecutorState.ReadingResultError;

        public bool HasErrors => DiagnosisData.Values.HasErrors;

        /// <summary>
        /// Work counts as unsaved when parameters changed, or when the executor has moved past the
        /// initial, ready, parameter-selection and cancelled states.
        /// </summary>
        public override bool HasUnsavedData =>
            DiagnosisData.Values.HasUnsavedData ||
                OsmanthusExecutorState != OsmanthusExecutorState.InitializeState &&
                OsmanthusExecutorState != OsmanthusExecutorState.ReadyState &&
                OsmanthusExecutorState != OsmanthusExecutorState.SelectConfigFileState &&
                OsmanthusExecutorState != OsmanthusExecutorState.MethodCancelledState;

        public DiagnosisActivity(IDiagnosisData diagnosisData, DiagnosisDataXmlGenerator xmlGenerator, IArmService armService, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
            if (diagnosisData == null)
            {
                throw new ArgumentNullException(nameof(diagnosisData));
            }

            _diagnosisData = diagnosisData;
            _xmlGenerator = xmlGenerator;
            _core = core;
            _armService = armService;
        }

        /// <summary>
        /// Sets the executor's method parameters, subscribes to value changes and fills in the last
        /// saved record, all before the base activation is awaited.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            AmountOfToolFiles = 1;
            MethodName = "SANUVEPOTDia";
            ActualDataClassFormat = DataClassFormat.NoFormat;

            MethodComment = "";

            // A change of the selected type is raised again as CanProceed, and any other value
            // change is forwarded under another name. Both reach the view model's
            // Activity_PropertyChanged, which requeries Proceed and Reset.
            _diagnosisData.Values.DiagnosisTypeEnum.PropertyChanged += DiagnosisTypeEnum_PropertyChanged;
            _diagnosisData.Values.PropertyChanged += DiagnosisData_PropertyChanged;

            InitializeWithPreviousData();

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Only in the parameter-selection state does Proceed write the XML and point FileName and
        /// FullFileName at it before delegating. In every other state it goes straight to the base
        /// step.
        /// </summary>
        public override async Task Proceed()
        {
            switch (OsmanthusExecutorState)
            {
                case OsmanthusExecutorState.SelectConfigFileState:
                    GenerateXml();
                    FileName = _filename;
                    FullFileName = _fullPath;
                    await base.Proceed();
                    break;
                default:
                    await base.Proceed();
                    break;
            }
        }

        /// <summary>
        /// Returns to parameter selection, clears the entered values and restarts the background
        /// worker. The view model calls this directly, or after the user confirms discarding
        /// unsaved work.
        /// </summary>
        public void Reset()
        {
            OsmanthusExecutorState = OsmanthusExecutorState.SelectConfigFileState;
            DiagnosisData.Values.ResetValues();
            RestartBackgroundWorker();
        }

        /// <summary>
        /// Keeps only the result file's name, for CreateServiceEvent, then renders the file as a
        /// table under a results title.
        /// </summary>
        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            this._resultFileName = Path.GetFileName(fullPath);
            formattedResult.AppendTitle(new Title { Key = "Activities:Results" });
            var firstSection = false;

            using (var textParser = new TextFieldParser(fullPath))
            {
                // Lines starting with # are skipped. Fields are comma-separated and may be quoted,
                // so a quoted field can contain a comma.
                textParser.CommentTokens = new[] {"#"};
                textParser.SetDelimiters(new[] {","});
                textParser.HasFieldsEnclosedInQuotes = true;

                while (!textParser.EndOfData)
                {
                    string[] currentRowFields = textParser.ReadFields();
                    // The first data row becomes the header and every later row a table row. For
                    // example, a header plus two rows gives one header and two table rows, and an
                    // empty file gives only the title.
                    if (!firstSection)
                    {
                        formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth { Keys = currentRowFields });
                        firstSection = true;
                    }
                    else
                    {
                        formattedResult.AppendTableRow(new TableRowFixedEqualWidth { Values = currentRowFields });
                    }
                }
            }
        }

        private void GenerateXml()
        {
            _xmlGenerator.GenerateXml(DiagnosisData, _filename, _outputPath);
        }

        private void DiagnosisTypeEnum_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NewSelectedValue")
            {
                RaisePropertyChanged("CanProceed");
            }
        }

        private void DiagnosisData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("DiagnosisData_PropertyChanged");
        }

        /// <summary>
        /// The first resource of an earlier record is cast to the diagnosis record type, which
        /// throws if the file holds another type, and its reference values fill the parameters.
        /// </summary>
        private void InitializeWithPreviousData()
        {
            var fullFileName = Path.Combine(_outputPath, _filename);
            if (File.Exists(fullFileName))
            {
                var diagDb = (ServiceTool_DiagnosisRecord)PdkDbUtility.LoadPdkDb(fullFileName).resources[0];
                DiagnosisData.InitializeWithNewValues(diagDb.reference_values.ToArray());
            }
        }

        /// <summary>
        /// Builds an event for the current device's customer and serial number and the logged-in
        /// technician. If the result file exists, it queues that file for upload first and then
        /// adds the event.
        /// </summary>
        protected override async Task CreateServiceEvent()
        {
            string reportName = "History_File";
            // The uploaded path is "History_File\" plus the result file name, and the event's File
            // value puts "Calralio\" in front of it.
            var updloadedFileName = reportName + "\\" + _resultFileName;
            ServiceEvent serviceEvent = new ServiceEvent
            {
                CustomerId = _core.Context.DsmDevice.DsmCustomer.Id,
                DocumentLocation = "",
                EventName = "LARS: " + reportName,
                File = "Calralio\\" + updloadedFileName,
                Result = true,
                SerialNumber = _core.Context.DsmDevice.SerialNumber,
                TechnicianId = _core.Session.User.TechnicianId, 
                TimeStamp = DateTime.Now,
            };
            // Only the file name is kept from AddResultsToRecord, so the file is looked up in the
            // diagnosis result folder wherever it was first read from.
            var folder = OsmanthusConstants.DiagnoseResultPath;
            try
            {
                
                var pathFilename = Path.Combine(folder, _resultFileName);
                // Without the file, neither the upload nor the service event is sent; the method
                // only logs and returns.
                if (!File.Exists(pathFilename))
                {
                    Logger.Debug("Filename does not exist:" + pathFilename);
                    return;
                }

                // Both calls run on the thread pool with the shared token, which only stops a task
                // that has not yet started.
                await Task.Run(async () =>
                {
                    await _armService.AddFileToUploadQueueAsync(ServiceTools.OperationMonitor, pathFilename, reportName);
                }, CancellationTokenSource.Token);
                await Task.Run(async () => await _armService.AddServiceEventAsync(serviceEvent.CustomerId, serviceEvent.SerialNumber, serviceEvent, true),
                    CancellationTokenSource.Token);
                Logger.Debug($"Uploaded file to dsm: {pathFilename}");
            }
            catch (Exception e)
            {
                // Failures are printed to the console and then rethrown, so the caller still sees
                // them.
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
