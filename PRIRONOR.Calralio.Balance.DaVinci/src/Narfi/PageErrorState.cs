namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi
{
    /// <summary>
    /// Page error state
    /// </summary>
    public enum PageErrorState
    {
        /// <summary>
        /// There is no error on the page.
        /// </summary>
        NoPageError = 0,

        /// <summary>
        /// Error status for an "all data" variable.
        /// </summary>
        AllDataError = 1,

        /// <summary>
        /// Error status for a "date" variable, which has no "cell data" that determine the time or period.
        /// </summary>
        DateWithoutCellDataError = 2
    }
}
