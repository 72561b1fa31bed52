namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Selects the kind of customer report to build; values are implicit, so inserting a member
    /// shifts every later number.
    /// </summary>
    public enum TypeOfReport
    {
        /// <summary>
        /// no report
        /// </summary>
        None = 0,

        /// <summary>
        /// smart check report
        /// </summary>
        SmartCheckReport,

        /// <summary>
        /// cert for mc5
        /// </summary>
        MassComparatorCertificate,
        
        /// <summary>
        /// phlab calibration certificate report
        /// </summary>
        pHLabCalCert,

        /// <summary>
        /// phlab performance verification report
        /// </summary>
        pHLabPM,

        /// <summary>
        /// Cert for UVVIS
        /// </summary>
        UVVISCertificate,
        /// <summary>
        /// Maintenance report for UVVIS.
        /// </summary>
        UVVISMaintenanceReport,

        /// <summary>
        /// Titration operational test report.
        /// </summary>
        TitrationOperationalTest,
        /// <summary>
        /// Titration maintenance report.
        /// </summary>
        TitrationMaintenance,

        /// <summary>
        /// DrabeBex operational test report.
        /// </summary>
        DrabeBexOperationalTest,
        /// <summary>
        /// DrabeBex maintenance report.
        /// </summary>
        DrabeBexMaintenance,

        /// <summary>
        /// Burette calibration report.
        /// </summary>
        BuretteCalibration,

        /// <summary>
        /// CytoDirect maintenance report.
        /// </summary>
        CytoDirectMaintenance,
        /// <summary>
        /// CytoDirect performance verification report.
        /// </summary>
        CytoDirectPerformanceVerification,

        // The report types the parts name. A name is also the temporary file name and the DSM
        // document type name, so each is a type of its own; only the "no report" names are
        // aliases.
        Functional, FunctionalTest, Maintenance, Maintenancereport, Preventive, PreventiveMaintenance,
        PreventiveMaintenanceJob, Cert, Certificate_Input, InputsTest, SevenDirect, MassComparator,
        SmartCheck, Eccentricity, McLinearityDifferential, CertificateFsk, MaintenanceFsk, RawData,
        AquariusFunctionalTestReport, AquariusMaintenanceReport, AQUARIUS_FUNCTIONAL_TEST,
        AQUARIUS_SINGLE_MODULE_FUNCTIONAL_TEST, Adjustment, Calibration, BuretteISO8655Calibration,
        CYTODIRECT_MAINTENANCE, PV_REPORT,
        NoReport = None, Undefined = None, UNDEFINED = None
    }
}
