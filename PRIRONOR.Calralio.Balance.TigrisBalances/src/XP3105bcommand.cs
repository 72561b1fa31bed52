/*
 * Sends the XP3105 SICS command and decides the outcome from the first field of each reply.
 * Statuses A and B complete the command, while I, L and any other status raise
 * CommandFailedException with a message taken from the reply.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class XP3105bcommand: SicsCommand
    {
		public XP3105bcommand(ISicsClient sicsClient): base(sicsClient, "XP3105", null) { }

        protected override State OnNewResponse(Response response)
        {
            // First() throws InvalidOperationException if the reply carries no data fields.
            switch (response.Data.First())
            {
                case "A":
                    // Success.
                    return State.Completed;

                case "B":
                    // Command accepted.
                    return State.Completed;

                case "I":
                    // Permission denied. A PIN is required.
                    ThrowCommandFailedException(response);
                    break;                

                case "L":
                    // Command currently not allowed. Terminal not in service mode.
                    ThrowCommandFailedException(response);
                    break;                

                default:
                    // Unexpected.
                    ThrowCommandFailedException(response);
                    break;
            }

            return State.Completed;
        }

        /// <summary>
        /// The message comes from the field count: one field gives a generic text with the status,
        /// exactly two use the second field, and three or more use the third. For example,
        /// ["I","x","y"] gives the message "y".
        /// </summary>
        private static void ThrowCommandFailedException(Response response)
        {
            if (response.Data.Count < 2)
            {
                throw new CommandFailedException(response, "Command failed with status " +
                    response.Data.First());
            }
            else if (response.Data.Count > 2)
            {
                throw new CommandFailedException(response, response.Data[2]);
            }
            else
            {
                throw new CommandFailedException(response, response.Data[1]);
            }
        }
    }
}
