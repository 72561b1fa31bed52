/*
 * An ArgumentException subtype with the usual constructor set, each one forwarding to the matching
 * base constructor. ScanWavelengthValues throws it when a minimum wavelength exceeds the maximum,
 * and also registers this type as the error type of the dependency between the two fields.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public class DiagnosisWavelengthException : ArgumentException
    {
        public DiagnosisWavelengthException()
        {
        }

        public DiagnosisWavelengthException(string message)
            : base(message)
        {
        }

        public DiagnosisWavelengthException(string message, string paramName)
            : base(message, paramName)
        {
        }

        public DiagnosisWavelengthException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public DiagnosisWavelengthException(string message, string paramName, Exception innerException)
            : base(message, paramName, innerException)
        {
        }

        protected DiagnosisWavelengthException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
