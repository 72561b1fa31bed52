/*
 * Hands out one shared instance of each standard serializer, so the same object is assigned to
 * many report items and must not keep per-item state.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer
{
    public class StdSerializerProvider
    {
        /// <summary>
        /// Each is created once, when the class is first used, and is never replaced.
        /// </summary>
        static readonly LineSerializer m_LineSerializer = new LineSerializer();
        static readonly ChildOnlySerializer m_ChildOnlySerializer = new ChildOnlySerializer();
        static readonly NullSerializer m_NullSerializer = new NullSerializer();
        static readonly XMLSerializer m_XMLSerializer = new XMLSerializer();

        private StdSerializerProvider() { }       // no instance from this class!

        public static IReportItemSerializer getChildOnlySerializer()
        {
            return m_ChildOnlySerializer;
        }

        public static IReportItemSerializer getNullSerializer()
        {
            return m_NullSerializer;
        }

        public static IReportItemSerializer getXMLSerializer()
        {
            return m_XMLSerializer;
        }

        public static IReportItemSerializer getLineSerializer()
        {
            return m_LineSerializer;
        }


    }
}
