namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    ///     Indication of the type of the measurement.
    /// </summary>
    public enum MeasurementType
    {
        /// <summary>
        ///     Pretest
        /// </summary>
        Pretest,

        /// <summary>
        ///     Test
        /// </summary>
        Test,

        /// <summary>
        /// None
        /// </summary>
        None
        ,

        /// <summary>
        /// Apretest
        /// </summary>
        Apretest,

        /// <summary>
        /// Bpretest
        /// </summary>
        Bpretest,

        /// <summary>
        /// Cpretest
        /// </summary>
        Cpretest,

        /// <summary>
        /// CpretestLast
        /// </summary>
        CpretestLast,

        /// <summary>
        /// A
        /// </summary>
        A,

        /// <summary>
        /// B
        /// </summary>
        B,

        /// <summary>
        /// C
        /// </summary>
        C,

        /// <summary>
        /// CLast
        /// </summary>
        CLast,
        // Other names the code uses for these values.
        PreTest = Pretest
    }
}
