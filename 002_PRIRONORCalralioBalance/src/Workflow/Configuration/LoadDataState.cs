namespace PRIRONOR.Calralio.Balance.Workflow.Configuration
{
    /// <summary>
    /// Stages of loading configuration data, declared in loading order.
    /// </summary>
    public enum LoadDataState
    {
        Initialized,

        CellDataLoaded,

        TypeDataLoaded,

        ConfigurationLoaded
    }
}
