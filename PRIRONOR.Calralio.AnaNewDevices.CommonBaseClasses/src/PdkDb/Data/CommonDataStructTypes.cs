using System;

using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
		#region - xsd beded types

		#region - sevendirect

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum methodtypes {
        
        operation,
        
        template,
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum pdk_datatypes {
        
        boolean,
        
        @short,
        
        wstring,
        
        decfloat,
        
        @long,
        
        datetime,
        
        sequence,
        
        @record,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum EInterfaceItem {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Colour")]
        eInterfaceItem_Display,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Touch")]
        eInterfaceItem_Touch_Panel,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "USB")]
        eInterfaceItem_USB,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "EasyMix")]
        eInterfaceItem_uMix,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Beep")]
        eInterfaceItem_Beep,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "OnOff")]
        eInterfaceItem_OnOff,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum EModelCompatibility {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "All")]
        All,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Euv")]
        EUV,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Evis")]
        EVIS,
    }

    public enum EParity {
        eParity_None,
        eParity_Even,
        eParity_Odd,
    }

    public enum EStopBits {
        eStopBits1,
        eStopBits2,
    }

    public enum EFlowControl {
        kFlowControl_Off = 0,
        kFlowControl_Hardware = 1,
        kFlowControl_Software = 2
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum EServiceTemperatureType {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Pt1000")]
        eServiceTemperatureType_PT1000,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Ntc30Kom")]        
        eServiceTemperatureType_NTC30KOM,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Auto")]
        eServiceTemperatureType_Auto,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum EServiceResistorUnit {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitOhm")]
        eServiceResistorUnit_Ohm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitKOhm")]
        eServiceResistorUnit_kOhm,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMOhm")]
        eServiceResistorUnit_MOhm,

        eServiceResistorUnit_Max,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum EServiceSensorTestType {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PH")]
        eServiceTestType_PH,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Conductivity")]
        eServiceTestType_Conductivity,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "HighImpedance")]        
        eServiceTestType_HighImpedance,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum EServiceTool {
        
        eServiceTool_Voltmeter,
        
        eServiceTool_Temperature,
        
        eServiceTool_Resistance,

        eServiceTool_Max,
    }

    public enum EServiceFTUnit {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPercent")]
        eServiceFTUnit_Percent,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitMbar")]
        eServiceFTUnit_mbar,
    }

    public enum EServiceStirSpeed {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "TenPercent")]
        eServiceStirSpeed_10,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FiftyPercent")]
        eServiceStirSpeed_50,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "HundredPercent")]
        eServiceStirSpeed_100,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="sevendirect")]
    public enum ETestResult {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Pass")]
        eTestResult_Pass,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eTestResult_Failed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "NotTested")]
        eTestResult_NotTested,
    }
    #endregion - sevendirect

    #region - CommonBaseClasses

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="CommonBaseClasses")]
    public enum EStatus {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eStatus_None,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eStatus_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eStatus_Failed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Max")]
        eStatus_Max,
    }

    #endregion - CommonBaseClasses

		#endregion - xsd beded types

		#region - new types
    public enum EFilterType {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Undefined")]
        eFilterType_Undefined = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "WavelengthAccuracyTitle")]
        eFilterType_WavelengthAccuracy,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PhotometricAccuracyTitle")]
        eFilterType_PhotometricAccuracy,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "StraylightTitle")]
        eFilterType_StrayLight,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PhotometricAccuracy1ATitle")]
        eFilterType_PhotometricAccuracy1A = 10,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PhotometricAccuracy2ATitle")]
        eFilterType_PhotometricAccuracy2A,
    }

    public enum EPhotometricAccuracyMethod {
        ePhotometricAccuracyMethod_Undefined = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Method1A")]
        ePhotometricAccuracyMethod_1A,
        
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Method2A")]
        ePhotometricAccuracyMethod_2A,
        
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "MethodAlt")]
        ePhotometricAccuracyMethod_Alt,
    }

    public enum EPhotometricNoiseRMSLimit {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PhotometricNoiseRmsLimit0A")]
        ePhotometricNoiseRMSLimit_0A,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PhotometricNoiseRmsLimit1A")]
        ePhotometricNoiseRMSLimit_1A,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "PhotometricNoiseRmsLimit2A")]
        ePhotometricNoiseRMSLimit_2A,
    }

    public enum ELarsCoulGeneratorCurrent {
        eLarsCoulGeneratorCurrent_CoulGeneratorCurrent0mA,

        eLarsCoulGeneratorCurrent_CoulGeneratorCurrent100mA,

        eLarsCoulGeneratorCurrent_CoulGeneratorCurrent200mA,

        eLarsCoulGeneratorCurrent_CoulGeneratorCurrent300mA,

        eLarsCoulGeneratorCurrent_CoulGeneratorCurrent400mA,
    }

    public enum ELidResult {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eLid_None,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eLid_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "CloseLidNotDetected")]
        eLid_Failed_CloseNotDet,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "OpenLidNotDetected")]
        eLid_Failed_OpenNotDet,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Cancelled")]
        eLid_Canceled,
    }

    public enum ELidStatus {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Close")]
        eLidStatus_Close,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Open")]
        eLidStatus_Open,
    }

    public enum EInitResult {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eInit_None,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eInit_Pass,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eInit_Failed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Low")]
        eInit_low,
    }

    public enum ENineFocusStatus {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eStatus_Failed     = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eStatus_Passed     = 1,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Skipped")]
        eStatus_Skipped    = 2,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "NoImportFile")]
        eStatus_NoImportFile = 3,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Na")]
        eStatus_NotApplicable = 4,
    }

    public enum EOsmanthusCommonUnit {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eCommonUnit_None    = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitAbsorbance")]
        eCommonUnit_absorbance = 1,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitPercent")]
        eCommonUnit_transmittance = 2,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitNm")]
        eCommonUnit_nm = 3,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "UnitSeconds")]
        eCommonUnit_Second = 4,

        
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Max")]
        eCommonUnit_Max = 5,
    }

    public enum EQrResult {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eQr_None,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eQr_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "QrNotDetected")]
        eQr_Failed_QrNotDet,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "QrNotMatch")]
        eQr_Failed_QrNotMatch,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "QrNotRecognized")]
        eQr_Failed_QrNotRecog,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Na")]
        eQr_NA,
    }

    public enum ESensorPolarizationMode {
        eSensorPolarizationMode_Ipol,
        eSensorPolarizationMode_Upol,
    }

    public enum EUsbaResult {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eUsba_None,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eUsba_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "DriveNotRecognized")]
        eUsba_Failed_NotRecog,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "ReadWriteNotPossible")]
        eUsba_Failed_RWNotPos,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eUsba_Failed,
    }
		#endregion - new types
}
