/*
 * WMS balance that talks to the instrument through the SICS client held by the OEM base balance.
 * Weight reads, unit queries and the software version list each build a one-shot command object
 * per call, so the class keeps no state of its own. Connection-specific types such as
 * SerialComBalance derive from it and add nothing beyond their constructors.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.OemBalances.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS
{
    public abstract class Balance : OemBalances.Balance.Balance
    {
        #region CTOR

        public Balance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier,
            I14Reader i14Reader, IBuiltInWeights builtInWeights, ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, i14Reader, builtInWeights, core)
        {
        }

        #endregion


        #region Public methods

        #region SICS commands

        /// <summary>
        /// Builds a weight command from the SI and S command strings on each call and returns the
        /// sample it reads.
        /// </summary>
        protected override async Task<IWeightSample> ReadWeight(CancellationToken cancellationToken)
        { 
            return await new WeightCommand(SicsClient, "SI", "S").ReadWeight(cancellationToken);
        }


        /// <summary>
        /// Sends M21 and returns the unit for unit index 0 or 1. Any other index, or a reply that
        /// does not match the index, leaves the default of grams.
        /// </summary>
        public override async Task<Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            var unit = Unit.Gram;

            var command = new SingleReadCommand<Unit>(SicsClient, data =>
            {
                // A reply with any field count other than three aborts the command with a parsing
                // error.
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }
                // Only a reply whose second field matches the index sets the unit; the third field is the
                // unit id.
                if (index == 0 && data[1] == "0")
                {
                    unit = Converter.UnitFromId(Int32.Parse(data[2]));
                }
                if (index == 1 && data[1] == "1")
                {
                    unit = Converter.UnitFromId(Int32.Parse(data[2]));
                }


                return unit;

            }, "M21");
            // The method returns the captured local that the parser sets, not a value taken from
            // the command.
            await command.ExecuteAsync(cancellationToken, true);
            return unit;
        }


        /// <summary>
        /// Builds a one-entry list whose tuple holds the bridge software version in both slots.
        /// </summary>
        public override async Task<Tuple<string, string>[]> GetSoftwareVersionListAsync(CancellationToken cancellationToken)
        {
            var versionList = new List<Tuple<string, string>>();
            string version = await GetBridgeSoftwareVersionAsync(cancellationToken);
            versionList.Add(new Tuple<string, string>(version, version));

            return versionList.ToArray();
        }

        #endregion

        #endregion
    }
}
