using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <inheritdoc />
    /// <summary>
    /// Service date exception.
    /// </summary>
    public class ServiceDateException: ArgumentException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDateException"/> class.
        /// </summary>
        public ServiceDateException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDateException"/> class
        /// with a specified error message. The paramName argument is null.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public ServiceDateException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDateException"/> class
        /// with a specified error message and the name of the parameter that causes
        /// this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="paramName">The name of the parameter that caused the current exception.</param>
        public ServiceDateException(string message, string paramName)
            : base(message, paramName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDateException"/> class with
        /// a specified error message and a reference to the inner exception that is the
        /// cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public ServiceDateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDateException"/> class with
        /// a specified error message, the parameter name, and a reference to the inner
        /// exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="paramName">The name of the parameter that caused the current exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public ServiceDateException(string message, string paramName, Exception innerException)
            : base(message, paramName, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDateException"/> class with
        /// serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected ServiceDateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
