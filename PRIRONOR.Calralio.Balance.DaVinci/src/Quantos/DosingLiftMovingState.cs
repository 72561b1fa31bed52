namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Ready has no comment of its own; like the others it takes its number from declaration order.
    /// </summary>
    public enum DosingLiftMovingState
    {
        Ready,

        // moving of the swing weg / sliding weg is running
        Running,

        // error by moving actions
        Error,

        // correct upper corpus is not inserted
        VialNotAllowed,

        // moving states moving to vial is allow
        VialRequested,
    }
}
