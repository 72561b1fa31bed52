/*
 * Reads module information for burette calibration from the base defined-module manager and uses a
 * burette calibration report as its report generator. It maps the model name of a single burette
 * to a reference burette tool type, and it reports the serial number of the first dDrive module.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using System.Threading;
using System.Threading.Tasks;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data
{
    public class BuretteCalibrationDefinedModuleManager : DefinedBaseModuleManager, IBuretteCalibrationDefinedModuleManager
    {
        /// <summary>
        /// These exact model names are compared in GetBuretteVolume; a name that differs in
        /// spelling or spacing gives CalibrationToolType.None.
        /// </summary>
        private const string _volume2ML = @"Burette 2 mL";
        private const string _volume5ML = @"Burette 5 mL";
        private const string _volume10ML = @"Burette 10 mL";

        public BuretteCalibrationDefinedModuleManager(IAquariusCustomerReportFileHandler customerReportFileHandler)
            : base(customerReportFileHandler)
        {
        }

        protected override AquariusBaseReport GetReportGenerator(ICustomerReport customerReport)
        {
            return new BuretteCalibrationReport(customerReport);
        }

        public async Task<CalibrationToolType> GetBuretteVolume(CancellationToken cancellationToken)
        {
            var burettes = await GetNumberOfModules(ModuleType.Burette, cancellationToken);
            // With zero burettes, or with more than one, the name lookup is skipped and the result
            // is None.
            if (burettes == 1)
            {
                var burettesData = await GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);
                // The first name that matches one of the three constants decides the result, and
                // unmatched names are passed over; for example, "Burette 5 mL" gives
                // ReferenceBurette5ML.
                foreach (var burette in burettesData)
                {
                    switch (burette.Name)
                    {
                        case _volume2ML:
                            return CalibrationToolType.ReferenceBurette2ML;
                        case _volume5ML:
                            return CalibrationToolType.ReferenceBurette5ML;
                        case _volume10ML:
                            return CalibrationToolType.ReferenceBurette10ML;
                    }
                }
            }

            return CalibrationToolType.None;
        }

        public async Task<string> GetDDriveSerialNumber(CancellationToken cancellationToken)
        {
            // The result is copied into a list so it can be counted and indexed.
            var ddrives = new System.Collections.Generic.List<IModuleData>(await GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken));

            // With no dDrive the result is an empty string; with several, only the serial number
            // of the first one listed is returned.
            if (ddrives.Count > 0)
            {
                return ddrives[0].SerialNumber;
            }

            return System.String.Empty;
        }
    }
}
