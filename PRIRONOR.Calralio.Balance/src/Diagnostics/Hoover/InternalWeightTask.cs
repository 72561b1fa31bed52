namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    /// <summary>
    /// Steps of an internal weight move; Idle means no move is under way.
    /// </summary>
    public enum InternalWeightTask
    {
        Up,
        Down,
        Idle,
        // The names the laboratory balances (part 007) use.
        MoveInternalWeightUp = Up, MoveInternalWeightDown = Down, NoMovement = Idle,
        // The names the MarcoPolo balances (part 026) use.
        NoAction = Idle
    }
}
