/*
 * Diagnosis data contract: InitializeWithNewValues takes an array of reference base records, and
 * Values exposes DiagnosisBaseValues.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public interface IDiagnosisData
    {
        DiagnosisBaseValues Values { get; }

        void InitializeWithNewValues(IReferenceBaseRecord[] referenceBaseRecord);
    }
}
