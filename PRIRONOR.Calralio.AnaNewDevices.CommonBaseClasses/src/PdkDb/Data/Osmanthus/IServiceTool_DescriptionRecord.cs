/*
 * Describes a service tool by its EFilterType, several string identifiers, a user name, and
 * certificate and expiry dates. Unlike the result interfaces, it extends neither IGenericRecord
 * nor IXmlSerializable.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    public interface IServiceTool_DescriptionRecord {

        EFilterType filter_type { get; set; }

        String material_id { get; set; }

        String username { get; set; }

        String manufacturer { get; set; }

        String article_id { get; set; }

        String serial_id { get; set; }

        String certificate_id { get; set; }

        System.DateTime certificate_date { get; set; }

        System.DateTime expired_date { get; set; }
    }
}
