/*
 * Enumerates the extra data items a certificate can carry. Each member except the last takes its
 * label from a resource string in the workflow base text resources, so the label can be localized.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate
{
    public enum AdditionalCertificateData
    {
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "NextServiceDate")]
        NextServiceDate,
        /// <summary>
        /// The resource name is the generic weight set number, while the member name adds the
        /// reference weight prefix, so the two names differ here.
        /// </summary>
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "WeightSetNo")]
        ReferenceWeightSetNo,
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "CertificateNo")]
        ReferenceWeightCertificateNo,
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "DateOfIssue")]
        ReferenceWeightDateOfIssue,
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "CalibrationDueDate")]
        ReferenceWeightCalibrationDueDate,
        [Display(ResourceType = typeof(WorkflowBaseText), Name = "RemarksTitle")]
        Remarks,
        // The key under which the device parts' service date step writes its next service date.
        HealthCheck,
    }
}
