/*
 * Serializable exception raised around DSM service provider failures, offering empty, message and
 * message-with-inner constructors and the protected constructor used for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.DSM
{
    [Serializable]
    public class DsmServiceProviderException: Exception
    {
		public DsmServiceProviderException() {}
		public DsmServiceProviderException(string message) : base(message) {}
		public DsmServiceProviderException(string message, Exception inner) : base(message, inner) {}
		protected DsmServiceProviderException(SerializationInfo info, StreamingContext context)	: base(info, context) {}
	}
}
