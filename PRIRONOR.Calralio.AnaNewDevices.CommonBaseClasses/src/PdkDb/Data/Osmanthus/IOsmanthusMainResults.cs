/*
 * Declares result records for Osmanthus main measurements. IMainResultsRecord adds an EStatus
 * overall_status to a self-serializing generic record. The baseline flatness, photometric drift
 * and photometric noise records extend it with measured values and limits, each number paired with
 * an EOsmanthusCommonUnit field. IOutputRecordWithCharts stands apart, so a record can offer
 * charts outside this hierarchy.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    public interface IMainResultsRecord : IGenericRecord, IXmlSerializable {
        EStatus overall_status { get; set; }
    }

    public interface IOutputRecordWithCharts
    {
        /// <summary>
        /// Only a getter is declared, so callers can read the chart sections but cannot replace the
        /// array through this interface.
        /// </summary>
        ChartSectionRecord[] chart_section_list {
            get;
        }
    }


    public interface IBaselineFlatnessMainResultsRecord : IMainResultsRecord, IXmlSerializable
    {
        decfloat max_deviation { get; set; }

        EOsmanthusCommonUnit max_deviation_unit { get; set; }

        decfloat limit { get; set; }

        EOsmanthusCommonUnit limit_unit { get; set; }
    }

    public interface IPhotometricDriftMainResultsRecord : IMainResultsRecord, IXmlSerializable
    {
        decfloat photometric_drift { get; set; }

        EOsmanthusCommonUnit photometric_drift_unit { get; set; }

        /// <summary>
        /// duration is a short, unlike the decfloat measurements, with its unit held separately in
        /// duration_unit.
        /// </summary>
        short duration { get; set; }

        EOsmanthusCommonUnit duration_unit { get; set; }

        decfloat limit { get; set; }

        EOsmanthusCommonUnit limit_unit { get; set; }
    }

    public interface IPhotometricNoiseMainResultsRecord : IMainResultsRecord, IXmlSerializable
    {
        short duration { get; set; }

        EOsmanthusCommonUnit duration_unit { get; set; }

        decfloat wavelength { get; set; }

        EOsmanthusCommonUnit wavelength_unit { get; set; }

        decfloat photometric_noise { get; set; }

        EOsmanthusCommonUnit photometric_noise_unit { get; set; }

        decfloat limit { get; set; }

        EOsmanthusCommonUnit limit_unit { get; set; }
    }
}
