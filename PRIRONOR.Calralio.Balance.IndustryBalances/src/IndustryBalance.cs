/*
 * Compact balance variant that gets most identity data over SICS commands with fallbacks. Unit and
 * weight data come from an SXI command whose useful answer arrives as a CommandFailedException
 * carrying a 10-field response. Serial number and TDNR try the I14 reader first. Cell ID and
 * software versions try one command and then another or a placeholder. Balance mode is fixed to
 * Weighing, and the balance condition is built from it.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Sics;
    using Sics.Balance;
    using Weighing;

    public class IndustryBalance : CompactBalance
    {
        private readonly I14Reader _i14Reader;
        private readonly ISicsClient _sicsClient;

        public IndustryBalance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            I14Reader i14Reader,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            _i14Reader = i14Reader;
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// The host unit is the unit reported for index 0. GetUnitAsync ignores the index, so this
        /// matches any other index.
        /// </summary>
        public override async Task<Unit> GetHostUnitAsync(CancellationToken cancellationToken)
        {
            return await GetUnitAsync(0, cancellationToken);
        }

        public override Task<decimal> GetLoadCellTemperature(CancellationToken cancellationToken)
        {
            return null;
        }

        public override async Task<IAdjustmentInfo> GetAdjustmentInfo(CancellationToken cancellationToken)
        {
            await Task.Delay(0);
            return new AdjustmentInfo();
        }

        /// <summary>
        /// The unit is read from the failure path. When SXI/SX fails with exactly 10 data fields,
        /// fields 0, 2 and 3 are parsed as a weight response and its display unit is returned. For
        /// example, a 10-field response gives WeightParser the fields [d0, d2, d3]. A failure with
        /// any other field count is rethrown. A successful command yields Unit.Undefined.
        /// </summary>
        public override async Task<Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            try
            {
                await new SingleStringReadCommand(_sicsClient, "SXI", "SX").ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException ex)
            {
                if (ex.Response.Data.Count == 10)
                {
                    return WeightParser.Parse(new Response("", new[] {ex.Response.Data[0], ex.Response.Data[2], ex.Response.Data[3]})).DisplayUnit;
                }
                throw;
            }

            return Unit.Undefined;
        }

        /// <summary>
        /// Only the mode is read from the device; inclination is always reported within limits and
        /// the two remaining arguments are null.
        /// </summary>
        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            var balanceMode = await GetBalanceModeAsync(cancellationToken);
            return new BalanceCondition(balanceMode, InclinationState.WithinLimits, null, null);
        }

        /// <summary>
        /// Any exception from the I14 reader, including cancellation, leads to the I4 command with
        /// a 3000 ms timeout. Its response must have exactly two fields, and the second one is the
        /// serial number.
        /// </summary>
        public override async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _i14Reader.GetSerialNumberAsync(SicsClient, cancellationToken);
            }
            catch (Exception)
            {
                return await new SingleReadCommand<string>(SicsClient,
                    data =>
                    {
                        if (data.Count != 2)
                            throw new ResponseParsingException();
                        return data[1];
                    }, "I4", "I4")
                        { TimeoutMs = 3000 }
                        .ExecuteAsync(cancellationToken);
            }
        }

        /// <summary>
        /// The bridge TDNR is used when the balance TDNR is null or when either I14 read throws. An
        /// exception from the bridge read in the catch block propagates to the caller.
        /// </summary>
        public override async Task<Tdnr> GetTdnrAsync(CancellationToken cancellationToken)
        {
            try
            {
                var tdNr = await _i14Reader.GetBalanceTdnrAsync(SicsClient, cancellationToken);
                if (tdNr == null)
                {
                    tdNr = await _i14Reader.GetBridgeTdnrAsync(SicsClient, cancellationToken);
                }

                return tdNr;
            }
            catch (Exception)
            {
                return await _i14Reader.GetBridgeTdnrAsync(SicsClient, cancellationToken);
            }
        }

        /// <summary>
        /// XP0305 is tried only when XP0361 throws for any reason. An error from XP0305 propagates.
        /// </summary>
        public override async Task<string> GetCellIdAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await new SingleStringReadCommand(SicsClient, "XP0361").ExecuteAsync(cancellationToken);
            }
            catch (Exception)
            {
                return await new SingleStringReadCommand(SicsClient, "XP0305").ExecuteAsync(cancellationToken);
            }
        }

        public override async Task<Tuple<string, string>[]> GetSoftwareVersionListAsync(CancellationToken cancellationToken)
        {
            var versionList = new List<Tuple<string, string>>();
            try
            {
                await new ListReadCommand(SicsClient,
                    data =>
                    {
                        if (data.Count != 4)
                            throw new ResponseParsingException();

                        versionList.Add(new Tuple<string, string>(data[2], data[3]));
                    }, "XM0021").ExecuteAsync(cancellationToken);
            }
            catch (Exception)
            {
                versionList.Add(new Tuple<string, string>("ToDo", "ToDo"));            
            }


            return versionList.ToArray();
        }

        public override async Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken)
        {
            await Task.Delay(0);
            return BalanceMode.Weighing;
        }

        public override async Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(SicsClient, "I2").ExecuteAsync(cancellationToken);
        }
    }
}
