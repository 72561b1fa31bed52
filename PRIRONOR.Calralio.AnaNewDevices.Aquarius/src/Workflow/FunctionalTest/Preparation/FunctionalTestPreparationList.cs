/*
 * Supplies the functional test preparation step with its checklist items, which here is always a
 * new empty array, so the preparation contributes no checks.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation
{
    public class FunctionalTestPreparationList : IFunctionalTestPreparationList
    {
        /// <summary>
        /// No items of its own.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new IChecklistItem[0];

    }
}
