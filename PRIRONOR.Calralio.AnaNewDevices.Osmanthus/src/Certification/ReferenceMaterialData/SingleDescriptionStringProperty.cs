/*
 * Wraps a DescriptionStringInfo as a string property and exposes its IsReadonly flag for binding;
 * the cast expects Property to hold that type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using global::System.Collections.ObjectModel;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

    public class SingleDescriptionStringProperty : SingleStringBaseProperty
    {
        public bool IsReadonly => ((DescriptionStringInfo)Property).IsReadonly;

        public SingleDescriptionStringProperty(DescriptionStringInfo property)
            : base(property)
        {
        }
    }
}
