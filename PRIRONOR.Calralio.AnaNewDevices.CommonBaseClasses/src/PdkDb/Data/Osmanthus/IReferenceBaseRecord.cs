/*
 * Minimal contract for reference records that state which models they suit, through
 * EModelCompatibility (All, EUV or EVIS).
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    public interface IReferenceBaseRecord
    {

        EModelCompatibility model_compatibility { get; set; }
    }
}
