/*
 * What a balance display shows: weight, taring, zeroing or offline.
 */
namespace PRIRONOR.Calralio.Balance.Tools
{
    public enum BalanceDisplayState
    {
        DisplayingWeight,
        Taring,       
        Zeroing,
        Offline
    }
}
