using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class LarsCoulBoard : GenericRecord
    {
        private EAquariusStatus connectionField;

        private string chip_idField;

        private string actor_busField;

        private string snrField;

        private string board_snrField;

        private string board_revField;

        private string sw_versionField;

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

        public string board_snr
        {
            get
            {
                return this.board_snrField;
            }
            set
            {
                this.board_snrField = value;
            }
        }

        public string board_rev
        {
            get
            {
                return this.board_revField;
            }
            set
            {
                this.board_revField = value;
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
