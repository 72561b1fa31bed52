/*
 * Prepares a DDrive test. GetInputRecord combines the serial number from the constructor with
 * service tool serials from the base class's GetServiceToolDataInputRecord. For the PistonForce
 * test type, CreateConfigFilesAndGetFileNames also writes a piston force limits file into the
 * certificate temp path. That file is listed ahead of the files the base class generates.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class DDriveTestSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;

        public DDriveTestSettings(string serialNumber, AquariusTest testType) :
            base(testType)
        {
            _serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            FunctionalTestToolDataInputRecord serviceTool = GetServiceToolDataInputRecord();
            return new LarsDDriveInputRecord()
            {
                drive_snr = _serialNumber,
                micrometer_adapter_snr = serviceTool.MicrometerAdapter,
                piston_force_tool_snr = serviceTool.PistonForceTool,
                homeposition_adjustment_tool_snr = serviceTool.HomePositionAdjustmentTool,
                micrometer_snr = serviceTool.Micrometer
            };
        }

        public override List<string> CreateConfigFilesAndGetFileNames()
        {
            List<string> listOfGeneratedConfigFiles = new List<string>();
            // Only PistonForce gets the extra limits file; every other test type returns just the
            // base list.
            if (TestType == AquariusTest.PistonForce)
            {
                listOfGeneratedConfigFiles.Add(CreatePistonForceTestLimitsSettings());
            }
            listOfGeneratedConfigFiles.AddRange(base.CreateConfigFilesAndGetFileNames());
            return listOfGeneratedConfigFiles;
        }

        private string CreatePistonForceTestLimitsSettings()
        {

            // The limits record is saved with only its constructor defaults, as the sole resource
            // of the pdkdb.
            LarsDDrivePistonForceTestLimitsRecord limits = new LarsDDrivePistonForceTestLimitsRecord();
            pdkdb resource = new pdkdb()
            {
                resources = new List<IGenericRecord>() { limits }.ToArray()
            };
            // GeneratorInterfaceAdjustmentSettings uses the same name and folder, so each save
            // overwrites any earlier import_limits.xml there.
            string generatedFile = Path.Combine(CommonBaseConstants.CertificateTempPath, "import_limits.xml");
            // The temp folder is created on demand so the save does not run into a missing
            // directory.
            if (!Directory.Exists(CommonBaseConstants.CertificateTempPath))
            {
                Directory.CreateDirectory(CommonBaseConstants.CertificateTempPath);
            }
            PdkDbUtility.SavePdkDb(resource, generatedFile);

            return generatedFile;
        }
    }
}
