/*
 * Keeps a local observable list of the balance's tolerance profiles and its service tolerance
 * profile in step with the device over the shared client. LoadToleranceProfiles first reads the
 * service profile and falls back to a shorter reply form without readability when that read yields
 * none. It then reads the profile list, updates entries by Id, adds new ones and removes those the
 * device no longer reports. The id list and the readability flag are state that the load methods
 * set and the response parsers read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ToleranceProfileManager : IToleranceProfileManager, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// ToleranceProfiles wraps this collection read-only. Only ProcessToleranceProfileItem adds
        /// to it and only LoadToleranceProfiles removes from it, so every item is a
        /// ToleranceProfile and the casts below hold.
        /// </summary>
        private readonly ObservableCollection<IToleranceProfile> _toleranceProfiles = new ObservableCollection<IToleranceProfile>();
        /// <summary>
        /// Holds the ids seen in the current list read; it is cleared at the start of a load and
        /// then used to drop profiles the device did not report.
        /// </summary>
        private readonly IList<UInt64> _updatedIds = new List<ulong>();
        /// <summary>
        /// When true, ProcessResponse expects the five-field service reply without readability
        /// instead of six fields.
        /// </summary>
        private bool _isReadabilityBlocked;

        public IServiceToleranceProfile ServiceToleranceProfile { get; private set; }
        public ReadOnlyObservableCollection<IToleranceProfile> ToleranceProfiles { get; }

        Logging.Logger Logger = new Logging.Logger();
        public ToleranceProfileManager(ISicsClient sicsClient)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
            ToleranceProfiles = new ReadOnlyObservableCollection<IToleranceProfile>(_toleranceProfiles);
        }

        public async Task SaveToleranceProfileAsync(IToleranceProfile toleranceProfile, CancellationToken cancellationToken)
        {
            if (toleranceProfile == null)
            {
                throw new ArgumentNullException(nameof(toleranceProfile));
            }

            // Arguments are sent in this order: id, name, calibration id, default flag as 1 or 0,
            // allowed-unit bitset, then the ids for weighing mode, environment, value release,
            // auto zero and readability. UpdateToleranceProfile reads fields 1 to 10 of a list
            // reply in the same order.
            var command = new StatusCommand(_sicsClient, "XM1071")
                .AddArgument(toleranceProfile.Id)
                .AddArgument(toleranceProfile.Name)
                .AddArgument(toleranceProfile.CalibrationId)
                .AddArgument(toleranceProfile.IsDefault ? 1 : 0)
                .AddArgument((UInt64)Converter.BitsetFromUnits(toleranceProfile.AllowedUnits))
                .AddArgument(Converter.IdFromWeighingMode(toleranceProfile.WeighingSetting.WeighingMode))
                .AddArgument(Converter.IdFromEnvironmentalCondition(toleranceProfile.WeighingSetting.EnvironmentMode))
                .AddArgument(Converter.IdFromWeighingValueRelease(toleranceProfile.WeighingSetting.ValueRelease))
                .AddArgument(Converter.IdFromAutoZeroState(toleranceProfile.WeighingSetting.AutoZero))
                .AddArgument(Converter.IdFromReadability(toleranceProfile.WeighingSetting.Readability));

            await command.ExecuteAsync(cancellationToken);
        }

        public async Task<bool> SaveToleranceProfileAsync(IToleranceProfileExtended toleranceProfileExtended, ICalibration calibration, WeighingSetting weighingSetting, IEnumerable<Unit> selectedUnits, bool isDefault, CancellationToken cancellationToken)
        {
            if (toleranceProfileExtended == null)
            {
                throw new ArgumentNullException(nameof(toleranceProfileExtended));
            }

            // A fresh profile is built instead of sending the one passed in, so only its Id and
            // NewToleranceProfileName are taken from it.
            var toleranceProfile = new ToleranceProfileExtended(toleranceProfileExtended.Id);
            toleranceProfile.AllowedUnits = selectedUnits;
            toleranceProfile.Name = toleranceProfileExtended.NewToleranceProfileName;
            toleranceProfile.IsDefault = isDefault;
            // With a calibration, its id and weighing setting are sent. Without one, calibration
            // id 0 is sent with the given weighingSetting, which must then be non-null because its
            // members are read for the arguments.
            if (calibration != null)
            {
                toleranceProfile.CalibrationId = calibration.Id;
                toleranceProfile.WeighingSetting = calibration.WeighingSetting;
            }
            else
            {
                toleranceProfile.CalibrationId = 0;
                toleranceProfile.WeighingSetting = weighingSetting;
            }

            var command = new StatusCommand(_sicsClient, "XM1071")
                .AddArgument(toleranceProfile.Id)
                .AddArgument(toleranceProfile.Name)
                .AddArgument(toleranceProfile.CalibrationId)
                .AddArgument(toleranceProfile.IsDefault ? 1 : 0)
                .AddArgument((UInt64)Converter.BitsetFromUnits(toleranceProfile.AllowedUnits))
                .AddArgument(Converter.IdFromWeighingMode(toleranceProfile.WeighingSetting.WeighingMode))
                .AddArgument(Converter.IdFromEnvironmentalCondition(toleranceProfile.WeighingSetting.EnvironmentMode))
                .AddArgument(Converter.IdFromWeighingValueRelease(toleranceProfile.WeighingSetting.ValueRelease))
                .AddArgument(Converter.IdFromAutoZeroState(toleranceProfile.WeighingSetting.AutoZero))
                .AddArgument(Converter.IdFromReadability(toleranceProfile.WeighingSetting.Readability));
            try
            {
                await command.ExecuteAsync(cancellationToken);
            }
            catch (Exception exception)
            {

                // A CommandFailedException is reported as false, and any other exception
                // propagates.
                if (exception is CommandFailedException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
            return true;
        }

        public async Task LoadToleranceProfiles(CancellationToken cancellationToken)
        {
            // Clearing first means that only ids from this load's list read count when stale
            // profiles are removed.
            _updatedIds.Clear();

            try
            {
                var serviceToleranceProfileRead = new SingleReadCommand<IServiceToleranceProfile>(_sicsClient, ProcessResponse, "XM1084");
                ServiceToleranceProfile = await serviceToleranceProfileRead.ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                ServiceToleranceProfile = null;
            }

            // The profile is still null here if XM1084 raised a syntax error or returned none, and
            // in that case the XM1077 form is tried.
            if(ServiceToleranceProfile == null)
            {
                // The flag is set before the fallback read so that ProcessResponse parses the
                // reply as five fields. A syntax error here is only logged, and
                // ServiceToleranceProfile stays null.
                _isReadabilityBlocked = true;
                try
                {
                    var serviceToleranceProfileRead = new SingleReadCommand<IServiceToleranceProfile>(_sicsClient, ProcessResponse, "XM1077");
                    ServiceToleranceProfile = await serviceToleranceProfileRead.ExecuteAsync(cancellationToken);
                }
                catch(SyntaxErrorException exception)
                {
                    Logger.Error(exception);
                }
            }

            // Each item of the list reply goes to ProcessToleranceProfileItem, which updates or
            // adds a profile and records its id.
            var toleranceProfileRead = new ListReadCommand(_sicsClient, ProcessToleranceProfileItem, "XM1071");
            await toleranceProfileRead.ExecuteAsync(cancellationToken);

            // ToList takes a snapshot of the stale entries first, because removing from the
            // collection while enumerating it would throw. Example: local ids 1, 2 and 3 with a
            // reply that lists 1 and 3 leave only 1 and 3.
            foreach (var toleranceProfile in _toleranceProfiles.Where(toleranceProfile => !_updatedIds.Contains(((ToleranceProfile)toleranceProfile).Id)).ToList())
            {
                _toleranceProfiles.Remove(toleranceProfile);
            }
        }

        public async Task LoadServiceProfile(CancellationToken cancellationToken)
        {
            // Clears the id list as LoadToleranceProfiles does, but reads only XM1084, parsed with
            // the readability flag that the last full load left.
            _updatedIds.Clear();

            var command = new SingleReadCommand<IServiceToleranceProfile>(_sicsClient, ProcessResponse, "XM1084");
            ServiceToleranceProfile = await command.ExecuteAsync(cancellationToken);
        }

        private IServiceToleranceProfile ProcessResponse(IReadOnlyList<string> data)
        {
            // Field 0 is not read. Fields 1 to 4 hold the mode, environment, value release and
            // auto zero ids, and field 5 holds the readability id when readability is not blocked.
            // A blocked reply of five fields leaves Readability as a new WeighingSetting has it.
            int dataCount = 6;
            if(_isReadabilityBlocked)
            {
                dataCount = 5;
            }

            // Any other field count throws ResponseParsingException, and a non-numeric field
            // throws from Int32.Parse instead.
            if (data.Count != dataCount)
            {
                throw new ResponseParsingException();
            }

            var weighingSetting = new WeighingSetting();
            weighingSetting.WeighingMode = Converter.WeighingModeFromId(Int32.Parse(data[1]));

            weighingSetting.EnvironmentMode = Converter.EnvironmentalConditionFromId(Int32.Parse(data[2]));
            weighingSetting.ValueRelease = Converter.WeighingValueReleaseFromId(Int32.Parse(data[3]));
            weighingSetting.AutoZero = Converter.AutoZeroStateFromId(Int32.Parse(data[4]));
            if(!_isReadabilityBlocked)
            {
                weighingSetting.Readability = Converter.ReadabilityFromId(Int32.Parse(data[5]));
            }
            
            return new ServiceToleranceProfile(weighingSetting, _isReadabilityBlocked);
        }

        private void ProcessToleranceProfileItem(IReadOnlyList<string> data)
        {
            // A list item must have 11 fields. A lone "A" field is skipped without error, and any
            // other count throws.
            if (data.Count != 11)
            {
                if (data.Count == 1 && data[0] == "A")
                {
                    return;
                }
                throw new ResponseParsingException();
            }

            var id = UInt64.Parse(data[1]);
            // The id is recorded for profiles that already exist as well, so LoadToleranceProfiles
            // keeps them.
            _updatedIds.Add(id);

            var isExisting = false;
            // The first profile with a matching Id is updated in place, so existing instances are
            // reused rather than replaced.
            foreach (var toleranceProfile in _toleranceProfiles)
            {
                if (((ToleranceProfile)toleranceProfile).Id == id)
                {
                    UpdateToleranceProfile((ToleranceProfile)toleranceProfile, data);
                    isExisting = true;
                    break;
                }
            }

            if (!isExisting)
            {
                _toleranceProfiles.Add(CreateToleranceProfile(data));
            }
        }

        private ToleranceProfile CreateToleranceProfile(IReadOnlyList<string> data)
        {
            var toleranceProfile = new ToleranceProfile(UInt64.Parse(data[1]));
            UpdateToleranceProfile(toleranceProfile, data);

            return toleranceProfile;
        }

        private void UpdateToleranceProfile(ToleranceProfile toleranceProfile, IReadOnlyList<string> data)
        {
            toleranceProfile.Name = data[2];
            toleranceProfile.CalibrationId = UInt64.Parse(data[3]);
            // Only a value of exactly 1 marks the profile as default.
            toleranceProfile.IsDefault = Byte.Parse(data[4]) == 1;

            toleranceProfile.AllowedUnits = Converter.UnitsFromBitset(UInt32.Parse(data[5]));

            // These lines write members of the existing WeighingSetting, so they bypass the
            // WeighingSetting setter of ToleranceProfile.
            toleranceProfile.WeighingSetting.WeighingMode = Converter.WeighingModeFromId(Int32.Parse(data[6]));
            toleranceProfile.WeighingSetting.EnvironmentMode = Converter.EnvironmentalConditionFromId(Int32.Parse(data[7]));
            toleranceProfile.WeighingSetting.ValueRelease = Converter.WeighingValueReleaseFromId(Int32.Parse(data[8]));
            toleranceProfile.WeighingSetting.AutoZero = Converter.AutoZeroStateFromId(Int32.Parse(data[9]));
            toleranceProfile.WeighingSetting.Readability = Converter.ReadabilityFromId(Int32.Parse(data[10]));

            // This reset comes last because the setters above mark the profile modified, and a
            // profile just filled from the device should show no pending edits.
            toleranceProfile.IsModified = false;
        }

        public async Task SaveServiceToleranceProfileAsync(IServiceToleranceProfile serviceToleranceProfile, WeighingSetting weighingSetting, CancellationToken cancellationToken)
        {
            if (serviceToleranceProfile == null)
            {
                throw new ArgumentNullException(nameof(serviceToleranceProfile));
            }

            string command;

            // The profile's own flag picks the command: XM1077 sends four setting ids without
            // readability, and XM1084 adds readability as a fifth. weighingSetting must be
            // non-null because its members are read for the arguments.
            if (serviceToleranceProfile.IsReadabilityBlocked)
            {
                command = "XM1077";
                var statusCommand = new StatusCommand(_sicsClient, command)
                .AddArgument(Converter.IdFromWeighingMode(weighingSetting.WeighingMode))
                .AddArgument(Converter.IdFromEnvironmentalCondition(weighingSetting.EnvironmentMode))
                .AddArgument(Converter.IdFromWeighingValueRelease(weighingSetting.ValueRelease))
                .AddArgument(Converter.IdFromAutoZeroState(weighingSetting.AutoZero));
                await statusCommand.ExecuteAsync(cancellationToken);
            }
            else
            {
                command = "XM1084";
                var statusCommand = new StatusCommand(_sicsClient, command)
                    .AddArgument(Converter.IdFromWeighingMode(weighingSetting.WeighingMode))
                    .AddArgument(Converter.IdFromEnvironmentalCondition(weighingSetting.EnvironmentMode))
                    .AddArgument(Converter.IdFromWeighingValueRelease(weighingSetting.ValueRelease))
                    .AddArgument(Converter.IdFromAutoZeroState(weighingSetting.AutoZero))
                    .AddArgument(Converter.IdFromReadability(weighingSetting.Readability));
                await statusCommand.ExecuteAsync(cancellationToken);
            }
        }

        public IToleranceProfile CreateNewToleranceProfile()
        {
            // Returns a profile with Id 0 and a fresh WeighingSetting; it is not added to
            // ToleranceProfiles.
            return new ToleranceProfile(0);
        }

        public IToleranceProfileExtended CreateNewToleranceProfileExtended()
        {
            return new ToleranceProfileExtended(0);
        }

        public void GenerateToleranceProfilesExtended(ReadOnlyObservableCollection<IToleranceProfile> srcToleranceProfiles, ObservableCollection<IToleranceProfileExtended> destToleranceProfiles)
        {
            // A null source returns without touching the destination. A null destination is
            // tolerated, and the loop then runs without adding anything.
            if (srcToleranceProfiles == null)
            {
                return;
            }

            destToleranceProfiles?.Clear();
            foreach (var itemOld in srcToleranceProfiles)
            {
                // Each copy ends with IsModified true, because the Name setter always marks it.
                var newItem = new ToleranceProfileExtended(itemOld.Id);
                newItem.AllowedUnits = itemOld.AllowedUnits;
                newItem.CalibrationId = itemOld.CalibrationId;
                newItem.IsDefault = itemOld.IsDefault;
                newItem.Name = itemOld.Name;
                newItem.WeighingSetting = itemOld.WeighingSetting;
                destToleranceProfiles?.Add(newItem);
            }
        }

        public async Task<bool> DeleteToleranceProfileAsync(IToleranceProfile serviceToleranceProfile, CancellationToken cancellationToken)
        {
            if (serviceToleranceProfile == null)
            {
                throw new ArgumentNullException(nameof(serviceToleranceProfile));
            }

            var command = new StatusCommand(_sicsClient, "XM1072")
                .AddArgument(serviceToleranceProfile.Id);

            try
            {
                await command.ExecuteAsync(cancellationToken);
            }
            catch (Exception exception)
            {

                // As with saving, a CommandFailedException becomes false and anything else
                // propagates. ToleranceProfiles is not changed here, so the deleted entry is
                // dropped only by a later load.
                if (exception is CommandFailedException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
            return true;
        }
    }
}
