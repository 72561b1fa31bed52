/*
 * Adds no members to IPreparationList; it gives the functional-test preparation list a separate
 * type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation
{
    public interface IFunctionalTestPreparationList : PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation.IPreparationList
    {
    }
}
