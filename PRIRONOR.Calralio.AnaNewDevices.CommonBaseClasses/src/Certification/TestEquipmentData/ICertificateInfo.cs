/*
 * Contract exposing one string-keyed object through the XmlValue property.
 */
using System.Collections.Generic;


namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    public interface ICertificateInfo
    {
       KeyValuePair<string, object> XmlValue { get; }
    }
}
