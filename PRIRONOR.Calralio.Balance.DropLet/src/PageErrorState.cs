namespace PRIRONOR.Calralio.Balance.DropLet
{
    /// <summary>
    /// Error level of a loaded page: no error, all data missing, or date present without cell data.
    /// </summary>
    public enum PageErrorState
    {
        /// <summary>
        /// No error 
        /// </summary>
        NoPageError,       
        /// <summary>
        /// Datum basis ID error
        /// </summary>
        AllDataError,      
        /// <summary>
        /// Datum basis only error
        /// </summary>
        DateWithoutCellDataError
    }
}
