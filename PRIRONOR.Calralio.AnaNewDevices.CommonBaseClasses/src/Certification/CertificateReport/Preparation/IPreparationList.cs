/*
 * Contract for any source that supplies a sequence of checklist items.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    public interface IPreparationList
    {
        IEnumerable<Activity.Checklist.IChecklistItem> Checklist { get; }
    }
}
