using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    /// <summary>
    /// Result of the lid sensor test method: whether the instrument saw the lid close and open.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceOperationTest_LidRecord : GenericRecord
    {
        public ELidResult Lid_sensor_test { get; set; }
    }

    /// <summary>
    /// Result of the internal barcode (QR) reader test method.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceOperationTest_QrReaderRecord : GenericRecord
    {
        public EQrResult QR_reader_test { get; set; }
    }

    /// <summary>
    /// Result of the sample holder test method: the overall result, one result per cuvette
    /// carousel and one per cuvette holder.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceOperationTest_CuvetteRecord : GenericRecord
    {
        public ECuveResult Cuvette_holder_test { get; set; }

        public ECuveResult Cell_holder_10mm_and_16mm { get; set; }

        public ECuveResult Result_10mm_1 { get; set; }

        public ECuveResult Result_10mm_2 { get; set; }

        public ECuveResult Result_16mm { get; set; }

        public ECuveResult Cell_holder_20mm_and_30mm { get; set; }

        public ECuveResult Result_20mm { get; set; }

        public ECuveResult Result_30mm { get; set; }

        public ECuveResult Cell_holder_40mm_50mm_1inch { get; set; }

        public ECuveResult Result_40mm { get; set; }

        public ECuveResult Result_50mm { get; set; }

        public ECuveResult Result_1inch { get; set; }
    }

    /// <summary>
    /// Result of the system check method: the initialization of filter, wavelength motor,
    /// wavelength calibration and light source.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceOperationTest_InitRecord : GenericRecord
    {
        public EInitResult Filter_initialization { get; set; }

        public EInitResult Wavelength_motor_initialization { get; set; }

        public EInitResult Wavelength_calibration { get; set; }

        public EInitResult Light_source_initialization { get; set; }
    }

    /// <summary>
    /// Result of the USB A interface test method: the overall result and one result per socket.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceOperationTest_UsbARecord : GenericRecord
    {
        public EUsbaResult USB_A_interface_test { get; set; }

        public EUsbaResult Front_USB_port { get; set; }

        public EUsbaResult Rear_USB_port_1 { get; set; }

        public EUsbaResult Rear_USB_port_2 { get; set; }
    }

    /// <summary>
    /// Result of the USB B (PC socket) interface test method.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ServiceOperationTest_UsbBRecord : GenericRecord
    {
        public EUsbaResult USB_B_interface_test { get; set; }
    }
}
