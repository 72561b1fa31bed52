/*
 * A concrete wrapper that hands one ReferenceMaterialBaseValue to
 * SingleReferenceMaterialValueBaseProperty.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class SingleReferenceMaterialValueProperty : SingleReferenceMaterialValueBaseProperty
    {
        public SingleReferenceMaterialValueProperty(ReferenceMaterialBaseValue referenceMaterialBaseValue) : base(referenceMaterialBaseValue)
        {
        }
    }
}
