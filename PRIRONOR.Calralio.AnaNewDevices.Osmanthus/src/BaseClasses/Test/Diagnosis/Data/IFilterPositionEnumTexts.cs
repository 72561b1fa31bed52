/*
 * Declares a read-only lookup from EDiagFilterPos values to texts, which implementers supply.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public interface IFilterPositionEnumTexts
    {
        IReadOnlyDictionary<EDiagFilterPos, string> EnumTexts { get; }
    }
}
