/*
 * Maps each of the eight diagnosis filter positions to a string for the EasyUv variant. Positions
 * 1 to 6 get their own additional-text entry, position 7 the home position, and auto the auto
 * entry.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyUv.Diagnosis
{
    public class EuvFilterPositionEnumTexts : IFilterPositionEnumTexts, IUniqueExtension
    {
        public IReadOnlyDictionary<EDiagFilterPos, string> EnumTexts
        {
            get
            {
                // The getter builds a new dictionary on every read, so each read allocates and no
                // instance is shared between callers. The key set matches the EasyVis map, whose
                // strings differ only at positions 1 and 6.
                return new Dictionary<EDiagFilterPos, string>
               {
                   {EDiagFilterPos.eDiagFilterPos_1 , "Osmanthus:FilterPosition1AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_2 , "Osmanthus:FilterPosition2AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_3 , "Osmanthus:FilterPosition3AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_4 , "Osmanthus:FilterPosition4AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_5 , "Osmanthus:FilterPosition5AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_6 , "Osmanthus:FilterPosition6AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_7 , "Osmanthus:HomePosition"},
                   {EDiagFilterPos.eDiagFilterPos_auto , "Osmanthus:Auto"},
                };
            }
        }
    }
}
