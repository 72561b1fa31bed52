/*
 * Names an event and its string data; Engine fills it from received JSON.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Checkweigher.Communication
{
    public class EventMessage
    {
        public string Event { get; set; }

        public Dictionary<string, string> EventData { get; set; }
    }
}
