/*
 * Supplies a certificate preparation checklist that is always empty, so anything that walks it
 * through ICertificatePreparationList finds no items.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Resistivity
{
    /// <summary>
    /// Resistivity devices need no certificate preparation entries.
    /// </summary>
    public class CertificatePreparationList :  ICertificatePreparationList
    {
        public CertificatePreparationList() 
        {
        }

        /// <summary>
        /// Each read builds a new zero-length array, so callers get an empty sequence rather than
        /// null.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new IChecklistItem[0];
    }
}
