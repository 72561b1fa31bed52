/*
 * Report item for a header or footer: the base constructor gets the parent class name and the
 * given class name joined by an underscore.
 */
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class HeaderFooter : CustomerReportItem
    {
        public const string HeaderClassname = "Header";
        public const string FooterClassname = "Footer";
        private readonly string m_HeaderFooterClassName;

        public HeaderFooter(string inParentClassName, string HeaderFooterClassName) : base(inParentClassName + "_" + HeaderFooterClassName)
        {
            m_HeaderFooterClassName = HeaderFooterClassName;
        }

        /// <summary>
        /// Returns only the stored name, so for ("Report", "Footer") this gives "Footer" while the
        /// base received "Report_Footer".
        /// </summary>
        public override string getClassName()
        {
            return m_HeaderFooterClassName;
        }


    }
}
