/*
 * Lists the five section kinds a certificate workflow report uses, numbered zero to four by
 * declaration order.
 */
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport
{
    public enum CertificateWorkflowSection
    {
        AsFound,
        AsLeft,
        Inputs,
        Outputs,
        ContentSection
    }
}
