using System;
using Interfaces = PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;

namespace PRIRONOR.Calralio.CustomerReportFunctions
{
    /// <summary>
    /// This class represents a report
    /// </summary>
    [Serializable]
    public class CustomerReport : CustomerReportItem, Interfaces.ICustomerReport, Interfaces.ICustomerReportItem, ISharedExtension
    {
        /// <summary>
        /// index for the MetaData Area in the m_ReportAreas list
        /// </summary>
        public const int Metadataindex = 0;
        /// <summary>
        /// index for the FrontPage Element in the m_ReportAreas list
        /// </summary>
        public const int Firstpageindex = 1;
        /// <summary>
        /// index for the Content Element in the m_ReportAreas list
        /// </summary>
        public const int Contentindex = 2;
        /// <summary>
        /// index for the LastPage Element in the m_ReportAreas list
        /// </summary>
        public const int Lastpageindex = 3;

        private Interfaces.ICustomerReportItem m_MetaDataArea;
        private Interfaces.ICustomerReportItem m_FrontPage;
        private Interfaces.ICustomerReportItem m_Content;
        private Interfaces.ICustomerReportItem m_LastPage;


        /// <summary>
        /// The order in which areas are added fixes their indexes: metadata 0, front page 1,
        /// content 2, last page 3. It must match the index constants.
        /// </summary>
        public CustomerReport()
        {
            m_MetaDataArea = new CustomerReportMetaData();
            // Calls base.addChild directly because the override below always throws.
            base.addChild(ref m_MetaDataArea);

            m_FrontPage = new CustomerReportArea("FrontPage");
            base.addChild(ref m_FrontPage);

            m_Content = new CustomerReportArea("MainContent");
            base.addChild(ref m_Content);

            m_LastPage = new CustomerReportArea("LastPage");
            base.addChild(ref m_LastPage);
        }

        public void addItemToMetaData(Interfaces.ICustomerReportItem item)
        { m_MetaDataArea.addChild(ref item); }

        public void addItemToFrontPageHeader(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_FrontPage).getHeader().addChild(ref item); }

        public void addItemToFrontPage(Interfaces.ICustomerReportItem item)
        { m_FrontPage.addChild(ref item); }

        public void addItemToFrontPageFooter(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_FrontPage).getFooter().addChild(ref item); }

        public void addItemToMainContentHeader(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_Content).getHeader().addChild(ref item); }

        public void addItemToMainContent(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_Content).addChild(ref item); }

        public void addItemToMainContentFooter(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_Content).getFooter().addChild(ref item); }

        public void addItemToLastPageHeader(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_LastPage).getHeader().addChild(ref item); }

        public void addItemToLastPage(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_LastPage).addChild(ref item); }

        public void addItemToLastPageFooter(Interfaces.ICustomerReportItem item)
        { ((CustomerReportArea)m_LastPage).getFooter().addChild(ref item); }

        /// <summary>
        /// To get a refrence to a ReportArea to e.g, iterrate through the complete area
        /// </summary>
        /// <param name="AreaIndex">use 0 for MetaData, 1 FirstPage, 2 Content and 3 LastPage</param>
        /// <returns>the chosen ReportArea</returns>
        public Interfaces.ICustomerReportItem getAreaItemByIndex(int AreaIndex)
        {
            // Only the four fixed areas, indexes 0 to 3, exist. Any other index throws.
            if (0 > AreaIndex || 3 < AreaIndex)
            {
                throw new Exception("No such ReportArea available");
            }

            return getChild(AreaIndex);
        }

        /// <summary>
        /// blocks the overloadung base implementation
        /// </summary>
        /// <param name="inChild"></param>
        public override void addChild(ref Interfaces.ICustomerReportItem inChild)
        {
            throw new Exception("The Report doesn't allow to add additional childs, add your child to a ReportArea");
        }
    }
}
