namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System;
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="CommonBaseClasses")]
    public enum EAquariusStatus {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eStatus_Failed = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eStatus_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Skipped")]
        eStatus_Skipped,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "NoImportFile")]
        eStatus_NoImportFile,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Na")]
        eStatus_NotApplicable,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedDeviceNotRecognized")]
        eStatus_FailedDeviceNotRecognized,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedUnexpectedConnection")]
        eStatus_FailedUnexpectedConnection,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedWrongDeviceDetected")]
        eStatus_FailedWrongDeviceDetected,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedWriteNotPossible")]
        eStatus_FailedWriteNotPossible,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedReadNotPossible")]
        eStatus_FailedReadNotPossible,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedDataMismatch")]
        eStatus_FailedDataMismatch,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedChecksumError")]
        eStatus_FailedChecksumError,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedDataCorrupt")]
        eStatus_FailedDataCorrupt,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FailedDeviceFailure")]
        eStatus_FailedDeviceFailure,
    }
}
