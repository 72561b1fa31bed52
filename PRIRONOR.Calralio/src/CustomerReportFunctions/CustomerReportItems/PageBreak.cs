/*
 * Page-break element named "PageBreak" whose Key and Label metadata are always present but empty.
 */
namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  public class PageBreak : NamedXmlElement
  {
    public PageBreak() : base("PageBreak")
    {
      addMetaData("Key", "");
      addMetaData("Label", "");
    }
  }
}
