// Stand-in for CDeviceAdapterException of the vendor DeviceAdapter assembly. Its message names the
// failure and the message id, e.g. "eErrorCode_Autosampler_CommandDenied, MsgId:3F0, Code:5",
// the form jalraRio's DrabeBexError.handleException reads.
using System;

namespace DeviceAdapter
{
    public class CDeviceAdapterException : Exception
    {
        public CDeviceAdapterException(string message) : base(message)
        {
        }

        /// <summary>
        /// Callers release the exception with this once handled; the stand-in holds nothing to
        /// release.
        /// </summary>
        public void finalize()
        {
        }
    }
}
