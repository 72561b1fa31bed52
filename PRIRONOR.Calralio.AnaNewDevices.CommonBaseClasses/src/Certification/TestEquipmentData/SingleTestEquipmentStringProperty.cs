using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.SingleStringBaseProperty" />
    public class SingleTestEquipmentStringProperty : Data.SingleStringBaseProperty
    {
        /// <summary>
        /// Kept alongside the base copy so the unit, nominal and certified values can be read
        /// through the typed info.
        /// </summary>
        private readonly TestEquipmentStringInfo _temperatureResistorInfo;

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public EServiceResistorUnit Unit => _temperatureResistorInfo.Unit;

        /// <summary>
        /// Gets the nominal value.
        /// </summary>
        /// <value>
        /// The nominal value.
        /// </value>
        public string NominalValue => _temperatureResistorInfo.NominalValue;

        /// <summary>
        /// Gets the certified value.
        /// </summary>
        /// <value>
        /// The certified value.
        /// </value>
        public string CertifiedValue => _temperatureResistorInfo.CertifiedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleTestEquipmentStringProperty"/> class.
        /// </summary>
        /// <param name="temperatureResistorInfo">The temperature resistor information.</param>
        public SingleTestEquipmentStringProperty(TestEquipmentStringInfo temperatureResistorInfo) : base(temperatureResistorInfo)
        {
            // The base class receives the same instance, so both views read one shared state.
            _temperatureResistorInfo = temperatureResistorInfo;
        }
    }
}
