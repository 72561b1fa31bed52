namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class LarsTitrator : GenericRecord
    {

        private string snrField;

        private string type_infoField;

        private string sw_versionField;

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

        public string type_info
        {
            get
            {
                return this.type_infoField;
            }
            set
            {
                this.type_infoField = value;
            }
        }

        public string sw_version
        {
            get
            {
                return this.sw_versionField;
            }
            set
            {
                this.sw_versionField = value;
            }
        }
    }
}
