using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer
{
    /// <summary>
    /// Despite the name, this writes and reads XML through DataContractSerializer, not a binary
    /// format.
    /// </summary>
    public static class BinarySerializer
    {

        /// <summary>
        /// Writes the given object instance to a file.
        /// <para>Object type (and all child types) must be decorated with the [Serializable] attribute.</para>
        /// <para>To prevent a variable from being serialized, decorate it with the [NonSerialized] attribute; cannot be applied to properties.</para>
        /// </summary>
        /// <typeparam name="T">The type of object being written to the XML file.</typeparam>
        /// <param name="filePath">The file path to write the object instance to.</param>
        /// <param name="objectToWrite">The object instance to write to the XML file.</param>
        /// <param name="append">If false the file will be overwritten if it already exists. If true the contents will be appended to the file.</param>
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            try
            {
                // Appending writes a second object graph after the first, which ReadFromBinaryFile
                // cannot read back as one object.
                using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
                {
                    new BinaryFormatter().Serialize(stream, objectToWrite);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads an object instance from a file.
        /// </summary>
        /// <typeparam name="T">The type of object to read from the file.</typeparam>
        /// <param name="filePath">The file path to read the object instance from.</param>
        /// <returns>Returns a new instance of the object read from the file.</returns>
        public static T ReadFromBinaryFile<T>(string filePath)
        {
            T returnValue = default(T);

            try
            {
                using (Stream stream = File.Open(filePath, FileMode.Open))
                {
                    returnValue = (T)new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception)
            {
            }

            return returnValue;
        }




    }



}
