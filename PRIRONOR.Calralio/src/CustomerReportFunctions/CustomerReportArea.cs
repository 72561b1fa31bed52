/*
 * Models one report area as a report item whose children are a header, the items added to the
 * area, and a footer. The header is an ordinary child added at construction. The footer stays
 * outside the base child list and only has its parent set. getNoOfChildren and getChild then
 * expose the footer as one extra child after all others, so it stays last however many items are
 * added later.
 */
using System;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;

namespace PRIRONOR.Calralio.CustomerReportFunctions
{
    /// <summary>
    /// Represents the report areas first page, content, and last page.
    /// </summary>
    [Serializable]
    public sealed class CustomerReportArea : CustomerReportItem
    {
        public const string FrontPageClassname = "FrontPage";
        public const string ContentClassname = "MainContent";
        public const string LastPageClassname = "LastPage";

        private readonly ICustomerReportItem m_Header;
        private readonly ICustomerReportItem m_Footer;

        private readonly string m_Classname;

        public CustomerReportArea(string ClassName)
            : base(ClassName + "_Id")
        {
            this.m_Classname = ClassName;

            m_Header = new HeaderFooter(ClassName, "Header");
            addChild(ref m_Header);

            m_Footer = new HeaderFooter(ClassName, "Footer");
            ((CustomerReportItem)m_Footer).setParent(this);
        }

        public override int getNoOfChildren()
        {
            return base.getNoOfChildren() + 1; //To include the footer as a child.
        }

        public override ICustomerReportItem getChild(int inIndex)
        {
            // The index just past the base children maps to the footer; e.g. with the header and
            // two items as base children the base count is 3, so index 3 returns the footer.
            if (inIndex == base.getNoOfChildren())
            {
                return m_Footer;
            }

            return base.getChild(inIndex);
        }

        public ICustomerReportItem getFooter()
        { return m_Footer; }

        public ICustomerReportItem getHeader()
        { return m_Header; }

        public override string getClassName()
        { return m_Classname; }
    }
}
