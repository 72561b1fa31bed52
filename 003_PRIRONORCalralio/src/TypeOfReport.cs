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
        CytoDirectPerformanceVerification
    }
}
