/*
 * Gives MEF imports of IPreparationList a calibration entry whose checklist has no items. Each
 * read of Checklist returns a new zero-length array.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation
{
    public interface ICalibrationPreparationList : IPreparationList
    {
        
    }

    /// <summary>
    /// It is exported only under IPreparationList, so MEF matches it to imports of that contract
    /// and not to imports of ICalibrationPreparationList.
    /// </summary>
    [Export(typeof(IPreparationList))]
    public class CalibrationPreparationList : ICalibrationPreparationList
    {
        /// <summary>
        /// No items of its own.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new IChecklistItem[0];
    }
}
