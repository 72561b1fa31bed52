namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using global::System.Collections.Generic;

    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

    /// <summary>
    /// This class includes two tables of <see cref="WavelengthAccuracyBaseValues"/>, <see cref="EuvWavelengthValues"/>
    /// and <see cref="EvisWavelengthValues"/>.
    /// <seealso cref="EuvWavelengthValues" />
    /// <seealso cref="EvisWavelengthValues" />
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData.ReferenceMaterialBaseData" />
    /// </summary>
    public class WavelengthAccuracyData : ReferenceMaterialBaseData
    {
        /// <summary>
        /// The order is fixed: the EUV table comes first, then the EVIS table.
        /// </summary>
        protected override void InitializeTableValues()
        {
            ReferenceMaterialTable = new[]
                                  {
                                      new EuvWavelengthValues() as WavelengthAccuracyBaseValues,
                                      new EvisWavelengthValues()
                                  };
        }
    }
}
