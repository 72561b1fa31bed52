using System;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator
{
    /// <summary>
    /// Shared base for section serializers. It writes only Label and an empty Key, never Title or
    /// other attributes.
    /// </summary>
    public abstract class SmartCheckSectionBaseSerializer: XMLSerializer
    {
        /// <summary>
        /// returns "Section", "Subsection" or "Unknown" as element name
        /// </summary>
        /// <returns></returns>
        protected override String getElementName(ICustomerReportItem customerReportItem)
        {
            string RetStr = "Unknown";
            // The parent test runs after this one and overrides it. Any item whose parent is a
            // Section becomes "Subsection", even if it is not a Section itself.
            if (customerReportItem is Section)
            {
                RetStr = "Section";
            }
            if (customerReportItem.getParent() is Section)
            {
                RetStr = "Subsection";
            }
            return RetStr;
        }

        /// <summary>
        /// give the whole Classes-AttributeList new as a String
        /// </summary>
        /// <param name="customerReportItem"></param>
        /// <returns></returns>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // The title is inserted XML-escaped, and Key is always empty. The inclAttributeType flag
            // is ignored.
            return " Label=\"" + System.Security.SecurityElement.Escape(customerReportItem.getTitle()) + "\" Key=\"\"";
        }

        /// <summary>
        /// SmartCheck needs only Keys and Labels in the section-/subsetction element, no Title nor Version ...
        /// </summary>
        /// <param name="customerReportItem"></param>
        /// <returns></returns>
        protected override bool hasTitle(ICustomerReportItem customerReportItem)
        {
            return false;
        }
    }
}
