/*
 * Preparation activity states, running from initialization and file checks to finishing or a
 * missing-file error.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    public enum PreparationActivityState
    {
        Initialize,
        CheckingFiles,
        Started,
        ReadyToFinish,
        Finished,
        MissingFileError
    }
}
