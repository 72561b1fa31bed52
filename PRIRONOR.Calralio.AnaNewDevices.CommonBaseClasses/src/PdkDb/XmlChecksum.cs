using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb
{
    /// <summary>
    /// The checksum of a pdkdb file or a stored report: the attribute "checksum" on the root holds
    /// the SHA-256 (hex) of the root's content, whitespace between elements left out, so that a file
    /// that was cut short or changed after it was written is recognised.
    /// </summary>
    public static class XmlChecksum
    {
        internal const string ChecksumAttribute = "checksum";

        public static void SetupCheckSum(XmlDocument document)
        {
            document.DocumentElement.SetAttribute(ChecksumAttribute, ComputeChecksum(document));
        }

        internal static string ComputeChecksum(XmlDocument document)
        {
            var content = new XmlDocument();
            content.LoadXml(document.DocumentElement.OuterXml);
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(content.DocumentElement.InnerXml));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }
    }
}
