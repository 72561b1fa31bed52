/*
 * Answers remote device-identity and weight-indication requests by reading a balance and a weight
 * provider, and implements a second contract whose members derived classes must supply. Each V1
 * request raises RequestInProgress, clears ErrorText, queries the instrument and then resets the
 * flag. It then appends a Request with the outcome status to Requests, unless the failure maps
 * straight to a 1300 or 1500 fault. If ErrorText is set, the request ends in a FaultException
 * carrying that code. Successful replies carry a SHA-256 hex hash built from model, serial number,
 * unit and manufacturer.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DirectConnect.v2;
using PRIRONOR.Calralio.Sics;
using IDirectConnectServiceV1 = PRIRONOR.Calralio.DirectConnect.v1.IDirectConnectService;
using ConnectedDeviceObject = PRIRONOR.Calralio.DirectConnect.v1.ConnectedDeviceObject;
using IndicationObject = PRIRONOR.Calralio.DirectConnect.v1.IndicationObject;
using LevelStatus = PRIRONOR.Calralio.DirectConnect.v1.LevelStatus;

namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    public class DirectConnectService : ObservableObject, IDirectConnectServiceV1, IDirectConnectServiceV2
    {
        protected readonly IBalance _balance;
        protected readonly IWeightProvider _weightProvider;
        protected readonly CancellationToken _cancellationToken;
        private bool _requestInProgress;
        /// <summary>
        /// Seconds GetIndicationObject keeps polling for a stable sample before it gives up with
        /// 1200.
        /// </summary>
        protected const int StableWeightTimeout = 45;
        /// <summary>
        /// Seconds after the first over- or underload sample; a later over- or underload sample
        /// past this span ends the wait with 1255 or 1250.
        /// </summary>
        protected const int OverUnderloadTimeout = 2;
        /// <summary>
        /// These codes become the FaultException message; the catch blocks and loop below show
        /// which failure sets each one.
        /// </summary>
        protected const string error1100 = "1100";
        protected const string error1200 = "1200";
        protected const string error1250 = "1250";
        protected const string error1255 = "1255";
        protected const string error1260 = "1260";
        protected const string error1300 = "1300";
        protected const string error1500 = "1500";

        /// <summary>
        /// Empty means the current request succeeded; each V1 method resets it at its start and
        /// compares it to string.Empty afterwards.
        /// </summary>
        public string ErrorText { get; set; }
        public bool RequestInProgress
        {
            get => _requestInProgress;
            set
            {
                _requestInProgress = value;
                RaisePropertyChanged(nameof(RequestInProgress));
            }
        }


        /// <summary>
        /// Grows by one entry for each V1 request that reaches the logging step, with the status it
        /// ended in.
        /// </summary>
        public ObservableCollection<Request> Requests { get; } = new ObservableCollection<Request>();


        public DirectConnectService(IBalance balance, IWeightProvider weightProvider, CancellationToken cancellationToken)
        {
            _balance = balance;
            _weightProvider = weightProvider;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// With this constructor the balance and weight provider stay null, so the base
        /// GetConnectedDeviceObject and GetIndicationObject hit the catch-all and fault with 1500
        /// unless a derived class overrides them.
        /// </summary>
        public DirectConnectService(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }


        //Implementation-methods for v1.IDirectConnectService
        #region IDirectConnectService-methods

        public Task<string> GetManufacturerAsync()
        {
            // Fixed text, unlike GetConnectedDeviceObject, which reads the manufacturer from the
            // balance.
            return Task.FromResult("Synerex Alnolor");
        }

        public virtual async Task<ConnectedDeviceObject> GetConnectedDeviceObject()
        {
            RequestInProgress = true;
            RequestStatus status = RequestStatus.RequestAnswered;
            ErrorText = string.Empty;

            string serialNumber = string.Empty;
            string manufacturer = string.Empty;
            string modelName = string.Empty;
            string unitOfMeasure = string.Empty;

            try
            {
                serialNumber = await _balance.GetSerialNumberAsync(_cancellationToken);
                manufacturer = await _balance.GetManufacturerAsync(_cancellationToken);
                modelName = await _balance.GetModelNameAsync(_cancellationToken);
                // The weight sample is read only to get the display unit's abbreviation.
                var weightSample = await _weightProvider.GetCurrentWeight(_cancellationToken);
                unitOfMeasure = weightSample.DisplayUnit.LocaleInvariantAbbreviation();
            }
            catch (TimeoutException)
            {
                status = RequestStatus.InstrumentTimeout;
                ErrorText = error1200;
            }
            catch (ConnectorException)
            {
                status = RequestStatus.InstrumentNotConnected;
                ErrorText = error1100;
            }
            catch (Exception)
            {
                // Any other failure faults at once with 1500 and skips the Requests entry below.
                throw new FaultException(error1500);
            }
            finally
            {
                RequestInProgress = false;
            }

            // Logged after finally, so timeout and not-connected outcomes are recorded before the
            // fault is thrown.
            Requests.Add(new Request(DateTime.Now, RequestedService.ConnectedDeviceObject, status));

            if (ErrorText != string.Empty)
            {
                throw new FaultException(ErrorText);
            }

            // The four fields are joined without separators in this order, so the hash changes if
            // the order changes.
            var deviceObject = new ConnectedDeviceObject
            {
                DeviceHashcode = GetHashValue(modelName + serialNumber + unitOfMeasure + manufacturer),
                SerialNumber = serialNumber,
                Manufacturer = manufacturer,
                ModelName = modelName,
                UnitOfMeasure = unitOfMeasure
            };

            return deviceObject;
        }

        public virtual async Task<IndicationObject> GetIndicationObject()
        {
            RequestInProgress = true;
            RequestStatus status = RequestStatus.RequestAnswered;
            InclinationState inclinationState = InclinationState.SensorNotAvailable;

            ErrorText = string.Empty;

            string serialNumber = string.Empty;
            string manufacturer = string.Empty;
            string modelName = string.Empty;
            string unitOfMeasure = string.Empty;
            ErrorText = string.Empty;

            IWeightSample weightSample = null;

            try
            {
                // Stays null until the first over- or underload sample and is not reset when a
                // later sample is back in range.
                DateTime? loadRangeChangeDateTime = null;
                DateTime startDateTime = DateTime.Now;

                // Polls the provider until a sample is stable or one of the checks below sets
                // ErrorText.
                do
                {
                    weightSample = await _weightProvider.GetCurrentWeight(_cancellationToken);

                    // Inclination is queried inside the loop only when the sample has no load
                    // range, and an out-of-limits state stops polling at once with 1260.
                    if (weightSample.LoadRange == LoadRange.IsNotAvailable)
                    {
                        inclinationState = await _balance.GetInclinationState(_cancellationToken);

                        if (inclinationState == InclinationState.OutsideLimits)
                        {
                            status = RequestStatus.InstrumentNotLeveled;
                            ErrorText = error1260;
                            break;
                        }
                    }

                    if (weightSample.LoadRange == LoadRange.Overload || weightSample.LoadRange == LoadRange.Underload)
                    {
                        // Example: overload at t=0 stores the time, overload again at t=1 s does
                        // nothing, overload at t=2.5 s exceeds 2 s and sets InstrumentOverload
                        // with 1255, ending the loop.
                        if (loadRangeChangeDateTime == null)
                        {
                            loadRangeChangeDateTime = DateTime.Now;
                        }
                        //Scale is in the same load range (overload or underload) for the time span of OverUnderloadTimeout - therefore we return an error state
                        else if ((DateTime.Now - loadRangeChangeDateTime.Value).TotalSeconds > OverUnderloadTimeout)
                        {
                            status = weightSample.LoadRange == LoadRange.Overload
                                ? RequestStatus.InstrumentOverload
                                : RequestStatus.InstrumentUnderload;
                            ErrorText = weightSample.LoadRange == LoadRange.Overload ? error1255 : error1250;
                        }
                    }

                    // Checked once per sample after it is read, so the total wait can exceed 45 s
                    // by the duration of one read.
                    if ((DateTime.Now - startDateTime).TotalSeconds > StableWeightTimeout)
                    {
                        status = RequestStatus.InstrumentTimeout;
                        ErrorText = error1200;
                    }
                } while (!weightSample.IsStable && ErrorText == string.Empty);


                // On success everything is read again, so the returned value, unit and stability
                // come from this fresh sample rather than from the stable one in the loop.
                if (ErrorText == string.Empty)
                {
                    serialNumber = await _balance.GetSerialNumberAsync(_cancellationToken);
                    manufacturer = await _balance.GetManufacturerAsync(_cancellationToken);
                    modelName = await _balance.GetModelNameAsync(_cancellationToken);
                    weightSample = await _weightProvider.GetCurrentWeight(_cancellationToken);
                    unitOfMeasure = weightSample.DisplayUnit.LocaleInvariantAbbreviation();
                    inclinationState = await _balance.GetInclinationState(_cancellationToken);
                    // An over- or underload here only changes the logged status and does not set
                    // ErrorText, so the reply is still returned.
                    status = weightSample.LoadRange == LoadRange.Overload ? RequestStatus.InstrumentOverload :
                        weightSample.LoadRange == LoadRange.Underload ? RequestStatus.InstrumentUnderload : RequestStatus.RequestAnswered;
                }
            }
            catch (CommandFailedException)
            {
                // Command, syntax and parsing failures fault with 1300 immediately and are not
                // added to Requests.
                throw new FaultException(error1300);
            }
            catch (TimeoutException)
            {
                // A timeout thrown by a call is reported the same way as the 45 s polling timeout.
                status = RequestStatus.InstrumentTimeout;
                ErrorText = error1200;
            }
            catch (SyntaxErrorException)
            {
                throw new FaultException(error1300);
            }
            catch (ResponseParsingException)
            {
                throw new FaultException(error1300);
            }
            catch (ConnectorException)
            {
                status = RequestStatus.InstrumentNotConnected;
                ErrorText = error1100;
            }
            catch (Exception)
            {
                throw new FaultException(error1500);
            }
            finally
            {
                RequestInProgress = false;
            }

            Requests.Add(new Request(DateTime.Now, RequestedService.GetIndicationObject, status));

            if (ErrorText != string.Empty)
            {
                throw new FaultException(ErrorText);
            }

            // Built only on success, where weightSample is non-null, so LevelStatus follows the
            // last inclination query: WithinLimits gives Leveled, SensorNotAvailable gives
            // NotAvailable, anything else gives NotLeveled.
            var indicationObject = new IndicationObject
            {
                DeviceHashcode = GetHashValue(modelName + serialNumber + unitOfMeasure + manufacturer),
                IndicationValue = weightSample?.Reading?.OriginalValue,
                IndicationUnit = weightSample?.DisplayUnit.LocaleInvariantAbbreviation(),
                LevelStatus = weightSample == null
                    ? LevelStatus.NotAvailable
                    : inclinationState == InclinationState.WithinLimits ? LevelStatus.Leveled :
                    inclinationState == InclinationState.SensorNotAvailable ? LevelStatus.NotAvailable : LevelStatus.NotLeveled,
                StabilityIndicator = weightSample != null && weightSample.IsStable
            };

            return indicationObject;
        }
        #endregion


        //Local methods
        #region steinaline-methods

        protected string GetHashValue(string stringInput)
        {
            // Produces 64 lowercase hex characters, two per byte of the 32-byte SHA-256 digest.
            using (var hash = SHA256.Create())
            {
                byte[] sha256Bytes = hash.ComputeHash(Encoding.UTF8.GetBytes(stringInput));

                var sb = new StringBuilder();

                foreach (var @byte in sha256Bytes)
                {
                    sb.Append(@byte.ToString("x2"));
                }

                return sb.ToString();
            }
        }

        protected string GetSHA256Value(string stringInput)
        {
            using (var hash = SHA256.Create())
            {
                // Same digest as GetHashValue, but BitConverter emits uppercase pairs joined by
                // dashes, so removing the dashes gives 64 uppercase characters.
                return BitConverter.ToString(hash.ComputeHash(Encoding.UTF8.GetBytes(stringInput))).Replace("-", "");
            }
        }
        #endregion


        //Implementation-methods for v2.IDirectConnectServiceV2 (provided by derived classes)
        #region IDirectConnectServiceV2-methods

        public virtual Task<MiracalMessageReply> GetTestLoadConfiguration(MiracalConfigParam configurationObject)
        {
            // Every V2 member throws NotSupportedException unless a derived class overrides it.
            throw new NotSupportedException();
        }

        public virtual Task<MiracalMessageReply> GetElectricalConfiguration(MiracalConfigParam configurationObject)
        {
            throw new NotSupportedException();
        }

        public virtual Task<TestOrderMessageReply> SendTestOrder(TestOrderMessage testOrder)
        {
            throw new NotSupportedException();
        }

        public virtual Task<MiracalMessageReply> DiscardTestOrder(SingleStringParam testOrder)
        {
            throw new NotSupportedException();
        }

        public virtual Task<MiracalMessageReply> GetTestResults(MiracalTestResultMessageInput testResult)
        {
            throw new NotSupportedException();
        }

        public virtual Task<PingReplyObject> Ping()
        {
            throw new NotSupportedException();
        }

        public virtual Task<TestOrderMessageReply> SendTestOrderEx(TestOrderMessageEx testOrder)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
