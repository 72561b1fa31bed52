/*
 * Lifecycle states of the balance readout; only DisplayingWeight allows tare and zero.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances.BalanceDisplay
{
    public enum BalanceDisplayState
    {
        DisplayingWeight,
        Taring,
        Zeroing,
        Offline,
    }
}
