/*
 * Reply parsed from received JSON; Engine treats a non-null ResponseToCommand as the command's
 * reply.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Checkweigher.Communication
{
    public class ResponseMessage
    {
        public string ResponseToCommand { get; set; }

        public Dictionary<string, string> ResponseData { get; set; }
    }
}
