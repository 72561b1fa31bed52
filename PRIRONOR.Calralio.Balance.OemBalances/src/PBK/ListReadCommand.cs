/*
 * A status command that hands the data of each response it handles to a caller-supplied delegate
 * after the base status handling, so callers can collect list items as they arrive. The delegate
 * is required, and passing null throws at construction.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK
{
    public class ListReadCommand : StatusCommand
    {
        public delegate void ProcessNewItemDelegate(IReadOnlyList<string> data);

        private readonly ProcessNewItemDelegate _processNewItem;

        public ListReadCommand(ISicsClient sicsClient, ProcessNewItemDelegate processNewItem, string requestCode, string responseCode = null)
            : base(sicsClient, requestCode, responseCode)
        {
            if (processNewItem == null)
            {
                throw new ArgumentNullException(nameof(processNewItem));
            }

            _processNewItem = processNewItem;
        }

        protected override State OnNewResponse(Response response)
        {
            // The base runs first, so a response it rejects by throwing never reaches the
            // delegate, while a "C" response still does.
            var state = base.OnNewResponse(response);
            _processNewItem(response.Data);

            return state;
        }
    }
}
