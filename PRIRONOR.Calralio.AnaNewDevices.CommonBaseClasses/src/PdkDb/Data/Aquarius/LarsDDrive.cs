using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// This method shows current information about the connected dispenser drive.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class LarsDDrive : GenericRecord
    {
        private string actor_busField;

        private EAquariusStatus connectionField;

        private string chip_idField;

        private string snrField;

        public string actor_bus
        {
            get
            {
                return this.actor_busField;
            }
            set
            {
                this.actor_busField = value;
            }
        }

        public EAquariusStatus connection
        {
            get
            {
                return this.connectionField;
            }
            set
            {
                this.connectionField = value;
            }
        }

        public string chip_id
        {
            get
            {
                return this.chip_idField;
            }
            set
            {
                this.chip_idField = value;
            }
        }

        public string snr
        {
            get
            {
                return this.snrField;
            }
            set
            {
                this.snrField = value;
            }
        }
    }
}
#pragma warning restore 1591
