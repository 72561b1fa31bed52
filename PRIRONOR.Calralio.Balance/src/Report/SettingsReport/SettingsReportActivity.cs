using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// The settings report of a balance: the settings are read (from the balance or from an
    /// exported settings file) as found, completed by the technician, suspended until the service
    /// is done, merged with the settings as left and exported to the service portal (DSM) as a
    /// service document, with a record of the exported values.
    /// </summary>
    /// <remarks>
    /// Steps: a new report (EditModeNew) is saved and suspended (ReportSaved); when the activity is
    /// opened again the suspended report is restored (ModeResume), the technician chooses as found,
    /// as left, or both (Mode), the report of that mode is built (Load, Loaded) and edited
    /// (EditAsFound, EditAsLeft, EditFinalAsLeft), then exported (ExportingReport, ReadyToFinish).
    /// With a file report creator the as-found and as-left settings come from files the technician
    /// chooses (AwaitingAsFoundFile, AwaitingAsLeftFile).
    /// </remarks>
    public abstract class SettingsReportActivity : BaseActivity
    {
        protected static readonly ILogger Logger = new Logger();
        private BalanceSettingsReportState _state = BalanceSettingsReportState.Ready;
        private ReportMode _mode = ReportMode.ModeNone;
        private SettingsReport _report;
        private CertificateReferenceGroup _certificateReferenceData;
        private string _remarks = string.Empty;
        protected string _asFoundFileName;
        protected string _asLeftFileName;

        /// <summary>
        /// The report as it was suspended; each mode starts again from a copy of it.
        /// </summary>
        protected SettingsReport SuspendedReport { get; set; }

        protected SettingsReportActivity(ICore core, IArmService armService, IRecordService recordService, IReportCreator reportCreator, IBalance balance, IDsmService dsmService)
        {
            Core = core ?? throw new ArgumentNullException(nameof(core));
            ArmService = armService ?? throw new ArgumentNullException(nameof(armService));
            RecordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
            ReportCreator = reportCreator ?? throw new ArgumentNullException(nameof(reportCreator));
            Balance = balance ?? throw new ArgumentNullException(nameof(balance));
            DsmService = dsmService ?? throw new ArgumentNullException(nameof(dsmService));
        }

        #region Services

        protected ICore Core { get; }

        protected IArmService ArmService { get; }

        protected IRecordService RecordService { get; }

        protected IReportCreator ReportCreator { get; }

        protected IBalance Balance { get; }

        protected IDsmService DsmService { get; }

        /// <summary>
        /// Where the suspended reports and the export file are kept.
        /// </summary>
        public SettingsReportFileHandler FileHandler { get; set; } = new SettingsReportFileHandler();

        #endregion

        #region Report kind

        public override string Name => Text.ParameterSettingsReportTitle;

        /// <summary>
        /// The title key of the report, translated for the report header.
        /// </summary>
        protected virtual string NameKey => "Balance:ParameterSettingsReportTitle";

        /// <summary>
        /// The service document type the report is exported as.
        /// </summary>
        protected virtual string DocumentTypeName => "ParameterSettingsReport";

        /// <summary>
        /// The node of the technician's rights that allows the settings report.
        /// </summary>
        protected virtual string UserRightsNode => "DRM/ApplicationSettings/Application/View1/DmsSetupReport";

        protected virtual string OutputFile => "SettingsReport.xml";

        protected virtual string OutputFileV2 => "SettingsReportV2.xml";

        /// <summary>
        /// The groups the report creator keeps; null keeps every group.
        /// </summary>
        protected virtual IEnumerable<string> GroupKeysToExport => null;

        /// <summary>
        /// The settings come from files the technician chooses rather than from the balance.
        /// </summary>
        public bool UseFileImport => ReportCreator is FileReportCreator;

        /// <summary>
        /// The report keeps as-found and as-left values side by side.
        /// </summary>
        public virtual bool UseAsFoundAsLeftFeature => true;

        public bool IsBalanceDaVinci { get; set; }

        public string DeviceSerialNumber { get; set; }

        #endregion

        #region State

        public BalanceSettingsReportState State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        public ReportMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                RaisePropertyChanged();
            }
        }

        public SettingsReport Report
        {
            get { return _report; }
            set
            {
                _report = value;
                RaisePropertyChanged();
            }
        }

        public SettingsReportV2 ReportV2 { get; set; }

        public CertificateReferenceGroup CertificateReferenceData
        {
            get { return _certificateReferenceData; }
            set
            {
                _certificateReferenceData = value;
                RaisePropertyChanged();
            }
        }

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                _remarks = value ?? string.Empty;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Choosing the as-found file builds the new report from it.
        /// </summary>
        public virtual string AsFoundFileName
        {
            get { return _asFoundFileName; }
            set
            {
                _asFoundFileName = value;
                if (State == BalanceSettingsReportState.AwaitingAsFoundFile)
                {
                    Report = Wait(CreateReport(ReportMode.AsFound));
                    CertificateReferenceData = CreateCertificateReferenceGroup();
                    Mode = ReportMode.ModeNew;
                    State = BalanceSettingsReportState.EditModeNew;
                }
                RaisePropertyChanged(nameof(AsFoundFileName));
            }
        }

        /// <summary>
        /// Choosing the as-left file merges its values into the restored report.
        /// </summary>
        public virtual string AsLeftFileName
        {
            get { return _asLeftFileName; }
            set
            {
                _asLeftFileName = value;
                if (State == BalanceSettingsReportState.AwaitingAsLeftFile)
                {
                    Report.Merge(Wait(CreateReport(ReportMode.AsLeft)));
                    State = BalanceSettingsReportState.AsLeftFileLoaded;
                    State = EditStateOf(Mode);
                }
                RaisePropertyChanged(nameof(AsLeftFileName));
            }
        }

        public override bool HasUnsavedData =>
            State == BalanceSettingsReportState.EditModeNew || State == BalanceSettingsReportState.EditAsFound ||
            State == BalanceSettingsReportState.EditAsLeft || State == BalanceSettingsReportState.EditFinalAsLeft;

        #endregion

        #region Activation

        /// <summary>
        /// Checks that the device is known to DSM and that the technician may create the report; a
        /// failure only sets State.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            DeviceSerialNumber = Core.Context?.DsmDevice != null
                ? Core.Context.DsmDevice.SerialNumber
                : await Balance.GetSerialNumberAsync(cancellationToken);

            IDsmDevice[] devices;
            try
            {
                devices = await DsmService.GetDsmDevices(DeviceSerialNumber);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                State = BalanceSettingsReportState.DeviceNotInDsm;
                return;
            }

            if (devices == null || devices.Length == 0)
            {
                State = BalanceSettingsReportState.DeviceNotInDsm;
                return;
            }

            // The right counts as granted unless the node is missing or its text is "False".
            var rights = new XmlDocument();
            rights.LoadXml(await ArmService.GetRightsManagementDataAsync(Core.Session.User.TechnicianId, ServiceTools.DmsSetupReport));
            var right = rights.SelectSingleNode(UserRightsNode);
            if (right == null || right.InnerText == "False")
            {
                State = BalanceSettingsReportState.UserHasNoRights;
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            if (State == BalanceSettingsReportState.DeviceNotInDsm || State == BalanceSettingsReportState.UserHasNoRights)
            {
                return;
            }

            try
            {
                await OnActivateReport();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Restores a suspended report; without one a new report is started, from the balance or,
        /// with file import, from the as-found file still to be chosen.
        /// </summary>
        protected virtual async Task OnActivateReport()
        {
            Report = LoadSuspendedReport();
            if (Report != null)
            {
                SuspendedReport = Report.Copy();
                CertificateReferenceData = ReportV2?.CopyCertificateReferenceSection() ?? CreateCertificateReferenceGroup();
                Mode = ReportMode.ModeResume;
                State = BalanceSettingsReportState.ModeResume;
                return;
            }

            if (UseFileImport)
            {
                Mode = ReportMode.ModeNew;
                State = BalanceSettingsReportState.AwaitingAsFoundFile;
                return;
            }

            Mode = ReportMode.ModeNew;
            Report = await CreateReport(ReportMode.AsFound);
            CertificateReferenceData = CreateCertificateReferenceGroup();
            State = BalanceSettingsReportState.EditModeNew;
        }

        /// <summary>
        /// Restores the suspended report of the device (both forms); null when there is none.
        /// </summary>
        public virtual SettingsReport LoadSuspendedReport()
        {
            var device = Core.Context?.DsmDevice;
            var report = FileHandler.LoadSuspendedReport(device, OutputFile);
            ReportV2 = FileHandler.LoadSuspendedReportV2(device, OutputFileV2);
            Remarks = ReportV2 != null ? ReportV2.GetRemarks() : string.Empty;
            return report;
        }

        #endregion

        #region Report

        /// <summary>
        /// Reads the settings for the mode; with the as-found/as-left feature the values are moved
        /// to the column of the mode.
        /// </summary>
        public virtual async Task<SettingsReport> CreateReport(ReportMode mode)
        {
            if (UseFileImport)
            {
                string fileName = mode == ReportMode.AsLeft ? AsLeftFileName : AsFoundFileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
                ((FileReportCreator)ReportCreator).FileName = fileName;
            }

            SettingsReport report;
            try
            {
                report = await ReportCreator.CreateAsync(CancellationTokenSource.Token, LocalizationManager.Translate(NameKey), GroupKeysToExport?.ToArray());
            }
            catch (Exception exception) when (UseFileImport && !(exception is OperationCanceledException))
            {
                Logger.Error(exception);
                throw new ArgumentException(Text.TheSelectedFileIsNotValid);
            }

            if (UseAsFoundAsLeftFeature && (mode == ReportMode.AsFound || mode == ReportMode.AsLeft))
            {
                report.FixValuesForMode(mode, true);
            }

            return report;
        }

        /// <summary>
        /// A new certificate reference with one empty row (the last row cannot be deleted).
        /// </summary>
        protected CertificateReferenceGroup CreateCertificateReferenceGroup()
        {
            var group = new CertificateReferenceGroup { Key = SettingsReport.KEY_CertificateReference, Label = "Balance:Certificatereference", IsEditable = true };
            group.AddItem_Get();
            return group;
        }

        /// <summary>
        /// Builds the report of the chosen Mode from the suspended report: as found as it is, as
        /// left and both with the settings read again as left.
        /// </summary>
        public void SwitchReport()
        {
            CurrentTask = SwitchReportAsync();
        }

        protected virtual async Task SwitchReportAsync()
        {
            if (SuspendedReport == null)
            {
                return;
            }

            if (Mode == ReportMode.ModeResume)
            {
                Report = SuspendedReport.Copy();
                State = BalanceSettingsReportState.ModeResume;
                return;
            }

            if (Mode != ReportMode.AsFound && Mode != ReportMode.AsLeft && Mode != ReportMode.AsFoundAndAsLeft)
            {
                return;
            }

            State = BalanceSettingsReportState.Load;
            try
            {
                var report = SuspendedReport.Copy();
                if (Mode == ReportMode.AsFound)
                {
                    Report = report;
                    AsLeftReport();
                }
                else if (UseFileImport && string.IsNullOrEmpty(AsLeftFileName))
                {
                    Report = report;
                    State = BalanceSettingsReportState.AwaitingAsLeftFile;
                    return;
                }
                else
                {
                    report.Merge(await CreateReport(ReportMode.AsLeft));
                    Report = report;
                }

                State = BalanceSettingsReportState.Loaded;
                State = EditStateOf(Mode);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                State = BalanceSettingsReportState.LoadFailed;
            }
        }

        /// <summary>
        /// For an as-found-only report the as-left column repeats the as-found values.
        /// </summary>
        protected virtual void AsLeftReport()
        {
            Report.CopyValuesToMode(ReportMode.AsLeft, new[] { SettingsReport.KEY_BalanceInfoHeader });
            ReportV2?.CopyAsFoundToAsLeft();
        }

        protected static BalanceSettingsReportState EditStateOf(ReportMode mode)
        {
            switch (mode)
            {
                case ReportMode.AsFound:
                    return BalanceSettingsReportState.EditAsFound;
                case ReportMode.AsLeft:
                    return BalanceSettingsReportState.EditAsLeft;
                case ReportMode.AsFoundAndAsLeft:
                    return BalanceSettingsReportState.EditFinalAsLeft;
                default:
                    return BalanceSettingsReportState.ModeResume;
            }
        }

        /// <summary>
        /// Suspends the new report (both forms) until the service is done.
        /// </summary>
        public virtual void SaveReport()
        {
            var device = Core.Context?.DsmDevice;
            ReportV2 = CreateReportV2FromSettingsReport(Report, null, Signature());
            FileHandler.SaveSuspendedReport(device, OutputFile, Report);
            FileHandler.SaveSuspendedReportV2(device, OutputFileV2, ReportV2);
            SuspendedReport = Report.Copy();
            Mode = ReportMode.SaveDone;
            State = BalanceSettingsReportState.ReportSaved;
        }

        /// <summary>
        /// Exports the report of the chosen mode to DSM, records it and removes the suspended
        /// report.
        /// </summary>
        public virtual async Task ExportReport(bool showAsFound)
        {
            var previous = State;
            State = BalanceSettingsReportState.ExportingReport;
            try
            {
                var dsmDevice = Core.Context.DsmDevice;
                Device device = null;
                try
                {
                    device = await ArmService.GetDeviceAsync(dsmDevice.DsmCustomer.Id, dsmDevice.SerialNumber);
                }
                catch (Exception exception)
                {
                    // The room, floor and building stay empty.
                    Logger.Error(exception);
                }

                var exportReport = Report.Copy();
                var reportV2 = CreateReportV2FromSettingsReport(exportReport, device, Signature());
                reportV2.UpdateProcedureSection(showAsFound ? Mode : ReportMode.AsLeft);
                RemoveItemsFromExportReportV2(ref reportV2);
                reportV2.AddEndOfDocumentSection();
                ReportV2 = reportV2;

                var documentType = await ArmService.GetServiceDocumentTypeAsync(DocumentTypeName);
                string path = FileHandler.SaveExportFile(reportV2, DocumentTypeName + ".xml");
                bool exported = documentType != null &&
                    await ArmService.AddServiceFileAsync(dsmDevice.SerialNumber, dsmDevice.DsmCustomer.Id, documentType, path, ServiceTools.DmsSetupReport, dsmDevice.ModelName);
                if (!exported)
                {
                    throw new InvalidOperationException(Text.ReportExportFailed);
                }

                CreateRecord();
                FileHandler.DeleteSuspendedReport(dsmDevice, OutputFile);
                FileHandler.DeleteSuspendedReport(dsmDevice, OutputFileV2);
                Result = ExecutorResult.Passed;
                State = BalanceSettingsReportState.ReadyToFinish;
            }
            catch (Exception)
            {
                Result = ExecutorResult.Failed;
                State = BalanceSettingsReportState.ExportFailed;
                throw;
            }
        }

        public virtual void Finish()
        {
            State = BalanceSettingsReportState.Finished;
            RaiseCompleted();
        }

        /// <summary>
        /// The technician and the date, as signed on the report.
        /// </summary>
        protected virtual string Signature()
        {
            string name = Core.Session?.User?.DisplayName ?? string.Empty;
            return name + " " + DateTime.Now.ToString("yyyy-MM-dd");
        }

        protected virtual SettingsReportV2 CreateReportV2FromSettingsReport(SettingsReport saveReport, Device deviceInformation, string signature)
        {
            var reportV2 = new SettingsReportV2();
            reportV2.CreateReportV2FromSettingsReport(saveReport, DocumentTypeName, CertificateReferenceData, signature, deviceInformation, Remarks);
            return reportV2;
        }

        /// <summary>
        /// Removes what a family does not export.
        /// </summary>
        protected virtual void RemoveItemsFromExportReportV2(ref SettingsReportV2 expReportV2)
        {
        }

        #endregion

        #region Record

        protected virtual void CreateRecord()
        {
            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = NameKey });
            foreach (var section in ReportV2.ParameterSettingsSections.Where(s => s.ParamSettingsTables != null))
            {
                CreateRecord_ParameterSettingsSections(section, ref formattedResult);
            }
            RecordService.StartRecord(GetType().FullName);
            RecordService.AppendPart(formattedResult);
            RecordService.FinishRecord(null);
        }

        /// <summary>
        /// One title per section and one row per setting: label, value as found, value as left.
        /// </summary>
        protected virtual void CreateRecord_ParameterSettingsSections(SectionParameterSettings paramSettingsSection, ref FormattedResult formattedResult)
        {
            if (paramSettingsSection.ParamSettingsTables.Count == 0)
            {
                return;
            }

            formattedResult.AppendTitle(new Title { Key = paramSettingsSection.Label });
            foreach (var table in paramSettingsSection.ParamSettingsTables)
            {
                foreach (var row in table.Items)
                {
                    formattedResult.AppendTableRow(new TableRowWeighingSettingsReport { Values = new[] { row.Label, row.Column1, row.Column2 } });
                }
            }
        }

        #endregion

        /// <summary>
        /// Waits for a report task in a property setter and rethrows its own exception (not an
        /// AggregateException), e.g. the ArgumentException of a file that is not valid.
        /// </summary>
        protected static T Wait<T>(Task<T> task)
        {
            try
            {
                return task.Result;
            }
            catch (AggregateException exception) when (exception.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }
    }
}
