/*
 * Serializable exception for DSM skill set problems, with the usual empty, message and
 * message-with-inner constructors and a protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.DSM
{
    [Serializable]
    public class DsmSkillSetException: Exception
    {
		public DsmSkillSetException() {}
		public DsmSkillSetException(string message) : base(message) {}
		public DsmSkillSetException(string message, Exception inner) : base(message, inner) {}
		protected DsmSkillSetException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
