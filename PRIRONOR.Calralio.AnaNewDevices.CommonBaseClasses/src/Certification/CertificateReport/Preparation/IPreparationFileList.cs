/*
 * Contract exposing a sequence of file signatures, each a pair of strings.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    public interface IPreparationFileList
    {
        IEnumerable<KeyValuePair<string, string>> FileSignatures { get; }
    }
}
