/*
 * Load min weigh error codes; NoError comes first, so it is the default value.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh {
    public enum ErrorState {
        NoError, CommandFailed_L, LoadMinWeighFailed, InstrumentBusy 
    }
}
