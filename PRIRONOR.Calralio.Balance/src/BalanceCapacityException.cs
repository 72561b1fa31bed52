using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Execption to be throw when on capacity issues.
    /// </summary>
    [Serializable]
    public class BalanceCapacityException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BalanceCapacityException()
        {
            // empty constructor
        }

        /// <summary>
        /// Constuctor
        /// </summary>
        /// <param name="message">The exception message.</param>
        public BalanceCapacityException(string message) : base(message)
        {
            // empty constructor
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="inner">The inner exception.</param>
        public BalanceCapacityException(string message, Exception inner) : base(message, inner)
        {
            // empty constructor
        }

        /// <summary>
        /// Constructor. Required for serialization
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected BalanceCapacityException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            // empty constructor
        }
    }
}
