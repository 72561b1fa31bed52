/*
 * Argument exception type thrown when a service date fails validation. It offers the usual
 * constructor overloads of ArgumentException.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
	public class ServiceDateException : ArgumentException
	{
		public ServiceDateException()
		{}

		public ServiceDateException(string message)
			: base(message)
		{}

		public ServiceDateException(string message, string paramName)
			: base(message, paramName)
		{}

		public ServiceDateException(string message, Exception innerException)
			: base(message, innerException)
		{}

		public ServiceDateException(string message, string paramName, Exception innerException)
			: base(message, paramName, innerException)
		{}

		/// <summary>
		/// The serialization constructor lets the exception be rebuilt by binary serialization.
		/// </summary>
		protected ServiceDateException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}
	}
}
