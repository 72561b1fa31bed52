namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Standard
{
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;
    using PRIRONOR.Calralio.Sics;

    /// <summary>
    /// Standard adjustment of these balances: the balance runs the whole adjustment with the reference weight
    /// (in its definition unit) and reports each weight handling step until it is done. It serves every family with
    /// built-in weights (the base part's standard adjustment activity), hence it stands beside the OEM base classes.
    /// </summary>
    public class StandardAdjustment : OemStandardBaseAdjustment, IStandardAdjustment
    {
        private readonly IBalance _balance;

        public StandardAdjustment(ISicsClient sicsClient, IBalance balance)
            : base(sicsClient)
        {
            _balance = balance;
        }

        /// <summary>
        /// The base part's activity does not set the definition unit, as the OEM one does: the adjustment reads it.
        /// </summary>
        protected override async Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            DefinitionUnit = await _balance.GetDefinitionUnitAsync(cancellationToken);
        }

        protected override SicsCommand GetSicsCommand(decimal weight)
        {
            // The weights are loaded and unloaded during the command, hence the long timeout.
            return new ListReadCommand(SicsClient, OnNewResponse, "XP0603") { TimeoutMs = 180000 }.AddArgument(weight);
        }
    }
}
