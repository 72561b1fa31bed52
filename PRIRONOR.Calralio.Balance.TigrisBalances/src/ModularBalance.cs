/*
 * Reads the device identifiers and the Bridge, terminal and option software versions from the
 * balance through I14Reader, pairs them by position and caches the pairs in a field on first use.
 * Each of the three overridden version getters fills that shared cache if it is still empty, then
 * looks up its own identifier in it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class ModularBalance : Sics.Balance.ModularBalance
    {
        public ModularBalance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core) : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core) { }
        /// <summary>
        /// Cache of (identifier, version) pairs; it stays null until a version getter first
        /// succeeds and is never refreshed afterwards.
        /// </summary>
        List<Tuple<string, string>> deviceIDVersions;        

        private async Task<List<string>> GetBridgeTermOptionSoftwareVersionAsync(System.Threading.CancellationToken cancellationToken)
        {
            List<String> softwareVersionList = await I14Reader.GetBridgeTerminalOptionSoftwareVersionAsync(this.SicsClient, cancellationToken);

            return softwareVersionList;
        }

		private async Task<List<string>> GetDeviceIdentifiersAsync(System.Threading.CancellationToken cancellationToken)
		{
			List<String> deviceIdentifiers = await I14Reader.GetDeviceIdentifiersAsync(this.SicsClient, cancellationToken);

			return deviceIdentifiers;
		}

        /// <summary>
        /// Both lists are read from the balance, and entries are paired by index, so the version
        /// list needs at least as many entries as the identifier list or the indexer throws; extra
        /// versions are ignored. For example, identifiers ["Bridge","Terminal"] with versions
        /// ["a","b"] give (Bridge,a) and (Terminal,b).
        /// </summary>
        public async Task<List<Tuple<string, string>>> GetDeviceIdentifierVersionsAsync(System.Threading.CancellationToken cancellationToken)
        {
            List<String> deviceIdentifiers = await GetDeviceIdentifiersAsync(cancellationToken);
            List<String> softwareVersions = await GetBridgeTermOptionSoftwareVersionAsync(cancellationToken);

            var i = 0;
            var deviceIDVersionsResult = new List<Tuple<string, string>>();

            foreach (var id in deviceIdentifiers)
            {
                deviceIDVersionsResult.Add(new Tuple<string, string>(id, softwareVersions[i]));
                i++;
            }

            return deviceIDVersionsResult;
        }

        public async override Task<string> GetBridgeSoftwareVersionAsync(System.Threading.CancellationToken cancellationToken)
        {
            // If the fetch throws, the field stays null and the next call to any of the three
            // getters tries again.
            if (deviceIDVersions == null)
                deviceIDVersions = await GetDeviceIdentifierVersionsAsync(cancellationToken);

            // The match is exact and case-sensitive; if no "Bridge" entry exists, Find returns
            // null and the method returns null.
            return deviceIDVersions.Find(m => m.Item1 == "Bridge")?.Item2;
        }
        public async override Task<string> GetTerminalSoftwareVersionAsync(System.Threading.CancellationToken cancellationToken)
        {
            if (deviceIDVersions == null)
                deviceIDVersions = await GetDeviceIdentifierVersionsAsync(cancellationToken);

            return deviceIDVersions.Find(m => m.Item1 == "Terminal")?.Item2;
        }
        public async override Task<string> GetOptionSoftwareVersionAsync(System.Threading.CancellationToken cancellationToken)
        {
            if (deviceIDVersions == null)
                deviceIDVersions = await GetDeviceIdentifierVersionsAsync(cancellationToken);

            return deviceIDVersions.Find(m => m.Item1 == "Option")?.Item2;
        }
    }
}
