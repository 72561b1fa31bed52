using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// This method calibrates the piston movement of dispenser drive.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class LarsDDrivePistonCalibrationRecord: GenericRecord, IAquariusResult
    {
		public string method_id { get; set; }

        public string test_id { get; set; }

        public EAquariusStatus overall_status { get; set; }

        public System.DateTime begin_date_time { get; set; }

        public System.DateTime finished_date_time { get; set; }

        public string titrator_sw { get; set; }

        public string ddrive_sw { get; set; }

        public LarsDDrive ddrive { get; set; }
        public LarsMicrometer micrometer { get; set; }

        public string micrometer_adapter_snr { get; set; }

        [System.Xml.Serialization.XmlArrayItem("LarsDDrivePistonCalibrationParameters")]
        public LarsDDrivePistonCalibrationParameters[] sequence_main_result { get; set; }
    }
}
