/*
 * Runs a request code whose device answers arrive step by step, passing each answer's fields to a
 * callback from the caller and stopping when an answer starts with "C". Between steps the caller
 * calls Continue, which posts the request code followed by " C" on this same command, so the
 * exchange alternates between OnNewResponse and Continue.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Sics;

    public class AdjustmentWithStepControlCommand : StatusCommand
    {
        public delegate void ProcessNewItemDelegate(IReadOnlyList<string> data);

        private readonly ProcessNewItemDelegate _processNewItem;

        private readonly ISicsProcessor _sicsProcessor;

        private readonly string _commandString;

        public AdjustmentWithStepControlCommand(ISicsClient sicsClient, ProcessNewItemDelegate processNewItem, string requestCode, string responseCode = null)
            : base(sicsClient, requestCode, responseCode)
        {
            // The as cast leaves this null when the client does not implement ISicsProcessor, and
            // Continue needs it.
            _sicsProcessor = sicsClient as ISicsProcessor;
            _commandString = requestCode;
            if (processNewItem == null)
            {
                throw new ArgumentNullException(nameof(processNewItem));
            }

            _processNewItem = processNewItem;

            // The maximum timeout keeps the command alive however long a step waits.
            TimeoutMs = int.MaxValue;
        }

        protected override SicsCommand.State OnNewResponse(Response response)
        {
            var state = base.OnNewResponse(response);

            if (response.Data.First() == "C")
            {
                state = SicsCommand.State.Done;
            }

            _processNewItem(response.Data);

            return state;
        }

        public async Task Continue()
        {
            await _sicsProcessor.SendEmbeddedLineAsync(this, $"{_commandString} C");
        }
    }
}
