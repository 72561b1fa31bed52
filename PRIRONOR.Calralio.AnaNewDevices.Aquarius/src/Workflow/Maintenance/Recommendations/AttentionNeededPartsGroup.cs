/*
 * Holds the parts needing attention as an XML-serialisable list, written as an
 * AttentionNeededParts root with one Part element per item.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Recommendations
{
    [XmlRoot("AttentionNeededParts")]
    public class AttentionNeededPartsGroup
    {
        /// <summary>
        /// Not checked here; RecommendationsActivityViewModel compares the item count with it
        /// before adding a row.
        /// </summary>
        public const int MaxItems = 20;
        [XmlElement("Part")]
        public ObservableCollection<AttentionNeededPartsItem> Items { get; set; }

        public AttentionNeededPartsItem AddItem_Get()
        {
            var item = new AttentionNeededPartsItem();

            // Items must already be set, since this method does not create the collection.
            Items.Add(item);

            return item;
        }
    }
}
