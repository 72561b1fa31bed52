/*
 * Supplies the dual device's file signatures as three pairs. Each pair holds an AnaSevenText
 * display text and the file-name signature that SevenDirectConstants.ServiceToolFileNameSignature
 * gives for the service tools MT71, MT88A and MT896C, in that order.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Dual
{
    public class PreparationFileList : IPreparationFileList
    {
        /// <summary>
        /// A new list is built on every read, so changes a caller makes to the returned list don't
        /// carry over to later reads.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> FileSignatures =>
            new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(AnaSevenText.DigitalVoltmeter, SevenDirectConstants.ServiceToolFileNameSignature[CommonBaseClasses.PdkDb.Data.EServiceTool.MT71]),
                new KeyValuePair<string, string>(AnaSevenText.MeterCalibrationKit, SevenDirectConstants.ServiceToolFileNameSignature[CommonBaseClasses.PdkDb.Data.EServiceTool.MT88A]),
                new KeyValuePair<string, string>(AnaSevenText.ConductivityCalibrationKit, SevenDirectConstants.ServiceToolFileNameSignature[CommonBaseClasses.PdkDb.Data.EServiceTool.MT896C])
            };
    }
}
