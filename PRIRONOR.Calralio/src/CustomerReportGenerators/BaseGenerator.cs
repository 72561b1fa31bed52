/*
 * Drives report output as a template: generateReport runs four hooks that subclasses supply, in a
 * fixed order, and the helpers here decide which serializer each node of the report tree gets. The
 * tree is expected to hold a metadata area at index 0 and first-page, content and last-page areas
 * at indexes 1 to 3. In each area the first child is taken as its header and the last child as its
 * footer. The show flags are read only while serializers are assigned, so constructors and the
 * configure methods must set them before generateReport is called. Hidden parts get the shared
 * null or child-only serializer instead of the default one.
 */
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.CustomerReportGenerators
{
    public abstract class BaseGenerator
    {
        /// <summary>
        /// When false the report root itself writes nothing, but its areas are still written,
        /// because the root then gets the child-only serializer.
        /// </summary>
        protected bool m_ShowReportItem = true;
        /// <summary>
        /// Controls area 0; when false the whole metadata area and everything below it stays
        /// silent.
        /// </summary>
        protected bool m_ShowMetaData = true;
        /// <summary>
        /// Flags for area 1: the area as a whole, the area's own element, its first child and its
        /// last child.
        /// </summary>
        protected bool m_ShowFirstPage = true;
        protected bool m_ShowFirstPageItem = true;
        protected bool m_ShowHeaderOfFirstPage = true;
        protected bool m_ShowFooterOfFirstPage = true;

        /// <summary>
        /// Flags for area 2, the content area, read in assignDefaultSerializers in the same roles
        /// as the first-page flags.
        /// </summary>
        protected bool m_ShowContent = true;
        protected bool m_ShowContentItem = true;
        protected bool m_ShowContentAreaParent = true;
        protected bool m_ShowHeaderOfContent = true;
        protected bool m_ShowFooterOfContent = true;

        /// <summary>
        /// Flags for area 3, the last-page area, used in the same roles.
        /// </summary>
        protected bool m_ShowLastPage = true;
        protected bool m_ShowLastItem = true;
        protected bool m_ShowHeaderOfLastPage = true;
        protected bool m_ShowFooterOfLastPage = true;

        /// <summary>
        /// The concrete report tree that the assign helpers walk and that subclasses serialize.
        /// </summary>
        protected CustomerReport MCustomerReport;
        /// <summary>
        /// Serializer for every shown node; hidden nodes get the null or child-only serializer
        /// instead.
        /// </summary>
        protected IReportItemSerializer m_DefaultSerializer;


        /// <summary>
        /// Called first by generateReport, before any output is written, so serializers are in
        /// place when insertReport walks the tree.
        /// </summary>
        protected abstract void assignSerializers();
        protected abstract void insertReportPrologue();
        protected abstract void insertReport();
        protected abstract void insertReportEpilogue();


        public BaseGenerator(ICustomerReport inReport, IReportItemSerializer defaultSerializer)
        {
            // The cast needs the concrete CustomerReport; any other ICustomerReport implementation
            // throws InvalidCastException here.
            MCustomerReport = (CustomerReport)inReport;
            m_DefaultSerializer = defaultSerializer;
        }

        /// <summary>
        /// Runs the four hooks in order; the result is true whenever no hook throws, since
        /// exceptions propagate to the caller.
        /// </summary>
        public bool generateReport()
        {
            assignSerializers();
            insertReportPrologue();
            insertReport();
            insertReportEpilogue();

            return true;
        }

        public void configureMetaData(bool showMetaData)
        {
            m_ShowMetaData = showMetaData;
        }

        /// <summary>
        /// Takes effect only at the next generateReport, because the flags are read when
        /// serializers are assigned.
        /// </summary>
        public void configureFrontPage(bool showFrontPage, bool ShowHeader, bool ShowFooter)
        {
            m_ShowFirstPage = showFrontPage;
            m_ShowHeaderOfFirstPage = ShowHeader;
            m_ShowFooterOfFirstPage = ShowFooter;
        }

        public void configureContent(bool showContent, bool ShowHeader, bool ShowFooter)
        {
            m_ShowContent = showContent;
            m_ShowHeaderOfContent = ShowHeader;
            m_ShowFooterOfContent = ShowFooter;
        }

        public void configureLastPage(bool showLastPage, bool ShowHeader, bool ShowFooter)
        {
            m_ShowLastPage = showLastPage;
            m_ShowHeaderOfLastPage = ShowHeader;
            m_ShowFooterOfLastPage = ShowFooter;
        }


        /// <summary>
        /// With the item hidden, the area gets the child-only serializer, so its header, body and
        /// footer are still written without the area's own line or element.
        /// </summary>
        protected void assignSerializerToAreaItem(ICustomerReportItem inCustomerReportArea, bool showAreaItem, IReportItemSerializer SerializerForShowItem)
        {
            if (inCustomerReportArea is CustomerReportArea)
            {
                if (showAreaItem)
                    inCustomerReportArea.setSerializer(SerializerForShowItem);
                else
                    inCustomerReportArea.setSerializer(StdSerializerProvider.getChildOnlySerializer());
            }
            else
            {
                throw new System.Exception("Item isn't a ReportArea!");
            }
        }

        /// <summary>
        /// The header is always child 0; hiding it gives it the null serializer, which also
        /// silences anything nested under it.
        /// </summary>
        protected void assignSerializerToAreaHeader(ICustomerReportItem inCustomerReportArea, bool showAreaHeader, IReportItemSerializer SerializerForShowItem)
        {
            if (inCustomerReportArea is CustomerReportArea)
            {
                if (showAreaHeader)
                    inCustomerReportArea.getChild(0).setSerializer(SerializerForShowItem);
                else
                    inCustomerReportArea.getChild(0).setSerializer(StdSerializerProvider.getNullSerializer());
            }
            else
            {
                throw new System.Exception("Item isn't a ReportArea!");
            }
        }

        protected void assignSerializerToAreaFooter(ICustomerReportItem inCustomerReportArea, bool showAreaFooter, IReportItemSerializer SerializerForShowItem)
        {
            if (inCustomerReportArea is CustomerReportArea)
            {
                // For an area with three children the footer is child 2. With one child, header
                // and footer are the same node, and since assignSerializerToAreas sets the footer
                // after the header, the footer flag wins.
                int LastChild = inCustomerReportArea.getNoOfChildren() - 1;
                if (showAreaFooter)
                    inCustomerReportArea.getChild(LastChild).setSerializer(SerializerForShowItem);
                else
                    inCustomerReportArea.getChild(LastChild).setSerializer(StdSerializerProvider.getNullSerializer());
            }
            else
            {
                throw new System.Exception("Item isn't a ReportArea!");
            }
        }

        /// <summary>
        /// Area 0 is taken as the metadata area; no type check is made here, unlike in the area
        /// helpers.
        /// </summary>
        protected void assignSerializerToMetaDataArea(IReportItemSerializer SerializerForShowItem)
        {
            if (m_ShowMetaData == true)
                MCustomerReport.getAreaItemByIndex(0).setSerializer(SerializerForShowItem);
            else
                MCustomerReport.getAreaItemByIndex(0).setSerializer(StdSerializerProvider.getNullSerializer());
        }

        /// <summary>
        /// When showArea is false the null serializer writes nothing and does not descend, so the
        /// item, header and footer flags of that area have no effect.
        /// </summary>
        protected void assignSerializerToAreas(IReportItemSerializer SerializerForShowItem, int AreaIndex, bool showArea, bool showAreaItem, bool showAreaHeader, bool showAreaFooter)
        {
            ICustomerReportItem Area = MCustomerReport.getAreaItemByIndex(AreaIndex);
            if (showArea)
            {
                assignSerializerToAreaItem(Area, showAreaItem, SerializerForShowItem);
                assignSerializerToAreaHeader(Area, showAreaHeader, SerializerForShowItem);
                assignSerializerToAreaFooter(Area, showAreaFooter, SerializerForShowItem);
            }
            else
            {
                Area.setSerializer(StdSerializerProvider.getNullSerializer());
            }

        }

        private void assignSerializerToReportItem(IReportItemSerializer SerializerForShowItem)
        {
            if (m_ShowReportItem == true)
                MCustomerReport.setSerializer(SerializerForShowItem);
            else
                MCustomerReport.setSerializer(StdSerializerProvider.getChildOnlySerializer());
        }

        protected void assignDefaultSerializers()
        {
            // Must run first: it sets the default on every node, and running it later would undo
            // the overrides below.
            assignDefaultSerializersToItemAndItsKids(MCustomerReport);

            assignSerializerToReportItem(m_DefaultSerializer);
            assignSerializerToMetaDataArea(m_DefaultSerializer);
            // Indexes 1, 2 and 3 are the first-page, content and last-page areas.
            assignSerializerToAreas(m_DefaultSerializer, 1, m_ShowFirstPage, m_ShowFirstPageItem, m_ShowHeaderOfFirstPage, m_ShowFooterOfFirstPage);
            assignSerializerToAreas(m_DefaultSerializer, 2, m_ShowContent, m_ShowContentItem, m_ShowHeaderOfContent, m_ShowFooterOfContent);
            assignSerializerToAreas(m_DefaultSerializer, 3, m_ShowLastPage, m_ShowLastItem, m_ShowHeaderOfLastPage, m_ShowFooterOfLastPage);
        }

        /// <summary>
        /// Depth-first recursion over the whole tree, so the recursion depth follows the tree
        /// depth.
        /// </summary>
        private void assignDefaultSerializersToItemAndItsKids(ICustomerReportItem item)
        {
            item.setSerializer(m_DefaultSerializer);

            int NumKids = item.getNoOfChildren();
            for (int i = 0; i < NumKids; ++i)
            {
                assignDefaultSerializersToItemAndItsKids(item.getChild(i));
            }
        }

    }

}
