/*
 * Gives MEF importers of IPreparationFileList the file-signature pairs for calibration
 * preparation. The getter builds a new list on each read and adds no pairs to it, so the result is
 * empty.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation
{
    public interface ICalibrationPreparationFileList: IPreparationFileList
    {
    }

    [Export(typeof(IPreparationFileList))]
    public class CalibrationPreparationFileList : ICalibrationPreparationFileList
    {
        #region Properties
        
        public IEnumerable<KeyValuePair<string, string>> FileSignatures
        {
            get
            {
                // Because the list is new on each read, a caller can change it without affecting
                // any later read.
                List<KeyValuePair<string, string>> checksums = new List<KeyValuePair<string, string>>();
                
                return checksums;
            }
        }

        #endregion
    }
}
