/*
 * Internal load-data progress, numbered explicitly from 0 (initialized) to 3 (configuration
 * loaded).
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData
{
    internal enum LoadDataState
    {
        Initialized = 0x00,
        CellDataLoaded = 0x01,
        TypeDataLoaded = 0x02,
        ConfigurationLoaded = 0x03,
    }
}
