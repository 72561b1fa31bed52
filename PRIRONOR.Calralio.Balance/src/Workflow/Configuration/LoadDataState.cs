/*
 * Names the steps of loading balance configuration data, from Initialized through cell data and
 * type data to ConfigurationLoaded.
 */
namespace PRIRONOR.Calralio.Balance.Workflow.Configuration
{
    public enum LoadDataState
    {
        Initialized,

        CellDataLoaded,

        TypeDataLoaded,

        /// <summary>
        /// ConfigurationLoaded is 3; the later names take distinct values from 4 onward, so none
        /// aliases the four steps above.
        /// </summary>
        ConfigurationLoaded,
        // The names the Tigris balances (part 032) use.
        CalibrationApproved, Completed, Finished, LoadCellData, LoadCellDataFinished, LoadComplete, LoadLoadCell, LoadMechanical, LoadTypeData, LoadTypeDataFinished, LoadingLoadCellData, LoadingTypeData, ManualCalibrationWeight, ReadyForLoad, SaveConfiguration, Start, TypeData
    }
}
