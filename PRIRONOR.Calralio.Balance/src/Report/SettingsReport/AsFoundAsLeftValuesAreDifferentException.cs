/*
 * Exception signalling that as-found and as-left values differ; it derives from ArgumentException,
 * so handlers for that type also catch it.
 */
using System;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class AsFoundAsLeftValuesAreDifferentException : ArgumentException
    {
        public AsFoundAsLeftValuesAreDifferentException()
        {
        }

        public AsFoundAsLeftValuesAreDifferentException(string message)
            : base(message)
        {
        }

        public AsFoundAsLeftValuesAreDifferentException(string message, Exception inner)
            : base(message, inner)
        {
        }

	/// <summary>
	/// Serialization constructor that restores state through the ArgumentException base.
	/// </summary>
	protected AsFoundAsLeftValuesAreDifferentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	: base(info, context)
	{
	
        }
    }
}
