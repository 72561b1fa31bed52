/*
 * Base class for PBK balances that builds the balance condition from the balance mode and two SICS
 * reads: "M03" for auto zero and "M02" for environment mode. Inclination is always reported as
 * Normal and value release as On. Each read parses its response with a lambda that expects exactly
 * two fields and maps the second one. Any other field count or value throws
 * ResponseParsingException, which ends the whole call.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK
{
    public abstract class Balance : OemBalances.Balance.Balance
    {
        public Balance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, I14Reader i14Reader, IBuiltInWeights builtInWeights, ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, i14Reader, builtInWeights, core)
        {
        }

        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            // The reads run one after another, first the balance mode, then auto zero, then
            // environment mode; an exception in any of them skips the rest.
            var balanceMode = await GetBalanceModeAsync(cancellationToken);
            // Fixed here rather than read from the balance.
            var inclinationState = InclinationState.Normal;

            var weighingSetting = new WeighingSetting
            {
                AutoZero = await new SingleReadCommand<AutoZero>
                    (
                        SicsClient,
                        data =>
                        {
                            // Field 0 is skipped and field 1 holds the setting, so a two-field
                            // response ending in "1" gives AutoZero.On.
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }

                            switch (data[1])
                            {
                                case "0":
                                    return AutoZero.Off;
                                case "1":
                                    return AutoZero.On;
                                default:
                                    throw new ResponseParsingException();
                            }
                        },
                        "M03"
                    )
                    .ExecuteAsync(cancellationToken, discardData: true),
                ValueRelease = ValueRelease.On,
                EnvironmentMode = await new SingleReadCommand<EnvironmentMode>
                (
                    SicsClient,
                    data =>
                    {
                        if (data.Count != 2)
                        {
                            throw new ResponseParsingException();
                        }

                        // Codes "0" to "4" map in order to Invalid, Weighing,
                        // IndustrialWeighingOrFilling, HighAccuracy and SortWeighing; for example,
                        // "3" gives HighAccuracy.
                        switch (data[1])
                        {
                            case "0":
                                return EnvironmentMode.Invalid;
                            case "1":
                                return EnvironmentMode.Weighing;
                            case "2":
                                return EnvironmentMode.IndustrialWeighingOrFilling;
                            case "3":
                                return EnvironmentMode.HighAccuracy;
                            case "4":
                                return EnvironmentMode.SortWeighing;
                            default:
                                throw new ResponseParsingException();
                        }
                    },
                    "M02"
                ).ExecuteAsync(cancellationToken, discardData: true)
            };
            return new BalanceCondition(balanceMode, inclinationState, null, weighingSetting);
        }
    }
}
