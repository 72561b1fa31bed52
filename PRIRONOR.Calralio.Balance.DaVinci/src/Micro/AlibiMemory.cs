namespace PRIRONOR.Calralio.Balance.DaVinci.Micro
{
    /// <summary>
    /// Alibi memory for Micro.
    /// </summary>
    public class AlibiMemory : DaVinci.AlibiMemory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlibiMemory"/> class.
        /// </summary>
        /// <param name="sicsClient">SICS client instance.</param>
        /// <param name="balance">Balance instance.</param>
        public AlibiMemory(Sics.ISicsClient sicsClient, IModularBalance balance)
            : base(sicsClient, balance, 'F')
        {
        }
    }
}
