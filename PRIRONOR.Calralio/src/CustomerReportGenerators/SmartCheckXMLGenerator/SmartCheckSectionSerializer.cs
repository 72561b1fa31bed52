/*
 * Section serializer for SmartCheck output that keeps the base section behaviour but gives
 * writeValueElement an empty body, so no value element is written for a section.
 */
using System.IO;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator
{
    public class SmartCheckSectionSerializer : SmartCheckSectionBaseSerializer
    {
        protected override void writeValueElement(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        { 
            // in a SmartCheck Document, Sections don't contains a ValueElement
        }
    }
}
