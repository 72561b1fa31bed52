/*
 * Signature element with fixed Key and Label metadata plus the given signature data.
 */
namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    public class Signature_Standard : NamedXmlElement
    {
        public Signature_Standard(string SignatureData) : base("Signature")
        {
            // The signature data goes through NOTNULL by reference before it is stored.
            NOTNULL(ref SignatureData);
            this.addMetaData("Key", "Signature");
            this.addMetaData("Label", "");
            this.addMetaData("SignatureData", SignatureData);
        }
    }
}
