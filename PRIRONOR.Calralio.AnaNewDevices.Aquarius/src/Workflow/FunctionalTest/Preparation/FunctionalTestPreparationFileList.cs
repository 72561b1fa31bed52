/*
 * Supplies the functional test preparation step with its list of file signatures as key/value
 * pairs of strings, which here is always empty.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Preparation
{
    public class FunctionalTestPreparationFileList : IFunctionalTestPreparationFileList
    {
        public IEnumerable<KeyValuePair<string, string>> FileSignatures
        {
            // Each read builds a new, empty list.
            get { return new List<KeyValuePair<string, string>>(); }
        }            
    }
}
