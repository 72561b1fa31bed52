using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard
{
    /// <summary>
    /// Base for standard adjustments: sends the reference weight to the instrument as a number in
    /// DefinitionUnit and maps the instrument's failure codes to an error type and result.
    /// </summary>
    public abstract class OemStandardBaseAdjustment : StandardAdjustmentBase, IOemStandardBaseAdjustment
    {
        public Unit DefinitionUnit { get; set; }

        public OemStandardBaseAdjustment(ISicsClient sicsClient) : base(sicsClient)
        {
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            // Busy and no error are set before any await so a rerun never shows the previous
            // outcome while the command is running.
            Result = PRIRONOR.Calralio.ExecutorResult.Busy;
            TypeOfError = EErrorType.None;

            try
            {
                await PerformAdditionalTasksBeforeStartingAdjustment(cancellationToken);

                // The weight is formatted in DefinitionUnit, so the number sent to the instrument
                // is in that unit, not in grams.
                var referenceWeight = ReferenceWeight.ToString(DefinitionUnit, true);

                decimal weight;
                // The parse result is ignored; if the text does not parse, weight stays 0 and that
                // 0 is what gets sent.
                decimal.TryParse(referenceWeight, out weight);

                //Send command to instrument to perform Test+
                var command = GetSicsCommand(weight);
                await command.ExecuteAsync(cancellationToken);

                Result = ExecutorResult.Done;
            }
            catch (CommandFailedException e)
            {
                // The instrument's failure code arrives as the exception message; only "0", "1"
                // and "2" have a specific meaning here.
                switch (e.Message)
                {
                    case "0":
                        //This indicates that the chosen test weight is too light for the balance.PA: W-bal -> 2
                        TypeOfError = EErrorType.WBal;
                        // Too light ends as Testfail, while too heavy below ends as Failed, so
                        // callers can tell the two apart.
                        Result = ExecutorResult.Testfail;
                        break;
                    case "1":
                        //This indicates that the chosen test weight is too heavy for the balance. PA: W-bal -> 3
                        TypeOfError = EErrorType.WBalTooHeavy;
                        Result = ExecutorResult.Failed;
                        break;
                    case "2":
                        //This indicates that the chosen test weight is not equal to the internally stored test weight. PS: W -> 2
                        TypeOfError = EErrorType.W;
                        Result = ExecutorResult.ActionNeeded;
                        break;
                    // Any other code is reported as coming from the instrument and left for the
                    // user to act on.
                    default:
                        TypeOfError = EErrorType.FromSics;
                        Result = ExecutorResult.ActionNeeded;
                        break;
                }
            }
        }

        /// <summary>
        /// Implement this instead of <see cref="Execute"/> if you need to perform additional tasks before executing sics command.
        /// </summary>
        protected virtual Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            //do nothing by default
            return Task.FromResult(0);
        }

        /// <summary>
        /// Subclasses build the instrument command from the reference weight already converted to
        /// DefinitionUnit.
        /// </summary>
        protected abstract SicsCommand GetSicsCommand(decimal weight);
    }
}
