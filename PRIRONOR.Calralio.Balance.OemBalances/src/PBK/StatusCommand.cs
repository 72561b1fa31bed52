/*
 * A status command for PBK balances that treats a response whose first field is "C" as successful
 * completion before the base parsing sees it. All other responses go to the base class, and a
 * response with no fields throws ResponseParsingException.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK
{
    public class StatusCommand : Sics.StatusCommand
    {
        public StatusCommand
            (
                ISicsClient sicsClient,
                string requestCode,
                string responseCode = null
            ) : base(sicsClient, requestCode, responseCode)
        {
        }

        public StatusCommand
        (
            ISicsClient sicsClient,
            string requestCode,
            IEnumerable<string> responseCodes
        ) : base(sicsClient, requestCode, responseCodes)
        {
        }

        protected override State OnNewResponse(Response response)
        {
            if (response.Data.Count < 1)
            {
                throw new ResponseParsingException();
            }

            // if the first element of the response is "C",
            // the command has terminated in state C
            var status = response.Data.First();

            // Returning here skips the base handling for "C", so a response of just "C" ends the
            // command as a success.
            if (status == "C")
            {
                return State.Success;
            }

            return base.OnNewResponse(response);
        }
    }
}
