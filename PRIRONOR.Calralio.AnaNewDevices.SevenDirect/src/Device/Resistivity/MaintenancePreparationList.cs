/*
 * Mirrors the certificate list for maintenance: through IMaintenancePreparationList, maintenance
 * report preparation gets a checklist that is always empty.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Resistivity
{
    /// <summary>
    /// Resistivity devices need no maintenance preparation entries.
    /// </summary>
    public class MaintenancePreparationList : IMaintenancePreparationList
    {
        public MaintenancePreparationList() 
        {
        }

        /// <summary>
        /// Returns a new zero-length array on every access, so enumeration ends at once and never
        /// meets null.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new IChecklistItem[0];
    }
}
