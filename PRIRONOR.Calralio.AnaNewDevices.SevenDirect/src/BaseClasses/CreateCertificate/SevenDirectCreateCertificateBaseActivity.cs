/*
 * Base certificate activity for this device. Initialization requires a connected core, then reads
 * the device's serial number and instrument info and takes the software version of the module with
 * that serial; the version sets HasServiceDateActivity. AddConfigFilesUsed builds a certification
 * tools section from config files in a temporary folder, writes it to the customer report and then
 * deletes the folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using IO = System.IO;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CreateCertificate
{
    #region Activity

    public abstract class SevenDirectCreateCertificateBaseActivity : AnaNewDevicesCreateCertificateBaseActivity
    {
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly ICore _core;

        /// <summary>
        /// Set during initialization: true when the module software version is 1.0.2 or higher; the
        /// view model reads it.
        /// </summary>
        public bool HasServiceDateActivity { get; private set; }

        public SevenDirectCreateCertificateBaseActivity(ICustomerReportFileHandler customerReportFileHandler, CertificateSettings certificateSettings, IDeviceCommunication deviceCommunication,
            ICore core) 
            : base(customerReportFileHandler, certificateSettings)
        {
            _customerReportFileHandler = customerReportFileHandler;
            _deviceCommunication = deviceCommunication;
            _core = core;
        }

        /// <summary>
        /// For each non-empty as-left file name not already in listOfConfigFilesUsed, the rows read
        /// from that file in the temporary folder are added to the section. The section is written
        /// even if nothing was added.
        /// </summary>
        protected void AddConfigFilesUsed(List<string> asLeftConfigFileNames, List<string> listOfConfigFilesUsed)
        {
            Section section = new Section("Certification Tools", AnaSevenText.CertificationToolsTitle, "");
            var configFilesTempPath = CommonBaseConstants.CertificateTempPath;
            
            if (!IO.Directory.Exists(configFilesTempPath))
            {
                // Created so that the recursive Delete below does not throw when no folder
                // existed.
                IO.Directory.CreateDirectory(configFilesTempPath);  
            }
            foreach (var configFileName in asLeftConfigFileNames)
            {
                if (configFileName != string.Empty)
                {
                    if (!listOfConfigFilesUsed.Contains(configFileName))
                    {
                        foreach (var configItem in SevenDirectTableHelper.GetConfigFileDataTable(IO.Path.Combine(configFilesTempPath, configFileName)))
                        {
                            // addChild takes its argument by ref, and a foreach iteration variable
                            // can't be passed by ref, so a local copy is used.
                            var configItemToBeAdded = configItem;
                            section.addChild(ref configItemToBeAdded);
                        }
                    }
                }
            }
            _customerReportFileHandler.AddDataToFile(section);
            // Deletes the whole folder recursively, including files not read here.
            IO.Directory.Delete(configFilesTempPath, true);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // Checked after the base initialization; without a connection
            // ConnectionRequiredException is thrown and no version is read.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            
            string serialNumber = (string) await _deviceCommunication.GetProperty(cancellationToken, SevenDirectConstants.SerialNumberPropertyAddress);
            IInstrumentInfo instrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
            // First throws InvalidOperationException when no module reports the serial number read
            // above.
            string softwareVersion = instrumentInfo.ModuleInfos.First(x => x.SerialNumber == serialNumber).SoftwareVersion;

            //if the software version is below 1.0.2 the service date activity shouldn't be performed
            var requiredVersion = new Version("1.0.2");
            // Version throws on a string it can't parse. Example: "1.0.1" compares below 1.0.2 and
            // gives false, while "1.0.2" or "1.1" gives true.
            var currentVersion = new Version(softwareVersion);

            HasServiceDateActivity = currentVersion.CompareTo(requiredVersion) >= 0;
        }
    }

    #endregion

}
