/*
 * Contract for a Cellula result, shaped like the Aquarius one but typed on ECellulaStatus;
 * implementers must supply IXmlSerializable's GetSchema, ReadXml and WriteXml.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Cellula
{
    public interface ICellulaResult : IGenericRecord, IXmlSerializable {
        String method_id { get; set; }

        ECellulaStatus overall_status { get; set; }

        System.DateTime finished_date_time { get; set; }
    }
}
