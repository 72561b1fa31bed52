/*
 * Gathers instrument data for the customer report and writes it, together with the user's
 * settings, as one certificate section. OnInitializeAsync queries the device through
 * IDrabeBexCommunication and turns each answer into a report item held in a field. ProceedAsync
 * then either writes these items plus the settings values, or, after a failed creation, writes a
 * timestamped back-office finish section. The settings object is shared with the view model that
 * edits it and is reset when the activity is built. OnInitializeAsync must finish before the entry
 * is written, because the entry adds the fields it fills.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    using PRIRONOR.Calralio.CustomerReportFunctions;
    using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
    using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
    using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
    using jalraRio;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;

    using PRIRONOR.Calralio.WorkflowBase.Properties;

    using Properties;

    public class CreateReportActivity : CreateRecordBaseActivity
    {
        /// <summary>
        /// Next service date reported by the device, already converted to yyyy-MM-dd. It is used in
        /// the report only when ShowServiceDates is false.
        /// </summary>
        private string _nextServiceDate;

        public CreateReportActivity(
            ICustomerReportFileHandler customerReportFileHandler,
            CreateReportSettings createReportSettings,
            IDrabeBexCommunication drabeBexCommunication)
            : base(customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
            _drabeBexCommunication = drabeBexCommunication;

            Settings = createReportSettings;
            // Restores the defaults so the shared settings start unmodified and HasUnsavedData
            // begins as false.
            Settings.Reset();
        }

        public readonly CreateReportSettings Settings;

        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        private readonly IDrabeBexCommunication _drabeBexCommunication;

        /// <summary>
        /// Report items built in OnInitializeAsync and added to the section in
        /// CreateCustomerReportEntry. They stay null until initialization has run.
        /// </summary>
        private ICustomerReportItem
            _swVersion;

        private ICustomerReportItem
            _hwVersion;

        private ICustomerReportItem
            _rackType;

        private ICustomerReportItem
            _operatingHours;

        private ICustomerReportItem
            _lastServiceDate;

        private ICustomerReportItem
            _requiredPartsDetected;

        public override string Name => DrabeBexText.CreateReportTitle;

        /// <summary>
        /// When true, the report uses the next service date entered in Settings. Subclasses that
        /// return false use the date read from the device instead.
        /// </summary>
        public virtual bool ShowServiceDates => true;

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            var nextServiceDate = await _drabeBexCommunication.GetNextServiceDateAsync(cancellationToken);
            // The device answers in dd.MM.yyyy format, so 05.03.yyyy becomes yyyy-03-05.
            // ParseExact throws a FormatException for any other format, which stops
            // initialization.
            _nextServiceDate = DateTime.ParseExact(nextServiceDate, "dd.MM.yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");

            var instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            var rackName = (await _drabeBexCommunication.GetRackTypeAndInfo(CancellationTokenSource.Token)).type.GetDescription();
            var hwDetectionResults = await _drabeBexCommunication.HwDetectionCheck(CancellationTokenSource.Token);

            // Keeps only components reported as required but missing. Each one becomes its
            // description followed by the localized Missing word.
            List<string> requiredPartsMissing = hwDetectionResults.componentList
                .Where(component => component.Value == EDrabeBexComponentStatus.requiredMissing)
                .Select(component => component.Key.GetDescription() + " " + DrabeBexText.Missing).ToList();

            // An empty version string is reported as NAbig rather than left blank. The same
            // substitution is applied to the hardware version and the rack type.
            _swVersion = new Text(AdditionalCertificateData.SoftwareVersion.ToString(), string.Empty,
                instrumentInfo.softwareVersion == string.Empty
                    ? WorkflowBaseText.NAbig
                    : instrumentInfo.softwareVersion);
            _hwVersion = new Text(AdditionalCertificateData.HardwareVersion.ToString(), string.Empty,
                instrumentInfo.hardwareVersion == string.Empty
                    ? WorkflowBaseText.NAbig
                    : instrumentInfo.hardwareVersion);

            _rackType = new Text(AdditionalCertificateData.RackType.ToString(), string.Empty,
                rackName == string.Empty
                    ? WorkflowBaseText.NAbig
                    : rackName);

            _operatingHours = new Text(AdditionalCertificateData.OperatingHours.ToString(), string.Empty,
                (await _drabeBexCommunication.GetOperatingHours(cancellationToken)).ToString());

            var lastServiceDate = await _drabeBexCommunication.GetLastServiceDateAsync(cancellationToken);

            // Reformatted to dd-MM-yyyy for the report, unlike the next service date, which is
            // kept as yyyy-MM-dd.
            _lastServiceDate = new Text(AdditionalCertificateData.LastServiceDate.ToString(), string.Empty,
                DateTime.ParseExact(lastServiceDate, "dd.MM.yyyy", CultureInfo.InvariantCulture)
                    .ToString("dd-MM-yyyy"));

            // With no missing parts, the value is the localized Yes. Otherwise the entries are
            // joined with a comma and a space, so two missing components appear as both texts on
            // one line.
            _requiredPartsDetected = new Text(AdditionalCertificateData.RequiredPartsDetected.ToString(), string.Empty,
                requiredPartsMissing.Count == 0
                    ? Balance.Properties.Text.Yes
                    : string.Join(", ", requiredPartsMissing.ToArray()));

            // Runs only after every item has been built, so the base initialization follows all
            // the device queries.
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Writes data according to the current state and then always hands over to the base
        /// ProceedAsync.
        /// </summary>
        public override async Task ProceedAsync()
        {
            switch (State)
            {
                case CreateRecordState.WaitForCreating:
                    CreateCustomerReportEntry();
                    break;
                case CreateRecordState.CreatingFailed:
                    // After a failed creation, only a BackOffice/Finish section is written. It
                    // holds a local-time timestamp with four fractional-second digits.
                    var sectionTimeStamp = new Section(TypeOfControl.BackOffice.ToString(), TypeOfWorkflowControl.Finish.ToString());
                    var timeStamp = XmlConvert.ToString(DateTime.Now, "yyyy-MM-ddTHH:mm:ss.ffff");
                    ICustomerReportItem ownRootChildTimeStamp = new Text("TimeStamp", timeStamp);
                    sectionTimeStamp.addChild(ref ownRootChildTimeStamp);
                    _customerReportFileHandler.AddDataToFile(sectionTimeStamp);
                    break;
            }

            await base.ProceedAsync();
        }

        /// <summary>
        /// There is unsaved data as soon as any settings value differs from its default.
        /// </summary>
        public override bool HasUnsavedData => Settings.HasModifications;

        /// <summary>
        /// Builds the AdditionalCertificateData section in a fixed order: first the six device
        /// items from initialization, then the next service date and the four settings values. The
        /// whole section is passed to the file handler in a single call.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            var section = new Section("CertificateData", "AdditionalCertificateData");
            section.addChild(ref _swVersion);
            section.addChild(ref _hwVersion);
            section.addChild(ref _rackType);
            section.addChild(ref _operatingHours);
            section.addChild(ref _lastServiceDate);
            section.addChild(ref _requiredPartsDetected);

            // Uses the user's date when ShowServiceDates is true, and otherwise the device date
            // captured during initialization.
            ICustomerReportItem nextServiceDate =
                new Text(AdditionalCertificateData.NextServiceDate.ToString(), string.Empty, ShowServiceDates ? Settings.NextServiceDate : _nextServiceDate);
            section.addChild(ref nextServiceDate);

            // A settings text that is exactly empty is written as NAbig. The same rule applies
            // below to the serial number, software version and remarks.
            ICustomerReportItem type =
                new Text(AdditionalCertificateData.Type.ToString(), string.Empty,
                    Settings.Type == string.Empty
                        ? WorkflowBaseText.NAbig
                        : Settings.Type);
            section.addChild(ref type);

            ICustomerReportItem serialNumber =
                new Text(AdditionalCertificateData.SerialNumber.ToString(), string.Empty,
                    Settings.SerialNumber == string.Empty
                        ? WorkflowBaseText.NAbig
                        : Settings.SerialNumber);
            section.addChild(ref serialNumber);

            ICustomerReportItem instrumentSoftwareVersion =
                new Text(AdditionalCertificateData.InstrumentSoftwareVersion.ToString(), string.Empty,
                    Settings.SwVersion == string.Empty
                        ? WorkflowBaseText.NAbig
                        : Settings.SwVersion);
            section.addChild(ref instrumentSoftwareVersion);

            ICustomerReportItem remarks =
                new Text(AdditionalCertificateData.Remarks.ToString(), string.Empty,
                    Settings.Remarks == string.Empty
                        ? WorkflowBaseText.NAbig
                        : Settings.Remarks);
            section.addChild(ref remarks);

            _customerReportFileHandler.AddDataToFile(section);
        }
    }
}
