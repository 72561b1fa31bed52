/*
 * Extends the generic SICS balance with operations for a balance that is built from a separate
 * weighing bridge and terminal. Serial numbers and application selection are written with status
 * commands. Identity and feature queries are passed on to a single I14Reader held per instance,
 * and each call hands it the base class's SicsClient. Several getters are virtual or override the
 * base class, so a subclass can change where that information comes from.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ModularBalance : Balance, IModularBalance
    {
        /// <summary>
        /// One reader per balance instance; every query below reuses it with the same client.
        /// </summary>
        private readonly I14Reader _i14Reader = new I14Reader();

        public ModularBalance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core) : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
        }

        /// <summary>
        /// Sends XP0304 with the given text and completes when the command's status arrives; the
        /// value is not checked here.
        /// </summary>
        public Task SetBridgeSerialNumberAsync(string serialNumber, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XP0304")
                .AddArgument(serialNumber)
                .ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Combines a read and a write. With param left at -1 it reads XP0322 and returns fields 1
        /// and 2 of a three-field response; another field count throws, and int.Parse throws on
        /// non-numeric fields. Any other param writes both arguments, for example param 2 with
        /// paramFactory -1 sends 2 and -1, and returns null instead of reading back.
        /// </summary>
        public async Task<Tuple<int, int>> SelectableApplications(CancellationToken cancellationToken, int param = -1,
            int paramFactory = -1)
        {
            if (param != -1)
            {
                await new StatusCommand(SicsClient, "XP0322")
                    .AddArgument(param)
                    .AddArgument(paramFactory)
                    .ExecuteAsync(cancellationToken);
                return null;
            }
            Tuple<int,int> applications = await new SingleReadCommand<Tuple<int, int>>(SicsClient, data =>
            {
                if (data.Count != 3)
                    throw new ResponseParsingException();
                return new Tuple<int, int>(int.Parse(data[1]), int.Parse(data[2]));
            }
            , "XP0322").ExecuteAsync(cancellationToken);
            return applications;
        }

        public Task SetTerminalSerialNumberAsync(string serialNumber, CancellationToken cancellationToken)
        {
            // Uses XA1004, the terminal counterpart of the bridge serial-number command.
            return new StatusCommand(SicsClient, "XA1004")
                .AddArgument(serialNumber)
                .ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Exposes the same reader to subclasses, so their queries share one instance with the
        /// methods here.
        /// </summary>
        protected I14Reader I14Reader => _i14Reader;
        public Task<string> GetBridgeModelDesignationAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetBridgeModelDesignationAsync(SicsClient, cancellationToken);
        }
        public Task<string> GetTerminalModelDesignationAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetTerminalModelDesignationAsync(SicsClient, cancellationToken);
        }

        public virtual Task<string> GetBridgeSoftwareVersionAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetBridgeSoftwareVersionAsync(SicsClient, cancellationToken);
        }
        public virtual Task<string> GetTerminalSoftwareVersionAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetTerminalSoftwareVersionAsync(SicsClient, cancellationToken);
        }
        public virtual Task<string> GetOptionSoftwareVersionAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetOptionSoftwareVersionAsync(SicsClient, cancellationToken);
        }
        /// <summary>
        /// Replaces the base class's serial-number query with the reader's version for this kind of
        /// balance.
        /// </summary>
        public override Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetSerialNumberAsync(SicsClient, cancellationToken);
        }
        public Task<string> GetBridgeSerialNumberAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetBridgeSerialNumberAsync(SicsClient, cancellationToken);
        }
        public virtual Task<string> GetTerminalSerialNumberAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetTerminalSerialNumberAsync(SicsClient, cancellationToken);
        }
        public Task<Tdnr> GetBridgeTdnrAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetBridgeTdnrAsync(SicsClient, cancellationToken);
        }
        public Task<Tdnr> GetTerminalTdnrAsync(CancellationToken cancellationToken)
        {
            return _i14Reader.GetTerminalTdnrAsync(SicsClient, cancellationToken);
        }
        public Task<bool> IsDosingSystem(CancellationToken cancellationToken)
        {
            return _i14Reader.IsDosingSystem(SicsClient, cancellationToken);
        }

        public Task<bool> IsOnlyLiquidSystem(CancellationToken cancellationToken)
        {
            return _i14Reader.IsOnlyLiquidSystem(SicsClient, cancellationToken);
        }
        public Task<bool> HasAutoSampler(CancellationToken cancellationToken)
        {
            return _i14Reader.HasAutoSampler(SicsClient, cancellationToken);
        }
        public Task<bool> HasMultiChannelComponent(CancellationToken cancellationToken)
        {
            return _i14Reader.HasMultiChannelComponent(SicsClient, cancellationToken);
        }
        public Task<bool> HasIonizer(CancellationToken cancellationToken)
        {
            return _i14Reader.HasIonizer(SicsClient, cancellationToken);
        }
        public Task<bool> HasTopDoor(CancellationToken cancellationToken)
        {
            return _i14Reader.HasTopDoor(SicsClient, cancellationToken);
        }

        /// <summary>
        /// The keys that work the doors sit on the terminal: a balance without a terminal of its
        /// own has none.
        /// </summary>
        public async Task<bool> HasDoorKeys(CancellationToken cancellationToken)
        {
            try
            {
                // A terminal serial number that comes back non-null counts as a terminal being
                // present.
                return await _i14Reader.GetTerminalSerialNumberAsync(SicsClient, cancellationToken) != null;
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the serial-number query is taken to mean there
                // is no terminal, so the answer is false.
                return false;
            }
        }
    }
}
