using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ObservableObject" />
    public abstract class TestEquipmentBaseData : ObservableObject
    {
        /// <summary>
        /// Gets the title of the table.
        /// </summary>
        /// <value>
        /// The title of the table.
        /// </value>
        public abstract string TableTitle { get; }

        /// <summary>
        /// Gets the testequipment information.
        /// </summary>
        /// <value>
        /// The testequipment information.
        /// </value>
        public abstract System.Collections.Generic.IEnumerable<SingleTestEquipmentStringProperty> TestEquipmentInfo { get; }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        protected abstract void InitializeData();

        /// <summary>
        /// Initializes the with new values.
        /// </summary>
        /// <param name="serviceValuesRecord">The service values record.</param>
        public abstract void InitializeWithNewValues(ServiceValuesRecord[] serviceValuesRecord);

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors => TestEquipmentInfo.Any(x => x.HasErrors);

        /// <summary>
        /// Gets a value indicating whether this instance has unsaved data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has unsaved data; otherwise, <c>false</c>.
        /// </value>
        public bool HasUnsavedData => TestEquipmentInfo.Any(x => x.HasUnsavedData);

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Derived data must be built first; the loop below subscribes only to items that exist
            // at this point.
            InitializeData();

            foreach (var item in TestEquipmentInfo)
            {
                // Items added later by InitializeWithNewValues are not subscribed here unless
                // Initialize runs again.
                item.PropertyChanged += Info_PropertyChanged;
            }
        }

        private void Info_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The raised name is the handler's own name, not a property name, so listeners must
            // react to any change notification rather than a specific property.
            RaisePropertyChanged(nameof(Info_PropertyChanged));
        }

        /// <summary>
        /// Resets the values.
        /// </summary>
        public void ResetValues()
        {
            // Resets every item; HasErrors and HasUnsavedData reflect the reset state afterwards.
            foreach (var item in TestEquipmentInfo)
            {
                item.Reset();
            }
        }
    }
}
