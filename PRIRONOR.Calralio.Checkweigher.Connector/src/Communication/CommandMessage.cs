/*
 * Holds a command name, string arguments and a token; Engine serializes it to JSON before sending.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Checkweigher.Communication
{
    public class CommandMessage
    {
        public string Command { get; set; }

        public Dictionary<string, string> Args { get; set; }

        public string Token { get; set; }
    }
}
