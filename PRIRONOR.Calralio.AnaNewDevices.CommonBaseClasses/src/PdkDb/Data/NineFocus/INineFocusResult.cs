/*
 * Contract for a NineFocus result; its overall_status uses ENineFocusStatus, which pins Failed to
 * 0 and NotApplicable to 4 explicitly.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.NineFocus
{
    public interface INineFocusResult : IGenericRecord, IXmlSerializable {
        String method_id { get; set; }

        ENineFocusStatus overall_status { get; set; }

        System.DateTime finished_date_time { get; set; }
    }
}
