/*
 * Supplies the resistivity device's file signatures as two pairs. Each pair holds an AnaSevenText
 * display text and the file-name signature that SevenDirectConstants.ServiceToolFileNameSignature
 * gives for the eServiceTool_Voltmeter and eServiceTool_Temperature entries.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Resistivity
{
    public class PreparationFileList : IPreparationFileList
    {
        /// <summary>
        /// Built anew on every read, in the order shown.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> FileSignatures =>
            new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(AnaSevenText.DigitalVoltmeter, SevenDirectConstants.ServiceToolFileNameSignature[CommonBaseClasses.PdkDb.Data.EServiceTool.eServiceTool_Voltmeter]),
                new KeyValuePair<string, string>(AnaSevenText.MeterCalibrationKit, SevenDirectConstants.ServiceToolFileNameSignature[CommonBaseClasses.PdkDb.Data.EServiceTool.eServiceTool_Temperature])
            };
    }
}
