/*
 * Runs the SICS M21 command and reads its three-field replies, where the second field selects the
 * reply kind and the third carries data. A reply whose second field is 1 sets Unit from its
 * numeric id, and one whose second field is 2 keeps the command running. Otherwise the first field
 * decides: A keeps it running, B completes it, and any other status throws CommandFailedException.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class M21BugCommand : SicsCommand
    {
        public M21BugCommand(ISicsClient sicsClient)
            : base(sicsClient, "M21")
        {
        }

        public Unit Unit { get; private set; }

        protected override State OnNewResponse(Response response)
        {
            // Any reply without exactly three fields is rejected as unparsable.
            if (response.Data.Count != 3)
                throw new ResponseParsingException();

            // int.Parse throws on a non-numeric third field.
            if (response.Data[1] == "1")
                Unit = Converter.UnitFromId(int.Parse(response.Data[2]));

            // This returns before the status check, so a reply "I 2 x" still keeps the command
            // running.
            if (response.Data[1] == "2")
                return State.IsRunning;

            switch (response.Data.First())
            {
                case "A":
                    return State.IsRunning;
                case "B":
                    return State.Completed;
                case "I":
                    ThrowCommandFailedException(response);
                    break;
                case "L":
                    ThrowCommandFailedException(response);
                    break;
                default:
                    ThrowCommandFailedException(response);
                    break;
            }

            return State.IsRunning;
        }

        /// <summary>
        /// Because OnNewResponse admits only three-field replies, the exception message here is
        /// always the third field.
        /// </summary>
        private static void ThrowCommandFailedException(Response response)
        {
            if (response.Data.Count < 2)
            {
                throw new CommandFailedException(response, "Command failed with status " + response.Data.First().ToString());
            }

            if (response.Data.Count > 2)
            {
                throw new CommandFailedException(response, response.Data[2]);
            }

            throw new CommandFailedException(response, response.Data[1]);
        }
    }
}
