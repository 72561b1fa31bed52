using System;
using System.IO;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport
{
    /// <summary>
    /// CertificateTableHelper.
    /// </summary>
    public static class CertificateTableHelper
    {
        /// <summary>
        /// Convert to safe html string.
        /// Will handle line breaks and quote marks.
        /// </summary>
        /// <param name="inputString">String to convert.</param>
        /// <returns>Safe html string.</returns>
        public static string ConvertToSafeHtmlString(string inputString)
        {
            // Null, empty and whitespace-only input all give an empty string.
            if (string.IsNullOrWhiteSpace(inputString))
            {
                return string.Empty;
            }

            using (var stringWriter = new StringWriter())
            {
                var serializer = new XmlSerializer(typeof(string));
                // XmlSerializer escapes &, < and > in the element text. The text is then cut out
                // between the string tags; for example "a<b" becomes "a&lt;b".
                serializer.Serialize(System.Xml.XmlWriter.Create(stringWriter), inputString);
                var handledString = stringWriter.ToString();
                var start = handledString.IndexOf("<string>", StringComparison.InvariantCulture) + "<string>".Length;
                var end = handledString.IndexOf("</string>", StringComparison.InvariantCulture);
                // Double quotes are not escaped in element text, so they are replaced here to make
                // the value safe inside attributes too.
                return handledString.Substring(start, end - start).Replace("\"", "&quot;");
            }
        }
    }
}
