/*
 * Keeps an eight-character request code and derives a response code from it, the device serial
 * number and an access level computed from the session user's skills. After that it writes a
 * record of all three when finished. The state starts at EnterRequestCode, the enum's default
 * value. GenerateResponseCode moves it to ReadyToFinish, and Finish moves it to Finished. Finish
 * writes the record before it changes the state and raises completion. State, RequestCode and
 * ResponseCode raise PropertyChanged only when the new value differs from the old one.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;
using System;
using System.Linq;

namespace PRIRONOR.Calralio.Checkweigher.Authentication
{
    public class AuthenticationActivity : BaseActivity
    {
        public override string Name => Checkweigher.Properties.CheckweigherText.AuthenticationCodeTitle;

        public AuthenticationState State
        {
            get => _state;
            private set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public string SerialNumber => _core.Context.DsmDevice.SerialNumber;

        public string RequestCode
        {
            get => _requestCode;
            set
            {
                // The length must be exactly CodeLength, 8. A 7-character value fails here, a
                // 9-character value fails below, and both messages show 8.
                if (value.Length < CodeLength)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMinCharacters,
                        CodeLength));
                }

                if (value.Length > CodeLength)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters,
                        CodeLength));
                }

                
                // The response code is computed only as a validity check and then discarded. Any
                // exception becomes an ArgumentException, so _requestCode keeps its previous
                // value.
                try
                {
                    Authenticator.CreateResponseCode(value, _core.Context.DsmDevice.SerialNumber, _accessLevel);
                }
                catch (Exception)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionInputNotValid));
                }

                if (value != _requestCode)
                {
                    _requestCode = value;

                    RaisePropertyChanged(nameof(RequestCode));
                }
            }
        }

        public string ResponseCode
        {
            get => _responseCode;
            private set
            {
                if (value != _responseCode)
                {
                    _responseCode = value;
                    RaisePropertyChanged(nameof(ResponseCode));
                }
            }
        }

        public void GenerateResponseCode()
        {
            // Uses the stored RequestCode, so a code must have passed the setter's checks before
            // this call; the initial value is an empty string.
            ResponseCode = Authenticator.CreateResponseCode(RequestCode, _core.Context.DsmDevice.SerialNumber, _accessLevel);
            State = AuthenticationState.ReadyToFinish;
        }

        public void Finish()
        {
            // The record is written first, so the RecordService has the request and response codes
            // before listeners learn of completion.
            CreateRecord();
            State = AuthenticationState.Finished;
            RaiseCompleted();
        }

        /// <summary>
        /// Builds one formatted part with a title and three keyed parameters. It then opens, fills
        /// and closes a record under this type's full name, in that order.
        /// </summary>
        protected void CreateRecord()
        {
            var result = new FormattedResult();
            result.AppendTitle(new Title() { Key = Name });
            result.AppendParameter(new Parameter() { Key = "Base:SerialNumber", Value = SerialNumber });
            result.AppendParameter(new Parameter() { Key = "Checkweigher:AccessRequestCode", Value = RequestCode });
            result.AppendParameter(new Parameter() { Key = "Checkweigher:AuthenticationCode", Value = ResponseCode });
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }

        public AuthenticationActivity(ICore core, Record.IRecordService recordService)
        {
            _core = core;
            _recordService = recordService;
            // The access level is computed once here, so skill changes after construction do not
            // affect the generated codes.
            _accessLevel = AccessLevelHelper.AccessLevelForDsmSkills(_core.Session.User.Skills.ToArray());
        }

        protected readonly Record.IRecordService _recordService;
        private AuthenticationState _state;
        private const int CodeLength = 8;
        private string _requestCode = "";
        private string _responseCode = "";
        private readonly ICore _core;
        private readonly AccessLevel _accessLevel;
    }
}
