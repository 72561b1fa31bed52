namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System;
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum ECommonUnit {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "EmptyString")]
        eCommonUnit_None = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPh")]
        eCommonUnit_pH = 1,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMv")]
        eCommonUnit_mV,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitRelMv")]
        eCommonUnit_Rel_mV,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMgL")]
        eCommonUnit_mg_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPpm")]
        eCommonUnit_ppm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMolL")]
        eCommonUnit_mol_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMmolL")]
        eCommonUnit_mmol_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPx")]
        eCommonUnit_pX,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPercent")]
        eCommonUnit_Percent,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUsCm")]
        eCommonUnit_uS_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMsCm")]
        eCommonUnit_mS_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitSM")]
        eCommonUnit_S_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUsM")]
        eCommonUnit_uS_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMsM")]
        eCommonUnit_mS_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitGL")]
        eCommonUnit_g_L,

        eCommonUnit_ppt_permillage,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPpt")]
        eCommonUnit_ppt,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPsu")]
        eCommonUnit_psu,

        eCommonUnit_Ash_Percent,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMOhmCm")]
        eCommonUnit_MOhm_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitKOhmCm")]
        eCommonUnit_kOhm_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitOhmCm")]
        eCommonUnit_Ohm_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitCelsius")]
        eCommonUnit_Centigrade,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitFahrenheit")]
        eCommonUnit_degree_fahrenheit,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMOhm")]
        eCommonUnit_MOhm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitKOhm")]
        eCommonUnit_kOhm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitOhm")]
        eCommonUnit_Ohm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitSeconds")]
        eCommonUnit_Second,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitHours")]
        eCommonUnit_Hours,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitDays")]
        eCommonunit_Days,

        eCommonunit_pH_Criteria,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPercentTemperature")]
        eCommonunit_Percent_Temperature,

        eCommonunit_TDS_Factor,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMv")]
        eCommonUnit_Offset_mV,

        eCommonUnit_pH_Analysis_Sequence,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMin")]
        eCommonUnit_Min,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMonths")]
        eCommonUnit_Life_Span,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitGMol")]
        eCommonUnit_Molar_Mass,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitCm1")]
        eCommonUnit_Cell_Constant,

        eCommonUnit_Ion_Criteria,
        eCommonUnit_Redox_Criteria,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitDays")]
        eCommonUnit_Service_Life_Days,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitDays")]
        eCommonUnit_Day_before_expiration,

        eCommonUnit_BufferStandard_pH,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUsCm")]
        eCommonUnit_BufferStandard_uS_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMsCm")]
        eCommonUnit_BufferStandard_mS_cm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitSM")]
        eCommonUnit_BufferStandard_S_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUsM")]
        eCommonUnit_BufferStandard_uS_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMsM")]
        eCommonUnit_BufferStandard_mS_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMgL")]
        eCommonUnit_BufferStandard_mg_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPpm")]
        eCommonUnit_BufferStandard_ppm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMolL")]
        eCommonUnit_BufferStandard_mol_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMmolL")]
        eCommonUnit_BufferStandard_mmol_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPx")]
        eCommonUnit_BufferStandard_pX,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPercent")]
        eCommonUnit_BufferStandard_Percent,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitOhm")]
        eCommonUnit_Service_Ohm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPh")]
        eCommonUnit_Measure_pH,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMV")]
        eCommonUnit_Measure_mV,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitRelMv")]
        eCommonUnit_Measure_Rel_mV,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitV")]
        eCommonUnit_V,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUA")]
        eCommonUnit_uA,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMA")]
        eCommonUnit_mA,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitA")]
        eCommonUnit_A,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUC")]
        eCommonUnit_uC,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUm")]
        eCommonUnit_um,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMm")]
        eCommonUnit_mm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitM")]
        eCommonUnit_m,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitNewton")]
        eCommonUnit_Newton,

        // degree
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitDegree")]
        eCommonUnit_Degree,      // °

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitHz")]
        eCommonUnit_Hz,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMg")]
        eCommonUnit_mg,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitG")]
        eCommonUnit_g,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitKg")]
        eCommonUnit_kg,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitUL")]
        eCommonUnit_uL,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitML")]
        eCommonUnit_mL,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitL")]
        eCommonUnit_L,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitL")]
        eCommonUnit_Max,
    }
}
