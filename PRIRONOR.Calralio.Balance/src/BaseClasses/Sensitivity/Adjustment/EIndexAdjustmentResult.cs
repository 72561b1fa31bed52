namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    /// <summary>
    /// The fields of an adjustment answer of the balance: the identifier ("C" result, "D" debug,
    /// "R" request), then for "C" the deviation from the target value, for "R" the code whose parity
    /// tells what is asked for, followed by the PAE field.
    /// </summary>
    public enum EIndexAdjustmentResult
    {
        Indentifier = 2,
        DeltaValue = 3,
        OddEven = 3,
        Pae = 4
    }
}
