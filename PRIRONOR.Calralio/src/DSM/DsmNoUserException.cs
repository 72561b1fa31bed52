/*
 * Serializable exception for a missing DSM user, with the standard empty, message and
 * message-with-inner constructors plus the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.DSM
{
    [Serializable]
    public class DsmNoUserException: Exception
    {
		public DsmNoUserException() { }
		public DsmNoUserException(string message) : base(message) { }
		public DsmNoUserException(string message, Exception inner) : base(message, inner) { }
		protected DsmNoUserException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
