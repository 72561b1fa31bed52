using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Record
{
    /// <summary>
    /// Turns an object into its string for the record; in makes it contravariant in T.
    /// </summary>
    public delegate string ConversionDelegate<in T>(T arg);

    /// <summary>
    /// Represents an object that allows recording of ARM objects.
    /// </summary>
    public interface IRecordService
    {
        /// <summary>
        /// Starts a new record. A previously started record is discarded.
        /// </summary>
        void StartRecord(string type);

        /// <summary>
        /// Completes a record.
        /// </summary>
        void FinishRecord(string taskName = null);

        /// <summary>
        /// Completes the record for a specific ARM device.
        /// </summary>
        void FinishRecord(Device device, string taskName);

        /// <summary>
        /// Appends an object to the record.
        /// </summary>
        void AppendPart(object part);

        /// <summary>
        /// Adds an object conversion convention to the record service.
        /// </summary>
        void AddConversion<T>(ConversionDelegate<T> conversion);

        /// <summary>
        /// Adds a dictionary mapping conversion delegates to types.
        /// </summary>
        /// <param name="dictionary"></param>
        void AddConversionDictionary(IDictionary<Type, Delegate> dictionary);
    }
}
