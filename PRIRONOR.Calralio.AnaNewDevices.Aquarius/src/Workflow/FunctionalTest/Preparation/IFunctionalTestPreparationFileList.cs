/*
 * Adds no members to IPreparationFileList; it gives the functional-test preparation file list its
 * own type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation
{
    public interface IFunctionalTestPreparationFileList : PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation.IPreparationFileList
    {
    }
}
