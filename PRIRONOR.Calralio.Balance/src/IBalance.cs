using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Interface for balances (XPE, XP, XPR, XSE, XS)
    /// </summary>
    public interface IBalance : IDevice
    {
        /// <summary>
        /// Gets the balance mode asynchronously
        /// </summary>
        /// <returns>the balance mode</returns>
        Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Set the balance mode asynchronously
        /// </summary>
        /// <param name="mode">the balance mode</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <param name="waitForDeviceReady">wait until the device is ready after changing mode</param>
        Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady = true);

        /// <summary>
        /// Gets the current tare value asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current tare value</returns>
        Task<Weight> GetTareValueAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the current stability as double normalized to 4.5Digits e.g. 1.22 mg = 122/45000 ( 1.22 * 1/10 mg = 4.5 DigitStep )
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns> The stability as double in [0;1] </returns>
        Task<double> GetStabilityFromBlock97(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the tare value asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <param name="tareWeight">tare weight</param>
        /// <returns> the current tare value normalized on host unit </returns>
        Task<Weight> SetTareValueAsync(CancellationToken cancellationToken, Weight tareWeight);

        /// <summary>
        /// Clears the tare value asynchronously. Sets the tare value to 0.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ClearTareAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Starts the taring process of the balance asynchronously.
        /// Same method as a user pressing the tare key.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task TareAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Starts the zero process of the balance asynchronously.
        /// Same method as a user pressing the zero key.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task ZeroAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balance definition unit asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance definition unit</returns>
        Task<Unit> GetDefinitionUnitAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balance display unit asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance display unit</returns>
        Task<Unit> GetDisplayUnitAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balance host unit asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance host unit</returns>
        Task<Unit> GetHostUnitAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the test weight value from the balance asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the test weight value</returns>
        Task<Weight> GetTestWeightAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the adjustment weight value from the balance asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the adjustment weight value</returns>
        Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the standard calibration weight value from the balance asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the standard calibration weight value</returns>
        Task<Weight> GetStandardCalibrationWeightAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the software version list asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>list of software versions as an array of tuples(app, version)</returns>
        Task<Tuple<string, string>[]> GetSoftwareVersionListAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get MinWeigh parameter device name and test parameters settings list asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>Array containing the device name and the test parameters settings</returns>
        Task<Tuple<string, string>[]> GetMinWeighNameAndTestParametersListAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get MinWeigh settings list asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>(netWeight, netWeightUnit)value tuples array</returns>
        Task<Tuple<string, string>[]> GetMinWeighSettingsListAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get MinWeigh methods list asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>Dictionary(index, (name, value))</returns>
        Task<System.Collections.Generic.Dictionary<int, System.Tuple<string, string>>> GetMinWeighMethodsListAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get specific MinWeigh method asynchronously
        /// </summary>
        /// <param name="methodIndex">MinWeigh method index</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>(name, value) tuple</returns>
        Task<Tuple<string, string>> GetMinWeighMethodAsync(int methodIndex, CancellationToken cancellationToken);

        /// <summary>
        /// Get MinWeigh limits list asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>Dictionary(methodIndex, Dictionary(limitIndex, (name, value)))</returns>
        Task<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Tuple<string, string>>>> GetMinWeighLimitsListAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get specific MinWeigh limits asynchronously
        /// </summary>
        /// <param name="methodIndex">MinWeigh method index</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>Dictionary(limitIndex, (name, value))</returns>
        Task<System.Collections.Generic.Dictionary<int, Tuple<string, string>>> GetMinWeighLimitsAsync(int methodIndex, CancellationToken cancellationToken);

        /// <summary>
        /// Get the next test date for MinWeigh asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>next test date reading from the balance</returns>
        Task<DateTime> GetMinWeighNextTestDateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the list of supported languages asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the supported languages</returns>
        Task<System.Collections.Generic.IEnumerable<Language>> GetSupportedLanguagesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the factory language asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the current factory language</returns>
        Task<Language> GetFactoryLanguageAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the factory language asynchronously
        /// </summary>
        /// <param name="language">new factory language</param>
        /// <param name="cancellationToken">cancellationToken</param>
        Task SetFactoryLanguageAsync(Language language, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the quality code asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance quality code</returns>
        Task<uint> GetQualityCodeAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Restarts the balance software asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <param name="throwException">If set to <c>true</c> throw an exception should the balance fail to respond.</param>
        Task RestartAsync(CancellationToken cancellationToken, bool throwException = false);

        /// <summary>
        /// Gets the cell id asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance cell id</returns>
        Task<string> GetCellIdAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the analog pcbac id asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance analog pcbac id</returns>
        Task<string> GetAnalogPcbacId(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balance condition asynchronously (balance mode, inclination and temperature)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance condition</returns>
        Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the adjustment information asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>adjustment information</returns>
        Task<IAdjustmentInfo> GetAdjustmentInfo(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balance production information asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>production information</returns>
        Task<IBalanceProductionInfo> GetProductionInfo(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the load Cell temperature asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the load cell temperature in degree celsius</returns>
        Task<decimal> GetLoadCellTemperature(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the readabilities asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>A list of readabilities (mu)g</returns>
        Task<System.Collections.Generic.IList<Readability>> GetReadabilities(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the inclination state asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the inclination state</returns>
        /// <exception cref="NotSupportedException">If inclinometer(s) are not supported.</exception>
        Task<InclinationState> GetInclinationState(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the inclinometer status.
        /// It is an aggregate for all inclinometers.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException">If inclinometer(s) are not supported.</exception>
        Task<InclinometerStatus> GetInclinometerStatus(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the inclinometer command.
        /// It is an aggregate for all inclinometers.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="operation">The operation.</param>
        /// <param name="timeOutInMilliseconds"> A timespan allowing the configurations to return to Sics. The default is 0ms. Eliminates timeout exceptions due to long wait durations during re-initialisation</param>
        /// <returns>Task</returns>
        /// <exception cref="NotSupportedException">If inclinometer(s) are not supported.</exception>
        Task SetInclinometerCommand(InclinometerCommand operation, CancellationToken cancellationToken, int timeOutInMilliseconds = 0);

        /// <summary>
        /// Sets balance reading to zero within the overload reserve
        /// </summary>
        /// <param name="cancellationToken">The cancellation context</param>
        /// <returns>Awaitable task</returns>
        Task SetBalanceToZeroAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Determines whether the connected balance is an approved model asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>True if approved model otherwise false</returns>
        Task<bool> IsApprovedModel(CancellationToken cancellationToken);

        /// <summary>
        /// Determines whether manual switching between measuring and service mode is required asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>True if manual switching is required otherwise false</returns>
        Task<bool> IsManualSwitchingToServiceModeRequired(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the hardware identification of the balance asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the balance hardware identification</returns>
        Task<string> GetHardwareIdentification(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balances max. load capacity asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The load capacity i.e. 82 (g)</returns>
        Task<decimal> GetBalanceMaxCapacityAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the balances max. load capacity together with the weight unit i.e. g  asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The load capacity and unit i.e. KVP("g", 82)</returns>
        Task<System.Collections.Generic.KeyValuePair<string, decimal>> GetBalanceMaxCapacityAndWeightUnitAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Switch balance physically on
        /// </summary>
        /// <param name="cancellationToken"></param>
        Task SwitchBalanceOnAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the min weigh weighing parameters list asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>Dictionary(index, (threshTareOffTime, doseStabilityTime))</returns>
        Task<System.Collections.Generic.Dictionary<int, PRIRONOR.Calralio.Balance.Weighing.WeighingSetting>> GetMinWeighWeighingParametersListAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get specific min weigh weighing parameters asynchronously
        /// </summary>
        /// <param name="methodIndex">min weigh method index</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>(threshTareOffTime, doseStabilityTime) tuple</returns>
        Task<PRIRONOR.Calralio.Balance.Weighing.WeighingSetting> GetMinWeighWeighingParametersAsync(int methodIndex, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the weighing modes asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<System.Collections.Generic.IList<WeighingMode>> GetWeighingModesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the environment modes asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<System.Collections.Generic.IList<EnvironmentMode>> GetEnvironmentModesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the value releases asynchronously
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<System.Collections.Generic.IList<ValueRelease>> GetValueReleasesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Saves the min weigh parameters.
        /// </summary>
        /// <param name="methodIndex">The method index.</param>
        /// <param name="methodName">The name.</param>
        /// <param name="testParameters">The test parameters.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SaveMinWeighParametersAsync(int methodIndex, string methodName, string testParameters, CancellationToken cancellationToken);

        /// <summary>
        /// Saves the min weigh settings.
        /// </summary>
        /// <param name="methodIndex">Index of the method.</param>
        /// <param name="rangeIndex">Index of the WeighRange or ResoRange.</param>
        /// <param name="tareValue">The tare value.</param>
        /// <param name="smallestNetWeight">The smallest net weight.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SaveMinWeighSettingsAsync(int methodIndex, int rangeIndex, decimal tareValue, decimal smallestNetWeight, CancellationToken cancellationToken);

        /// <summary>
        /// Saves the due date.
        /// </summary>
        /// <param name="dueDateTime">The due date.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task SaveDueDateAsync(DateTime dueDateTime, CancellationToken cancellationToken);

        /// <summary>
        /// Saves the min weigh weighing parameters.
        /// </summary>
        /// <param name="methodIndex">Index of the method.</param>
        /// <param name="weighingSettings">The weighing settings.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task SaveMinWeighWeighingParametersAsync(int methodIndex, PRIRONOR.Calralio.Balance.Weighing.WeighingSetting weighingSettings, CancellationToken cancellationToken);

        /// <summary>
        /// Sets the service menu lock.
        /// </summary>
        /// <param name="serviceMenuLock">The service menu lock.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SetServiceMenuLockAsync(ServiceMenuLock serviceMenuLock, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the service menu lock.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<ServiceMenuLock> GetServiceMenuLockAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the all i14 entries.
        /// </summary>
        /// <returns>All I14 parameters.</returns>
        System.Collections.Generic.List<System.Collections.Generic.List<string>> GetAllI14Entries();

        /// <summary>
        /// Restart software
        /// Balance software will be restarted immediately
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task RestartSoftwareAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the index of the min weigh method.
        /// </summary>
        /// <param name="methodNumber">The index of the method.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SetMinWeighMethod(int methodNumber, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the load cell material number.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<string> GetLoadCellMaterialNumberAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the readability.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<Readability> GetReadability(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a list of corrupt EAROM pages (if any).
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<System.Collections.Generic.List<int>> GetCorruptEaromPages(CancellationToken cancellationToken);

        /// <summary>
        /// Formats the given corrupt EAROM pages.
        /// </summary>
        /// <param name="corruptEaromPages">The corrupt EAROM pages.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task FormatCorruptEaromPages(System.Collections.Generic.List<int> corruptEaromPages, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the the current service reminder (in number of days) value asynchronously.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the service reminder</returns>
        Task<int> GetServiceReminder(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the service reminder value asynchronously.
        /// </summary>
        /// <param name="serviceReminder">new service reminder</param>
        /// <param name="cancellationToken">cancellationToken</param>
        Task SetServiceReminder(int serviceReminder, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the the current service interval value asynchronously.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the service interval</returns>
        Task<int> GetServiceInterval(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the service interval value asynchronously.
        /// </summary>
        /// <param name="serviceInterval">new service interval</param>
        /// <param name="cancellationToken">cancellationToken</param>
        Task SetServiceInterval(int serviceInterval, CancellationToken cancellationToken);

        /// <summary>
        /// Sends the profile request to the balance asynchronously.
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <param name="ignoreException">Sets the value for ignoreException.</param>
        /// <returns>A tuple holding the profile names, their activation status, weighing modes, environment modes, value releases and the readabilities.</returns>
        Task<Tuple<System.Collections.Generic.List<string>, // Names
                   System.Collections.Generic.List<bool>, // Activation status
                   System.Collections.Generic.List<WeighingMode>, // Weighing modes
                   System.Collections.Generic.List<EnvironmentMode>, // Environment modes
                   System.Collections.Generic.List<ValueRelease>, // Value releases
                   System.Collections.Generic.List<bool>, // AutoZero
                   System.Collections.Generic.List<Readability> // Readabilities
        >> GetWeighingProfiles(CancellationToken cancellationToken, bool ignoreException = true);

        /// <summary>
        /// Sets the weighing profiles.
        /// </summary>
        /// <param name="name">The name for the profile.</param>
        /// <param name="isEnabled">True if the profile is enabled.</param>
        /// <param name="wM">WeighingMode</param>
        /// <param name="eM">EnvironmentMode</param>
        /// <param name="vR">ValueRelease</param>
        /// <param name="aZ">True if auto zero is enabled.</param>
        /// <param name="readability">The readability.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="index">The index. Only required if withIndex is true.</param>
        /// <param name="withIndex">If true the given index will be used to define which profile-data should be changed.</param>
        /// <returns></returns>
        Task SetWeighingProfiles(System.Collections.ObjectModel.ObservableCollection<string> name, // Name for the profile
                                 System.Collections.ObjectModel.ObservableCollection<bool> isEnabled, // True -> profile shall be enabled.
                                 System.Collections.ObjectModel.ObservableCollection<WeighingMode> wM, // WeighingMode
                                 System.Collections.ObjectModel.ObservableCollection<EnvironmentMode> eM, // EnvironmentMode
                                 System.Collections.ObjectModel.ObservableCollection<ValueRelease> vR, // ValueRelease
                                 System.Collections.ObjectModel.ObservableCollection<bool> aZ, // True -> auto-zero shall be switched off.
                                 System.Collections.ObjectModel.ObservableCollection<Readability> readability, // Readability
                                 CancellationToken cancellationToken,
                                 int index, // The index of specific profile to change, if withIndex is activated.
                                 bool withIndex = false); // Shall a specific profile be changed

        /// <summary>
        /// Sets the calibration and min weigh settings.
        /// </summary>
        /// <param name="certificateId">The certificate identifiers.</param>
        /// <param name="actCalibrationDate">The current calibration dates.</param>
        /// <param name="nextCalibrationDate">The next calibration dates.</param>
        /// <param name="smallestNetWeight">The smallest net weights in the selected unit.</param>
        /// <param name="smallestNetWeightUnit">The selected unit.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="index">The index. Only required if withIndex is true.</param>
        /// <param name="withIndex">If true the given index will be used to define which profile-data should be changed.</param>
        /// <returns></returns>
        Task SetCalibrationAndMinWeighSettings(System.Collections.ObjectModel.ObservableCollection<string> certificateId, // the CertificateIds for the methods in green
                                             System.Collections.ObjectModel.ObservableCollection<DateTime> actCalibrationDate, // the current CalibrationDates for the methods in green
                                             System.Collections.ObjectModel.ObservableCollection<DateTime> nextCalibrationDate, // the next CalibrationDates for the methods in green
                                             System.Collections.ObjectModel.ObservableCollection<decimal?> smallestNetWeight, // the smallest net weights
                                             Unit smallestNetWeightUnit, // selected unit
                                             CancellationToken cancellationToken,
                                             int index, // The index of specific profile to change, if withIndex is activated.
                                             bool withIndex = false); // Shall a specific profile be changed

        /// <summary>
        /// Gets the calibration and min weigh settings.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The certificateId, SmallestNetWeight, CalibrationSettings current, CalibrationDateNext, CalibrationDateNext and the SmallestNetWeightUnit.</returns>
        Task<System.Tuple<System.Collections.Generic.List<uint>, System.Collections.Generic.List<string>, System.Collections.Generic.List<System.DateTime>, System.Collections.Generic.List<System.DateTime>, System.Collections.Generic.List<System.Nullable<decimal>>, System.Collections.Generic.List<Unit>>> GetCalibrationAndMinWeighSettings(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the weighing modes (old).
        /// The method does add MinWeigh modes to the list.
        /// Some models deliver a combined Mode/Method list.
        /// Please use GetWeighingModesAsync() for them.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<System.Collections.Generic.IList<WeighingMode>> GetWeighingModesOldAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the environment modes (old).
        /// The method does add MinWeigh environment modes to the list.
        /// Some models deliver a combined Mode/Method list.
        /// Please use GetEnvironmentModesAsync() for them.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<System.Collections.Generic.IList<EnvironmentMode>> GetEnvironmentModesOldAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the value releases (old).
        /// Used if the balance does not implement MinWeigh releases.
        /// (Not all but some(?) models do not register MinWeigh release in their config not even the Flex-V.).
        /// Please use GetEnvironmentModesAsync() for such models.
        /// If in doubt: Use this method.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<System.Collections.Generic.IList<ValueRelease>> GetValueReleasesOldAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Sends the beep.
        /// </summary>
        /// <param name="variant">Beep type.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task Beep(int variant, CancellationToken cancellationToken);

        /// <summary>
        /// Sets the beep volume.
        /// </summary>
        /// <param name="volume">The volume. 0 (off) - 255 (loudest)</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task SetBeepVolume(int volume, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the beep volume.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<int> GetBeepVolume(CancellationToken cancellationToken);

        /// <summary>
        /// Returns the "SelectableAdjustmentConfiguration".
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<int> GetSelectableAdjustmentConfiguration(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the block seven value.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task<decimal> GetBlockSevenValue(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the block seven value
        /// </summary>
        /// <param name="blockSevenValues">The block seven value list (0, 1, 2, 3)</param>
        /// <param name="cancellationToken">The cancellation token</param>
        Task SetBlockSevenValuesAsync(System.Collections.Generic.List<double> blockSevenValues, CancellationToken cancellationToken);
    }
}
