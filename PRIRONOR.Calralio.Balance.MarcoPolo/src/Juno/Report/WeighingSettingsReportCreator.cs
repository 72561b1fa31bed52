/*
 * Assembles a balance settings report from four kinds of group: a header with title, export time
 * and current user, and a balance info group with model, serial number and software version read
 * from the device. These are followed by the editable group from the base creator and one group
 * for each of the first three weighing profiles. Connection errors while reading the info group
 * abort the report as ConnectionRequiredException. By contrast, failures reading individual
 * calibration or minimum weight values only blank that item. The profile keys WeighingProfile1 to
 * WeighingProfile3 are what the Juno view model searches for.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Sics.Balance;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using SettingsReport = PRIRONOR.Calralio.Balance.Report.SettingsReport.SettingsReport;
namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Report
{
    public class WeighingSettingsReportCreator : Sics.Balance.WeighingSettingsReportCreator, PRIRONOR.Calralio.Balance.Report.SettingsReport.IReportCreator
    {
        public WeighingSettingsReportCreator(IBalance balance, ICore core) : base(balance, core)
        {
        }

        /// <summary>
        /// Group order is fixed: header, balance info, editable group, then the profiles, which
        /// CreateWeighingProfilesGroup appends to report.Groups in place and so needs the report
        /// built first.
        /// </summary>
        public override async Task<SettingsReport> CreateAsync(CancellationToken cancellationToken, string title, string[] groupKeys)
        {
            SettingsReport report = new SettingsReport
            {
                Groups = new List<SettingsGroup>
                {
                    CreateHeaderGroup(title),
                    await CreateBalanceInfoGroup(cancellationToken),
                    CreateEditableGroup()
                }
            };

            await CreateWeighingProfilesGroup(cancellationToken, report);

            return report;
        }

        private SettingsGroup CreateHeaderGroup(string title)
        {
            SettingsGroup headerGroup = new SettingsGroup
            {
                Key   = "BalanceConfigurationExportHeader",
                Label = "Waagen-Konfigurationsexport",
                Value = title,
                Items = new ObservableCollection<SettingsItem>()
            };
            
            // Export time is local time formatted with the invariant culture, so the text does not
            // depend on the UI language.
            headerGroup.Items.Add(new SettingsItem { Key = "ExportDateTime", Label = DateTime.Now.ToString(CultureInfo.InvariantCulture) });
            // Reads the display name through _core.Session.User with no null checks, so a current
            // session user is required.
            headerGroup.Items.Add(new SettingsItem { Key = "CurrentUser",    Label = _core.Session.User.DisplayName });

            return headerGroup;
        }

        private async Task<SettingsGroup> CreateBalanceInfoGroup(CancellationToken cancellationToken)
        {
            string balanceType;
            string serialNumber;
            string softwareVersion;

            // All three reads share one try, so a ConnectorException from any of them aborts the
            // whole report; other exceptions, such as First() on an empty version list, pass
            // through unchanged.
            try
            {
                balanceType     = await ((IDevice)_balance).GetModelNameAsync(cancellationToken);
                serialNumber    = await ((IDevice)_balance).GetSerialNumberAsync(cancellationToken);
                // Only the second element of the first software version entry is shown.
                softwareVersion = (await _balance.GetSoftwareVersionListAsync(cancellationToken)).First().Item2;
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }

            SettingsGroup balanceInfoGroup = new SettingsGroup
            {
                Key   = "BalanceInfoHeader",
                Label = "WAAGE",
                Items = new ObservableCollection<SettingsItem>()
            };

            balanceInfoGroup.Items.Add(new SettingsItem { Key = "BalanceType",               Label = "Typ",       Value = balanceType });
            // Balance ID and terminal serial number are always "---"; only type, bridge serial
            // number and software version come from the device.
            balanceInfoGroup.Items.Add(new SettingsItem { Key = "BalanceId",                 Label = "Waagen-ID", Value = "---" });
            balanceInfoGroup.Items.Add(new SettingsItem { Key = "TerminalSerialNumber",      Label = "Term. SN",  Value = "---" });
            balanceInfoGroup.Items.Add(new SettingsItem { Key = "BridgeSerialNumber",        Label = "Brücken SN",Value = serialNumber });
            balanceInfoGroup.Items.Add(new SettingsItem { Key = "BalanceSoftwareVersion",    Label = "Softw.-V.",   Value = softwareVersion });

            return balanceInfoGroup;
        }

        private async Task CreateWeighingProfilesGroup(CancellationToken cancellationToken, SettingsReport report)
        {
            // These three reads run in sequence before any group is built, and their exceptions
            // are not caught here, so they propagate out of CreateAsync.
            var weighingProfiles  = await _balance.GetWeighingProfiles(cancellationToken, true);
            var calAndMwData      = await _balance.GetCalibrationAndMinWeighSettings(cancellationToken);
            string hwId = await _balance.GetHardwareIdentification(cancellationToken);
            // True for every hardware identification except this one value; it only affects the
            // profile type text.
            bool OptionTwoIsEnabled = hwId != "77000118";

            // Exactly three profile groups are built; the weighingProfiles lists are indexed
            // outside any try, so each needs at least three entries, while the calAndMwData
            // lookups below are guarded.
            for (int swIndex = 0; swIndex < 3; swIndex++)
            {
                SettingsGroup weighingProfileGroup = new SettingsGroup
                {
                    Key = "WeighingProfile" + (swIndex + 1),
                    Label= weighingProfiles.Item1[swIndex],
                    Items = new ObservableCollection<SettingsItem>(),
                    IsVisible = true,
                };

                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Status",              Label = Text.Status,              Value = weighingProfiles.Item2[swIndex] ? Text.Active : Text.Inactive });
                weighingProfileGroup.Items.Add(new SettingsItem { Key = "WeighingMode",        Label = Text.WeighingMode,        Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(weighingProfiles.Item3[swIndex])) });
                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Environment",         Label = Text.Environment,         Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(weighingProfiles.Item4[swIndex])) });
                weighingProfileGroup.Items.Add(new SettingsItem { Key = "ValueRelease",        Label = Text.ValueRelease,        Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(weighingProfiles.Item5[swIndex])) });
                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Readability",         Label = Text.Readability,         Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(weighingProfiles.Item7[swIndex])) });
                // Unlike Status, this Active/Inactive text is passed through Translate once more.
                weighingProfileGroup.Items.Add(new SettingsItem { Key = "ZeroDriftCompensation",Label= Text.ZeroDriftCompensation, Value = LocalizationManager.Translate(weighingProfiles.Item6[swIndex] ? Text.Active : Text.Inactive) });

                string dataValue;

                // Each calibration and minimum weight value has its own try, so a failing lookup
                // leaves only that item with a null Value and the rest of the group is still
                // filled.
                try
                {
                    dataValue = GetProfileTypeText(calAndMwData.Item3[swIndex], calAndMwData.Item5[swIndex], OptionTwoIsEnabled);
                }
                catch (Exception)
                {
                    dataValue = null;
                }

                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Profiletype",    Label = MarcoPoloText.ProfileType,    Value = dataValue });

                try
                {
                    dataValue = calAndMwData.Item2[swIndex];
                }
                catch (Exception)
                {
                    dataValue = null;
                }

                weighingProfileGroup.Items.Add(new SettingsItem { Key = "CertificateID",  Label = Text.CertificateId,     Value = dataValue });

                try
                {
                    // A date whose year is 1970 is shown as Text.NA; any other date uses the
                    // current culture's short date format.
                    dataValue = calAndMwData.Item3[swIndex].Year == 1970 ? Text.NA : calAndMwData.Item3[swIndex].ToShortDateString();
                }
                catch (Exception)
                {
                    dataValue = null;
                }

                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Actualcalibrationdate",  Label = Text.CalibrationDate,    Value = dataValue });

                try
                {
                    dataValue = calAndMwData.Item4[swIndex].Year == 1970 ? Text.NA : calAndMwData.Item4[swIndex].ToShortDateString();
                }
                catch (Exception)
                {
                    dataValue = null;
                }

                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Nextcalibrationdate",    Label = MarcoPoloText.NextCalibrationDate,Value = dataValue });

                Unit unit;

                // Value and unit are read together; if either fails, Value is null and the label
                // falls back to grams.
                try
                {
                    dataValue = calAndMwData.Item5[swIndex].ToString();
                    unit = calAndMwData.Item6[swIndex];
                }
                catch (Exception)
                {
                    dataValue = null;
                    unit = Unit.g;
                }

                // For example, with Unit.g the label is the localized text, " (", the unit's
                // invariant abbreviation and ")".
                string smallestNetWeightLabel = Text.SmallestNetWeight + " (" + unit.LocaleInvariantAbbreviation() + ")";
                weighingProfileGroup.Items.Add(new SettingsItem { Key = "Smallestnetweight",    Label = smallestNetWeightLabel , Value = dataValue });

                report.Groups.Add(weighingProfileGroup);
            }
        }

        /// <summary>
        /// Chooses the profile type from the calibration date, the smallest net weight and the
        /// option flag; a 1970 date counts as no calibration.
        /// </summary>
        private string GetProfileTypeText(DateTime calibrationDate, decimal? smallestNetWeightValue, bool OptionTwoIsEnabled)
        {
            if (calibrationDate.Year == 1970)
            {
                // With a 1970 date, only a non-null zero weight gives NoCalNoMw; a null or
                // non-zero weight gives OnlyMw.
                return ((smallestNetWeightValue == 0) && smallestNetWeightValue != null) ? MarcoPoloText.NoCalNoMw : MarcoPoloText.OnlyMw;
            }

            // A null weight also passes this test, because a lifted comparison of null with 0 is
            // not equal; e.g. a 2023 date with weight 5 gives WithCalAndMw when the option is on
            // and OnlyMw when it is off.
            if (smallestNetWeightValue != 0)
            {
                return OptionTwoIsEnabled ? MarcoPoloText.WithCalAndMw : MarcoPoloText.OnlyMw;
            }

            // Reached only for a zero weight with a non-1970 date: OnlyCal with the option,
            // NoCalNoMw without it.
            return OptionTwoIsEnabled ? MarcoPoloText.OnlyCal : MarcoPoloText.NoCalNoMw;
        }
    }
}
