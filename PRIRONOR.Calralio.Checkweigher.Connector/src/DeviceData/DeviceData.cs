/*
 * Maps a device information XML document onto objects through XmlSerializer. The root carries
 * identity and version strings, a list of lanes that each may hold load cell details, and a
 * Lifetime element. Every value is kept as a string, so no number or date is parsed on load.
 * LoadFromFile opens a file or takes a stream, and disposes that stream after deserializing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

namespace PRIRONOR.Calralio.Checkweigher.DeviceData
{
    [XmlRoot("LarsIIIDeviceInfo")]
    public class DeviceData
    {
        [XmlElement("SerialNumber")]
        public string SerialNumber { get; set; }
        [XmlElement("Model")]
        public string Model { get; set; }
        [XmlElement("SoftwareRevision")]
        public string SoftwareRevision { get; set; }
        [XmlElement("OSVersion")]
        public string OSVersion { get; set; }
        [XmlElement("MainVersion")]
        public string MainVersion { get; set; }
        [XmlElement("ControllerVersion")]
        public string ControllerVersion { get; set; }
        [XmlElement("PhysicalLanes")]
        public string PhysicalLanes { get; set; }
        /// <summary>
        /// Lanes is a wrapper element holding Lane items; IsNullable means a null list is written
        /// as an element marked xsi:nil.
        /// </summary>
        [XmlArray(ElementName = "Lanes", IsNullable = true)]
        [XmlArrayItem(ElementName = "Lane")]
        public List<Lane> Lanes { get; set; }
        [XmlElement("Lifetime")]
        public Lifetime Lifetime { get; set; }

        /// <summary>
        /// Opens the file read-only; the overload below disposes the stream.
        /// </summary>
        public static DeviceData LoadFromFile(string file)
        {
            return LoadFromFile(new FileStream(file, FileMode.Open, FileAccess.Read));
        }

        /// <summary>
        /// Takes ownership of the stream, which is disposed after deserializing or on failure;
        /// malformed XML throws InvalidOperationException from the serializer.
        /// </summary>
        public static DeviceData LoadFromFile(Stream stream)
        {
            using (stream)
            {
                var serializer = new XmlSerializer(typeof(DeviceData));
                return (DeviceData)serializer.Deserialize(stream);
            }
        }
    }

    [XmlRoot(ElementName = "Lane")]
    public class Lane
    {
        [XmlElement("Index")]
        public string Index { get; set; }
        [XmlElement("Text")]
        public string Text { get; set; }
        [XmlElement("WeightUnit")]
        public string WeightUnit { get; set; }
        [XmlElement("InformationFromLoadcell")]
        public LoadcellDetails LoadcellDetails { get; set; }
    }

    public class Lifetime
    {
        [XmlElement("PowerOn")]
        public string PowerOn { get; set; }
        [XmlElement("MotorOn")]
        public string MotorOn { get; set; }
        [XmlElement("Now")]
        public string Now { get; set; }
    }

    [XmlRoot(ElementName = "InformationFromLoadcell")]
    public class LoadcellDetails
    {
        [XmlElement("LoadcellType")]
        public string LoadcellType { get; set; }
        [XmlElement("LoadcellTypeText")]
        public string LoadcellTypeText { get; set; }
        [XmlElement("LoadcellSerialNumber")]
        public string LoadcellSerialNumber { get; set; }
        [XmlElement("LoadcellSoftwareVersion")]
        public string LoadcellSoftwareVersion { get; set; }
        /// <summary>
        /// The range values are kept as elements named string inside a Ranges wrapper.
        /// </summary>
        [XmlArray(ElementName = "Ranges", IsNullable = true)]
        public List<string> Ranges { get; set; }
    }
}
