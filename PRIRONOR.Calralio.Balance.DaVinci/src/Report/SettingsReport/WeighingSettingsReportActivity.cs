/*
 * Runs the DaVinci weighing settings report activity. On activation it resolves the device serial
 * number, checks that the DSM service knows the device, checks the technician's rights, and then
 * loads any suspended report. With no suspended report, setting AsFoundFileName builds an as-found
 * report from the chosen XML file. Once the state is ReportAvailable, setting AsLeftFileName
 * merges an as-left report into it. Every import first compares the file's bridge serial number
 * with the device and sets ErrorState on a mismatch. Saving and record output use the DaVinci V2
 * report subclass, drop the min-weigh type row, and print the tolerance profile section as
 * three-column rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport;

public class WeighingSettingsReportActivity : Balance.Report.SettingsReport.WeighingSettingsReportActivity
{
    public WeighingSettingsReportActivity(ICore core, IArmService armService, IRecordService recordService, FileReportCreator reportCreator, IBalance balance, DSM.IDsmService dsmService) : base(core, armService, recordService, reportCreator,
        balance, dsmService)
    {
        // This marks the activity as DaVinci so that the shared base logic can branch on it.
        IsBalanceDaVinci = true;
    }

    private ErrorState _errorState;

    public ErrorState ErrorState
    {
        get => _errorState;
        // An unchanged value returns early, so no redundant notification is raised.
        set
        {
            if (value == _errorState) return; _errorState = value;
            RaisePropertyChanged(nameof(ErrorState));
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Before the core is initialized, the serial number comes from the context's DSM device;
        // afterwards it is read from the balance itself.
        DeviceSerialNumber = Core.CoreState != CoreState.Initialized ? Core.Context.DsmDevice.SerialNumber : await Balance.GetSerialNumberAsync(cancellationToken);
        DSM.IDsmDevice[] resultDsmDevices = null;

        string exception;
        try
        {
            resultDsmDevices = await DsmService.GetDsmDevices(DeviceSerialNumber);
            exception = "";
        }
        catch (Exception e)
        {
            exception = e.Message;
        }
        // Because && binds tighter than ||, this means an empty device array, or any exception
        // from the lookup.
        if (resultDsmDevices != null && resultDsmDevices.Length == 0 || !string.IsNullOrEmpty(exception))
        {
            State = BalanceSettingsReportState.NoDeviceOrConnectionError;
            return;
        }
        // The rights XML must contain the UserRightsNode; a missing node or the exact text "False"
        // denies access, and any other text lets the activity continue.
        var resultUserRightsXml = await ArmService.GetRightsManagementDataAsync(Core.Session.User.TechnicianId, ServiceTools.DmsSetupReport);
        var userRightsXml = new XmlDocument();
        userRightsXml.LoadXml(resultUserRightsXml);
        var userRight = userRightsXml.SelectSingleNode(UserRightsNode);
        if (userRight == null || userRight.InnerText == "False")
        {
            State = BalanceSettingsReportState.NoPermission;
        }
    }

    protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
    {
        // Activation has already ended in an error state, so no report is loaded.
        if (State == BalanceSettingsReportState.NoDeviceOrConnectionError || State == BalanceSettingsReportState.NoPermission) //Already set in OnActivate
        {
            return;
        }
        try
        {
            await OnActivateReport();
        }
        catch (Exception e)
        {
            // The exception is logged here and then rethrown, so the caller still sees the
            // failure.
            Logger.Error(e);
            throw;
        }
    }

    protected override Task OnActivateReport()
    {
        // A suspended report reopens in view mode. Its certificate data is copied from the V2
        // report when one was loaded; otherwise a new certificate group is created.
        Report = LoadSuspendedReport();
        if (Report != null)
        {
            Mode = ReportMode.View;
            State = BalanceSettingsReportState.ReportAvailable;
            CertificateReferenceData = ReportV2?.CopyCertificateReferenceSection() ?? CreateCertificateReferenceGroup();
        }
        else
        {
            Mode = ReportMode.View;
            // The activity now waits for an as-found file to be chosen, which happens through the
            // AsFoundFileName setter.
            State = BalanceSettingsReportState.NoReportAvailable;
        }

        return Task.FromResult(0);
    }

    public override string AsFoundFileName
    {
        get
        {
            return base.AsFoundFileName;
        }
        set
        {
            // The field is set before building because CreateReport reads AsFoundFileName to
            // choose the file.
            _asFoundFileName = value;
            // A report is built only when none exists yet; in any other state the new name is just
            // stored.
            if (State == BalanceSettingsReportState.NoReportAvailable)
            {
                try
                {
                    // Result blocks on the async build and wraps any failure in an
                    // AggregateException.
                    Report = CreateReport(ReportMode.AsFound).Result;
                    Mode = ReportMode.Edit;
                    CertificateReferenceData = CreateCertificateReferenceGroup();
                    State = BalanceSettingsReportState.AsFoundReportAvailable;
                }
                catch (AggregateException e)
                {
                    if (e.InnerException != null)
                    {
                        // The inner exception, such as the invalid-file or serial-mismatch
                        // ArgumentException, is rethrown with its original stack trace instead of
                        // the wrapper.
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            RaisePropertyChanged(nameof(AsFoundFileName));
        }
    }

    public override string AsLeftFileName
    {
        get { return _asLeftFileName; }
        set
        {
            _asLeftFileName = value;
            // The as-left data is merged only into a report in the ReportAvailable state, which
            // OnActivateReport sets for a suspended report.
            if (State == BalanceSettingsReportState.ReportAvailable)
            {
                try
                {
                    Report.Merge(CreateReport(ReportMode.AsLeft).Result);
                    // This runs after the merge so that the copy rules in AsLeftReport can
                    // overwrite the merged values.
                    AsLeftReport();
                    State = BalanceSettingsReportState.AsLeftReportAvailable;
                }
                catch (AggregateException e)
                {
                    if (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            RaisePropertyChanged(nameof(AsLeftFileName));
        }
    }

    public override async Task<Balance.Report.SettingsReport.SettingsReport> CreateReport(ReportMode mode)
    {
        // With file import on, the mode picks the file: AsFound uses AsFoundFileName, and any
        // other mode uses AsLeftFileName.
        if (UseFileImport)
        {
            if (mode == ReportMode.AsFound && string.IsNullOrEmpty(AsFoundFileName))
            {
                throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
            if (mode == ReportMode.AsLeft && string.IsNullOrEmpty(AsLeftFileName))
            {
                throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
            ((FileReportCreator) ReportCreator).FileName = mode == ReportMode.AsFound ? AsFoundFileName : AsLeftFileName;
        }
        FileReportCreator reportCreator = (FileReportCreator) ReportCreator;

        string serialNumber;
        try
        {
            // Any failure to read the serial number, such as a missing file, bad XML or a missing
            // header item, becomes one invalid-file error.
            serialNumber = reportCreator.GetBridgeSerialNumber();
        }
        catch (Exception)
        {
            throw new ArgumentException(Text.TheSelectedFileIsNotValid);
        }
        // A mismatch left over from an earlier file is cleared first, so only the current file
        // decides the flag.
        if (ErrorState == ErrorState.MismatchSerialNumber) ErrorState = ErrorState.NoError;
        // For example, a file whose serial number differs from DeviceSerialNumber sets
        // MismatchSerialNumber and throws before any report is built.
        if (serialNumber != DeviceSerialNumber)
        {
            ErrorState = ErrorState.MismatchSerialNumber;
            throw new ArgumentException(Text.TheSelectedFileDoesNotMatchDevice);
        }
        Balance.Report.SettingsReport.SettingsReport report;
        try
        {
            report = await ReportCreator.CreateAsync(CancellationTokenSource.Token,
                LocalizationManager.Translate(NameKey), GroupKeysToExport?.ToArray());
        }
        catch (Exception)
        {
            throw new ArgumentException(Text.TheSelectedFileIsNotValid);
        }

        // With the as-found/as-left feature on, the report's values are fixed to the requested
        // mode before it is returned.
        if (UseAsFoundAsLeftFeature)
        {
            report.FixValuesForMode(mode, true);
        }

        return report;
    }

    protected override void AsLeftReport()
    {
        // Copy values of System Settings group from active report to AsLeft report
        Report.CopyValuesToMode(ReportMode.AsLeft, new[] { "BalanceInfoHeader", "SystemSettings" });
        // Copy values from AsFound

        var elementsNotCopy = new[] { "ToleranceProfile", "ToleranceProfileMinWeigh", "ToleranceProfileCalibration" };

        // The three tolerance profile tables keep their own as-left values and are not overwritten
        // from as-found.
        ReportV2.CopyAsFoundToAsLeftExcept(elementsNotCopy);
    }

    public override Balance.Report.SettingsReport.SettingsReport LoadSuspendedReport()
    {
        var reportV1 = FileHandler.LoadSuspendedReport(Core.Context.DsmDevice, OutputFile);
        var reportV2 = FileHandler.LoadSuspendedReportV2(Core.Context.DsmDevice, OutputFileV2);
        // The loaded V2 report is copied into a DaVinci subclass so that DaVinci overrides such as
        // UpdateProcedureSection apply to it.
        if (reportV2 != null)
        {
            ReportV2 = new SettingsReportV2DaVinci();
            ReportV2.CopyV2FromSource(reportV2);
        }

        // update report from V2
        Remarks = ReportV2 != null ? ReportV2.GetRemarks() : string.Empty;
        // The V1 report is what the activity edits and shows; the V2 report only supplies remarks
        // and certificate data.
        return reportV1;
    }

    /// <summary>
    /// In the ToleranceProfile section, this removes the first row keyed
    /// ToleranceProfileMinWeighType from each min-weigh table before export.
    /// </summary>
    protected override void RemoveItemsFromExportReportV2(ref SettingsReportV2 expReportV2)
    {
        foreach (SectionParameterSettings psSection in expReportV2.ParameterSettingsSections)
        {
            if (psSection.Key == "ToleranceProfile")
            {
                foreach (ParameterSettingsTable table in psSection.ParamSettingsTables)
                {
                    if (table.Key == "ToleranceProfileMinWeigh")
                    {
                        foreach (ParameterSettingsTableRow entry in table.Items)
                        {
                            if (entry.Key == "ToleranceProfileMinWeighType")
                            {
                                // Changing a collection during foreach makes the next step of that
                                // loop throw, so the loop breaks right after this remove.
                                table.Items.Remove(entry);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    protected override SettingsReportV2 CreateReportV2FromSettingsReport(Balance.Report.SettingsReport.SettingsReport saveReport, Device deviceInformation, string signature)
    {
        // Building the DaVinci subclass keeps its procedure-text override on the saved report.
        var reportV2 = new SettingsReportV2DaVinci();
        reportV2.CreateReportV2FromSettingsReport(saveReport, DocumentTypeName, CertificateReferenceData, signature, deviceInformation, Remarks);
        return reportV2;
    }

    protected override void CreateRecord_ParameterSettingsSections(SectionParameterSettings paramSettingsSection,
        ref FormattedResult formattedResult)
    {
        var paramSetKey = paramSettingsSection.Key;
        // The tolerance profile section gets its own three-column layout; all other sections use
        // the base formatting.
        if (paramSetKey == "ToleranceProfile")
        {
            CreateRecord_ToleranceProfileSection(paramSettingsSection, ref formattedResult);
            return;
        }
        else
        {
            base.CreateRecord_ParameterSettingsSections(paramSettingsSection, ref formattedResult);
        }
    }

    private void CreateRecord_ToleranceProfileSection(SectionParameterSettings parameterSection, ref FormattedResult formattedResult)
    {
        // A section with no tables writes nothing, not even its title.
        if (parameterSection.ParamSettingsTables.Count <= 0)
        {
            return;
        }
        formattedResult.AppendTitle(new Title { Key = parameterSection.Label });
        const string indent = "  ";

        foreach (var paramSetTable in parameterSection.ParamSettingsTables)
        {
            // Each table starts with a header row made of the table label and its two column
            // labels.
            formattedResult.AppendTableRow(new TableRowWeighingSettingsReport()
            {
                Values = new[] { paramSetTable.Label, paramSetTable.Column1Label, paramSetTable.Column2Label }
            });
            foreach (var row in paramSetTable.Items)
            {
                // Row labels are indented by two spaces, so "Max" is printed as "  Max" under its
                // table header.
                formattedResult.AppendTableRow(new TableRowWeighingSettingsReport()
                {
                    Values = new[] { indent + row.Label, row.Column1, row.Column2 }
                });
            }
            // An empty parameter adds spacing after each table.
            formattedResult.AppendParameter(new TranslatableParameter { Key = "", Value = "" });
        }
    }
}
