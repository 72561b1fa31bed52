/*
 * Controls the balance's built-in weights through the XP2300 command. ApplyWeight writes a target
 * position, then repeatedly calls GetState until the state is no longer Unlocking.
 * GetNumberOfWeights and GetState send the same read but take different fields: the count from
 * field 1 and the state code from field 2.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class BuiltInWeights : IBuiltInWeights
    {
        private readonly ISicsClient _sicsProcessor;

        public BuiltInWeights(ISicsClient sicsProcessor)
        {
            if (sicsProcessor == null)
            {
                throw new ArgumentNullException(nameof(sicsProcessor));
            }

            _sicsProcessor = sicsProcessor;
        }

        public async Task ApplyWeight(CancellationToken cancellationToken, BuiltInWeight weight)
        {
            int targetStatus;

            // Maps AW to DW onto codes 0 to 3, the same codes ProcessStateResponse turns back into
            // the matching Unlocked states. Any other enum value throws before anything is sent.
            switch (weight)
            {
                case BuiltInWeight.AW:
                    targetStatus = 0; break;
                case BuiltInWeight.BW:
                    targetStatus = 1; break;
                case BuiltInWeight.CW:
                    targetStatus = 2; break;
                case BuiltInWeight.DW:
                    targetStatus = 3; break;
                default:
                    throw new ArgumentException(nameof(weight));
            }

            await new StatusCommand(_sicsProcessor, "XP2300").AddArgument(targetStatus).ExecuteAsync(cancellationToken);

            // Starting in Unlocking forces at least one state read. The loop then polls with no
            // delay and no limit until any other state comes back, including AllLocked.
            var state = BuiltInWeightsState.Unlocking;

            while (state == BuiltInWeightsState.Unlocking)
            {
                state = await GetState(cancellationToken);
            }
        }

        public async Task<int> GetNumberOfWeights(CancellationToken cancellationToken)
        {
            return await new SingleReadCommand<int>(_sicsProcessor, ProcessNumberOfWeightResponse, "XP2300").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Virtual so a subclass can report no built-in weights. This class always reports true.
        /// </summary>
        public virtual bool HasBuiltInWeights => true;

        public async Task<BuiltInWeightsState> GetState(CancellationToken cancellationToken)
        {
            return await new SingleReadCommand<BuiltInWeightsState>(_sicsProcessor, ProcessStateResponse, "XP2300").ExecuteAsync(cancellationToken);
        }

        private int ProcessNumberOfWeightResponse(IReadOnlyList<string> data)
        {
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            // Field 1 of the three-field response holds the count. A non-numeric value throws
            // FormatException.
            return int.Parse(data[1]);
        }

        private BuiltInWeightsState ProcessStateResponse(IReadOnlyList<string> data)
        {
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            // Codes 0 to 3 mean the matching weight is unlocked and 9 means unlocking. Any other
            // number falls to AllLocked, e.g. 5 yields AllLocked.
            switch (int.Parse(data[2]))
            {
                case 0:
                    return BuiltInWeightsState.AWUnlocked;
                case 1:
                    return BuiltInWeightsState.BWUnlocked;
                case 2:
                    return BuiltInWeightsState.CWUnlocked;
                case 3:
                    return BuiltInWeightsState.DWUnlocked;
                case 9:
                    return BuiltInWeightsState.Unlocking;
                default:
                    return BuiltInWeightsState.AllLocked;
            }
        }
    }
}
