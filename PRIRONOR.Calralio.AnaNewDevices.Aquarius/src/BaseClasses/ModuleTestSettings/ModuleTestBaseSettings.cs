/*
 * Shared base for module test settings. Each subclass supplies one input record through
 * GetInputRecord. CreateConfigFilesAndGetFileNames saves that record as the only resource of a
 * pdkdb file named import.xml in the temporary certificate folder. GetTestSettings returns the
 * record directly. GetServiceToolDataInputRecord gives subclasses the tool serials read from the
 * functional-test tools file.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public abstract class ModuleTestBaseSettings : IModuleTestSettings
    {
        protected abstract GenericRecord GetInputRecord();
        private string _fullPath => Path.Combine(CommonBaseConstants.CertificateExportStoragePath, AquariusConstants.FunctionalTestsServiceToolsFileName);

        protected AquariusTest TestType { get; }
        
        public ModuleTestBaseSettings(AquariusTest testType)
        {
            this.TestType = testType;
        }

        /// <summary>
        /// Builds a new record on each call and always returns a list holding just the one saved
        /// file path.
        /// </summary>
        public virtual List<string> CreateConfigFilesAndGetFileNames()
        {
            List<string> stringList = new List<string>();
            GenericRecord[] resourceList = new GenericRecord[]
            {
                this.GetInputRecord()
            };
            
            pdkdb pdkdb = new pdkdb();
            // Stored as an object array, the same shape the loaders in this folder index into.
            pdkdb.resources = ((IEnumerable<IGenericRecord>) resourceList).ToArray<object>();
            string str = Path.Combine(CommonBaseConstants.CertificateTempPath, "import.xml");
            
            // The folder is created first, if needed, so that the save has a folder to write into.
            if (!Directory.Exists(CommonBaseConstants.CertificateTempPath))
            {
                Directory.CreateDirectory(CommonBaseConstants.CertificateTempPath);
            }
            
            PdkDbUtility.SavePdkDb(pdkdb, str);
            stringList.Add(str);
            
            return stringList;
        }

        /// <summary>
        /// Returns empty strings for the four tools it initializes, unless the tools file exists.
        /// In that case the file's first resource replaces them all and must be a
        /// FunctionalTestToolDataInputRecord.
        /// </summary>
        protected FunctionalTestToolDataInputRecord GetServiceToolDataInputRecord()
        {
            FunctionalTestToolDataInputRecord inputRecord = new FunctionalTestToolDataInputRecord
            {
                PistonForceTool = string.Empty,
                MicrometerAdapter = string.Empty,
                HomePositionAdjustmentTool = string.Empty,
                ResistorAdapterBox = string.Empty
            };

            if (File.Exists(this._fullPath))
            {
                pdkdb pdkdb = PdkDbUtility.LoadPdkDb(this._fullPath);
                inputRecord = (FunctionalTestToolDataInputRecord)((object[]) pdkdb.resources)[0];
            }

            return inputRecord;
        }
        
        /// <summary>
        /// Calls GetInputRecord again on each request, so any input files are read anew.
        /// </summary>
        public GenericRecord GetTestSettings()
        {
            return this.GetInputRecord();
        }
    }
}
