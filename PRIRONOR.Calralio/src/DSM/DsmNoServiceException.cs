/*
 * Exception for an unavailable DSM service; the inner-exception constructor takes its message from
 * the localized Text resources, and the protected constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.DSM
{
    [Serializable]
    public class DsmNoServiceException: Exception
    {
		public DsmNoServiceException() { }
		public DsmNoServiceException(Exception inner)
			: base(Text.DsmServiceUnavailable, inner) { }
		protected DsmNoServiceException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
    }
}
