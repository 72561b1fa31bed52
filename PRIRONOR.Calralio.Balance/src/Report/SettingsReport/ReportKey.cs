/*
 * String keys that name the sections and fields of a settings report. Most take their own
 * identifier through nameof, so renaming such a constant also changes the key text. Being const,
 * each value is compiled into every caller, so other assemblies keep the old text until rebuilt.
 */
namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public static class ReportKey
    {
        public const string Actualcalibrationdate = nameof(Actualcalibrationdate);
        public const string BalanceConfigurationExportHeader = nameof(BalanceConfigurationExportHeader);
        public const string BalanceInfoHeader = nameof(BalanceInfoHeader);
        public const string BalanceSettingsHeader = nameof(BalanceSettingsHeader);
        public const string CertificateReference = nameof(CertificateReference);
        /// <summary>
        /// A literal rather than nameof: the text ends in ID in capitals, so it differs from the
        /// constant's own name.
        /// </summary>
        public const string CertificateId = "CertificateID";
        public const string DeviceInformation = nameof(DeviceInformation);
        public const string EndOfDocument = nameof(EndOfDocument);
        public const string Environment = nameof(Environment);
        public const string EnvironmentalConditions = nameof(EnvironmentalConditions);
        public const string EnvironmentMode = nameof(EnvironmentMode);
        public const string InstrumentSettings = nameof(InstrumentSettings);
        public const string ProcedureText = nameof(ProcedureText);
        /// <summary>
        /// Profiletype keeps a lowercase t; WeighingProfileProfiletype below reuses this exact
        /// text.
        /// </summary>
        public const string Profiletype = nameof(Profiletype);
        public const string NextTestingDate = nameof(NextTestingDate);
        public const string Nextcalibrationdate = nameof(Nextcalibrationdate);
        public const string Readability = nameof(Readability);
        public const string Remarks = nameof(Remarks);
        public const string ReportTitle = nameof(ReportTitle);
        public const string ServiceProfile = nameof(ServiceProfile);
        public const string Smallestnetweight = nameof(Smallestnetweight);
        public const string Signature = nameof(Signature);
        public const string Status = nameof(Status);
        public const string SystemSettings = nameof(SystemSettings);
        public const string TitlePage = nameof(TitlePage);
        /// <summary>
        /// TestingDate and TestingDates differ only by the trailing s, so a typo picks the other
        /// key.
        /// </summary>
        public const string TestingDate = nameof(TestingDate);
		public const string TestingDates = nameof(TestingDates);
        public const string ToleranceProfile = nameof(ToleranceProfile);
        public const string ToleranceProfileMinWeigh = nameof(ToleranceProfileMinWeigh);
        public const string ToleranceProfileMinWeighType = nameof(ToleranceProfileMinWeighType);
        public const string ToleranceProfileCalibration = nameof(ToleranceProfileCalibration);
        public const string ValueRelease = nameof(ValueRelease);
        public const string WeighingMode = nameof(WeighingMode);
        public const string WeighingProfile = nameof(WeighingProfile);
        /// <summary>
        /// Written as literals, though each equals its own constant name, as nameof would give.
        /// </summary>
        public const string WeighingProfile1 = "WeighingProfile1";
        public const string WeighingProfile2 = "WeighingProfile2";
        public const string WeighingProfile3 = "WeighingProfile3";
        /// <summary>
        /// Uses nameof(Profiletype), so its value is the text Profiletype, the same string as the
        /// Profiletype key; a dictionary keyed by these strings sees them as one key.
        /// </summary>
        public const string WeighingProfileProfiletype = nameof(Profiletype);
        public const string ZeroDriftCompensation = nameof(ZeroDriftCompensation);
    }
}
