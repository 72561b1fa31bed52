/*
 * Maps each of the eight diagnosis filter positions to a string for the EasyVis variant. Positions
 * 1 and 6 both map to the empty entry, 2 to 5 to their own additional text, 7 to the home
 * position, and auto to auto.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyVis.Diagnosis
{
    public class EvisFilterPositionEnumTexts : IFilterPositionEnumTexts, IUniqueExtension
    {
        public IReadOnlyDictionary<EDiagFilterPos, string> EnumTexts
        {
            get
            {
                // A fresh dictionary is built on every read, so each access allocates a new map.
                return new Dictionary<EDiagFilterPos, string>
               {
                   {EDiagFilterPos.eDiagFilterPos_1 , "Osmanthus:Empty"},
                   {EDiagFilterPos.eDiagFilterPos_2 , "Osmanthus:FilterPosition2AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_3 , "Osmanthus:FilterPosition3AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_4 , "Osmanthus:FilterPosition4AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_5 , "Osmanthus:FilterPosition5AdditionalText"},
                   {EDiagFilterPos.eDiagFilterPos_6 , "Osmanthus:Empty"},
                   {EDiagFilterPos.eDiagFilterPos_7 , "Osmanthus:HomePosition"},
                   {EDiagFilterPos.eDiagFilterPos_auto , "Osmanthus:Auto"},
                };
            }
        }
    }
}
