/*
 * Edits a balance's service weighing settings as a one-item checklist activity. On activation it
 * requires the core to be in SimulationStreaming and reads type data from the balance. It decodes
 * the XP0348, XP0371 and XP0372 bit masks into the weighing modes, environment modes and value
 * releases the balance offers, and gets readabilities from XP0959. It then loads the stored
 * service profile and puts its current setting into each Selected collection. Finish saves the
 * entries at index 0 through the tolerance profile manager, and CreateRecord writes the entries at
 * SelectedTabIndex into a formatted record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditWeighingProfile;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using DataForLftBalances = PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditWeighingProfile.DataForLftBalances;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditServiceProfile
{
    public class EditServiceProfileActivity : ChecklistActivity
    {
        private readonly ICore _core;
        private ChecklistItem[] _items;
        private IRecordService _recordService;
        private readonly IToleranceProfileManager _toleranceProfileManager;
        private readonly ITypeDataStore _typeDataStore;
        private readonly IBalanceInfo _balanceInfo;
        private readonly ISicsClient _sicsClient;
        private readonly I14Reader _i14Reader;
        /// <summary>
        /// Backing field for SelectedTabIndex, which OnActivatedAsync sets back to 0 on every
        /// activation.
        /// </summary>
        private int selectedTabIndex;
        /// <summary>
        /// The four option lists hold what the balance offers. OnActivateAsync refills them, and
        /// each Get*List method clears and refills its property's own list instance in place.
        /// </summary>
        public IList<WeighingMode> WModes { get; set; } = new List<WeighingMode>();
        public IList<EnvironmentMode> EModes { get; set; } = new List<EnvironmentMode>();
        public IList<ValueRelease> VReleases { get; set; } = new List<ValueRelease>();
        public IList<Readability> ReadabilitiesList { get; set; } = new List<Readability>();
        /// <summary>
        /// Each Selected collection gets one entry per successful activation, copied from the
        /// loaded profile. Finish reads index 0, while CreateRecord and the view's converter read
        /// SelectedTabIndex.
        /// </summary>
        public ObservableCollection<WeighingMode> SelectedWModes { get; set; } = new ObservableCollection<WeighingMode>();
        public ObservableCollection<EnvironmentMode> SelectedEModes { get; set; } = new ObservableCollection<EnvironmentMode>();
        public ObservableCollection<ValueRelease> SelectedVReleases { get; set; } = new ObservableCollection<ValueRelease>();
        public ObservableCollection<Readability> SelectedReadabilities { get; set; } = new ObservableCollection<Readability>();
        public ObservableCollection<AutoZero> SelectedAutoZeroOnOff { get; set; } = new ObservableCollection<AutoZero>();

        /// <summary>
        /// Each read calls CreateOptions, which builds new option objects, so every read returns a
        /// separate array.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        public override string Name => MarcoPoloText.EditServiceProfileTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public EditServiceProfileActivity(
            IRecordService recordService,
            ICore core,
            IToleranceProfileManager toleranceProfileManager,
            ITypeDataStore typeDataStore,
            IBalanceInfo balanceInfo,
            I14Reader i14Reader,
            ISicsClient sicsClient
        )
            : base(ChecklistActivityState.FinishCancel, recordService)
        {
            _core = core;
            _toleranceProfileManager = toleranceProfileManager;
            _recordService = recordService;
            _typeDataStore = typeDataStore;
            _balanceInfo = balanceInfo;
            _sicsClient = sicsClient;
            _i14Reader = i14Reader;
        }

        /// <summary>
        /// Builds three options: Pass, Fail and N/A. Only N/A is preset as checked.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.NotApplicable,
                    IsChecked = true
                }
            };
        }

        /// <summary>
        /// Replaces the checklist with a single item that has empty texts and its own fresh option
        /// set, and does this before the base reset runs.
        /// </summary>
        protected override void OnReset()
        {
            var items = new List<ChecklistItem>
            {
                new ChecklistItem("", "", "", CreateOptions(), true),
            };
            _items = items.ToArray();
            base.OnReset();
        }

        protected override async Task OnCancelAsync()
        {
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Builds the setting from the first entry of each Selected collection, saves it, and only
        /// then lets the base finish. A failed save throws before base.Finish is reached.
        /// </summary>
        public override async Task Finish()
        {
            var weighingSetting = new WeighingSetting
            {
                AutoZero = SelectedAutoZeroOnOff[0],
                EnvironmentMode = SelectedEModes[0],
                Readability = SelectedReadabilities[0],
                ValueRelease = SelectedVReleases[0],
                // PreloadPercentage (bit 5 of "XP0348") has no "M01" code: the weighing mode the balance holds is written again.
                WeighingMode = SelectedWModes[0] == WeighingMode.PreloadPercentage ? _toleranceProfileManager.ServiceToleranceProfile.WeighingSetting.WeighingMode : SelectedWModes[0]
            };
            // The profile passed to the save is a fresh one with a default WeighingSetting. The
            // chosen values travel as the separate weighingSetting argument.
            IServiceToleranceProfile serviceToleranceProfile = new ServiceToleranceProfile(new WeighingSetting(), false);
            // The base activity's CancellationTokenSource supplies the token, so cancelling the
            // activity can stop the save.
            await _toleranceProfileManager.SaveServiceToleranceProfileAsync(serviceToleranceProfile, weighingSetting, CancellationTokenSource.Token);
            await base.Finish();
        }


        /// <summary>
        /// The setter raises a change notification under the property's own name, so bound views
        /// can re-read values that are indexed by it.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return selectedTabIndex;
            }
            set
            {
                selectedTabIndex = value;
                RaisePropertyChanged("SelectedTabIndex");
            }
        }

        /// <summary>
        /// Resets the tab to 0, so that the Selected collections, which hold one entry each after
        /// activation, are indexed in range. The state moves to ItemsInProgress before the base
        /// handler runs.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            SelectedTabIndex = 0;
            State = ChecklistActivityState.ItemsInProgress;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Nothing is read from the balance unless the core is in SimulationStreaming. In any
            // other state a ConnectionRequiredException stops the activation.
            if (_core.CoreState != CoreState.SimulationStreaming)
            {
                throw new ConnectionRequiredException();
            }

           

            // The balance data is fetched once for the TdeTslc element type. Each XP entry below
            // is then pulled out of that same result.
            var dataSet = new DataForLftBalances(_sicsClient, _typeDataStore, _balanceInfo, _i14Reader);
            var data = await dataSet.GetDataForLftBalances(TypeDataElementType.TdeTslc, cancellationToken);

            var xp348 = dataSet.GetIntDataFromXpEntry(data, "XP0348", 2);
            var xp371 = dataSet.GetIntDataFromXpEntry(data, "XP0371", 2);
            var xp372 = dataSet.GetIntDataFromXpEntry(data, "XP0372", 2);
            // Empties whatever list the property held, then points the property at the list built
            // from the XP0959 value.
            ReadabilitiesList?.Clear();
            ReadabilitiesList = Readabilities.GetReadabilities(dataSet.GetIntDataFromXpEntry(data, "XP0959", 2));

            // The Get*List methods clear and refill WModes, VReleases and EModes and return those
            // same lists. These assignments therefore leave each property holding the instance it
            // already had.
            WModes = GetWeighingModeList(xp348);
            VReleases = GetValueReleaseList(xp372);
            EModes = GetEnviromentModeList(xp371);

            

            // The Selected* collections get one entry each only when the stored profile loads. On
            // any exception they stay as they were and the error is passed on to the caller.
            try
            {
                // Loads the stored profile into ServiceToleranceProfile. Finish and CreateRecord
                // later read its weighing mode when PreloadPercentage is selected.
                await _toleranceProfileManager.LoadServiceProfile(cancellationToken);
                var  profile = _toleranceProfileManager.ServiceToleranceProfile;
                SelectedEModes.Add(profile.WeighingSetting.EnvironmentMode);
                SelectedWModes.Add(profile.WeighingSetting.WeighingMode);
                SelectedVReleases.Add(profile.WeighingSetting.ValueRelease);
                SelectedReadabilities.Add(profile.WeighingSetting.Readability);
                SelectedAutoZeroOnOff.Add(profile.WeighingSetting.AutoZero);
            }
            catch (Exception)
            {
                throw;
            }

            // The base activation runs only after the profile has loaded and the Selected
            // collections have been filled.
            await base.OnActivateAsync(cancellationToken);

            
        }

        /// <summary>
        /// Writes one record in order: start, then two titles and five rows, each row a label with
        /// a translated value, then the appended part and finish.
        /// </summary>
        protected override void CreateRecord()
        {
            // The record is named by the activity's full type name.
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "MarcoPolo:ServiceProfil" });
            result.AppendTitle(new Title { Key = "MarcoPolo:WeighingParameters" });
            // Each row shows the translated key of the selection at SelectedTabIndex (for PreloadPercentage the
            // weighing mode Finish saves instead). An index past the end of a collection throws here.
            result.AppendTableRow(
                new TableRow { Values = new[] { Text.Environment, LocalizationManager.Translate(SelectedEModes[SelectedTabIndex].GetKey()) } });
            result.AppendTableRow(
                new TableRow { Values = new[] { Text.WeighingMode, LocalizationManager.Translate((SelectedWModes[SelectedTabIndex] == WeighingMode.PreloadPercentage ? _toleranceProfileManager.ServiceToleranceProfile.WeighingSetting.WeighingMode : SelectedWModes[SelectedTabIndex]).GetKey()) } });
            result.AppendTableRow(
                new TableRow { Values = new[] { Text.ValueRelease, LocalizationManager.Translate(SelectedVReleases[SelectedTabIndex].GetKey()) } });
            result.AppendTableRow(
                new TableRow { Values = new[] { Text.Readability, LocalizationManager.Translate(SelectedReadabilities[SelectedTabIndex].GetKey()) } });
            result.AppendTableRow(
                new TableRow { Values = new[] { Text.ZeroDriftCompensation, LocalizationManager.Translate(SelectedAutoZeroOnOff[SelectedTabIndex].GetKey()) } });
            _recordService.AppendPart(result);

            _recordService.FinishRecord();
        }



        /// <summary>
        /// Decodes the XP0372 mask into value releases. The result is the VReleases list itself,
        /// cleared and refilled, not a new list.
        /// </summary>
        public IList<ValueRelease> GetValueReleaseList(int actValueReleases)
        {
            VReleases.Clear();
            // Only the low 8 bits survive the byte cast, and BitArray puts the least significant
            // bit at index 0. Example: 11 (binary 1011) sets bits 0, 1 and 3, giving VeryFast, Medium
            // and Reliably, as the SICS library reads bit k as "M29" k. Bits 5 to 7 have no case and add nothing.
            var bytes = new BitArray(new byte[] { (byte)actValueReleases });
            // A one-byte BitArray has 8 entries, so the loop visits bits 0 to 7. The list comes
            // out in bit order, lowest bit first.
            var bits = bytes.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            VReleases.Add(ValueRelease.VeryFast);
                            break;
                        case 1:
                            VReleases.Add(ValueRelease.Medium);
                            break;
                        case 2:
                            VReleases.Add(ValueRelease.Coarse);
                            break;
                        case 3:
                            VReleases.Add(ValueRelease.Reliably);
                            break;
                        case 4:
                            VReleases.Add(ValueRelease.QuickCheck);
                            break;
                    }
                }
            }
            return VReleases;
        }

        /// <summary>
        /// Decodes the XP0371 mask into environment modes. It clears and refills EModes in place
        /// and returns that list.
        /// </summary>
        public IList<EnvironmentMode> GetEnviromentModeList(int actEnviroments)
        {
            EModes.Clear();
            // Same bit decoding as the value releases. Bits 6 and 7 have no case and are skipped.
            // Example: 5 (binary 101) gives VeryStable and Standard, as the SICS library reads bit k as "M02" k.
            var bytes = new BitArray(new byte[] { (byte)actEnviroments });
            var bits = bytes.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i] == 1)
                {
                    switch (i)
                    {
                        case 0:  //bit 0
                            EModes.Add(EnvironmentMode.VeryStable);
                            break;
                        case 1: //bit 1
                            EModes.Add(EnvironmentMode.Stable);
                            break;
                        case 2: //bit 2
                            EModes.Add(EnvironmentMode.Standard);
                            break;
                        case 3:  //bit 3
                            EModes.Add(EnvironmentMode.Unstable);
                            break;
                        case 4: //bit 4
                            EModes.Add(EnvironmentMode.Fine);
                            break;
                        case 5: //bit 5
                            EModes.Add(EnvironmentMode.Remote);
                            break;
                    }
                }
            }
            return EModes;
        }	/// <summary>
            /// Convert the Bit representation of XP0348 WeighInMode to readable weigthing Mode- selection in list
            /// </summary>
            /// <param name="filters">Setting parameter</param>
        public IList<WeighingMode> GetWeighingModeList(int filters)
        {
            // Clears WModes and refills it in place. The returned value is that same list.
            WModes.Clear();
            // Same bit decoding as above. Example: 33 (bits 0 and 5) gives Direct and
            // PreloadPercentage. Bits 6 and 7 are ignored. Bits 0 to 4 are the modes the SICS library reads them
            // as ("M01" 0, 2, 1, 3, 4); bit 5 has no "M01" code.
            var bytes = new BitArray(new byte[] { (byte)filters });
            var bits = bytes.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            WModes.Add(WeighingMode.Direct);
                            break;
                        case 1:
                            WModes.Add(WeighingMode.Percentage);
                            break;
                        case 2:
                            WModes.Add(WeighingMode.FixedFilter);
                            break;
                        case 3:
                            WModes.Add(WeighingMode.PreloadCounting);
                            break;
                        case 4:
                            WModes.Add(WeighingMode.Formulation);
                            break;
                        // PreloadPercentage can be offered and selected, but Finish and
                        // CreateRecord put the profile's current weighing mode in its place.
                        case 5:
                            WModes.Add(WeighingMode.PreloadPercentage);
                            break;
                    }
                }
            }
            return WModes;
        }
    }


}
