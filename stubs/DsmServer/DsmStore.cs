// Stands in for the DSM server: the data it keeps. Devices carry their customer; the user is the one
// logged in to the DSM on this machine; files are kept by their DSM path ("Records\name.xml").
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace DsmServer
{
    [DataContract(Namespace = "")]
    public class DsmStore
    {
        public DsmStore()
        {
            Initialize(default(StreamingContext));
        }

        [DataMember]
        public List<Device> Devices { get; set; }

        [DataMember]
        public UserInformation User { get; set; }

        /// <summary>
        /// Rights management XML (a DRM document) by technician id.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> RightsManagementData { get; set; }

        [DataMember]
        public List<ModelWeighingConfiguration> WeighingConfigurations { get; set; }

        [DataMember]
        public List<string> ServiceDocumentTypes { get; set; }

        [DataMember]
        public List<ServiceEvent> ServiceEvents { get; set; }

        /// <summary>
        /// File contents held by the server, by DSM path.
        /// </summary>
        [DataMember]
        public Dictionary<string, byte[]> Files { get; set; }

        /// <summary>
        /// The DSM folder on this machine: distributed files lie in FileDistribution\&lt;tool&gt;, downloads
        /// for the program go to "LARS III".
        /// </summary>
        [DataMember]
        public string LocalFolder { get; set; }

        public static DsmStore Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (DsmStore)new DataContractSerializer(typeof(DsmStore)).ReadObject(stream);
            }
        }

        // Runs before the members of a loaded file are read, so what the file leaves out stays empty.
        [OnDeserializing]
        private void Initialize(StreamingContext context)
        {
            Devices = new List<Device>();
            RightsManagementData = new Dictionary<string, string>();
            WeighingConfigurations = new List<ModelWeighingConfiguration>();
            ServiceDocumentTypes = new List<string>();
            ServiceEvents = new List<ServiceEvent>();
            Files = new Dictionary<string, byte[]>();
            LocalFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Synerex Alnolor", "DSM");
        }
    }

    /// <summary>
    /// A weighing configuration of a model of a manufacturer.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ModelWeighingConfiguration
    {
        [DataMember]
        public string ModelName { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public ConfigurationWeighing Configuration { get; set; }
    }
}
