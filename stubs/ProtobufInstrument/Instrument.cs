// Stands in for an instrument that speaks the protobuf device protocol of ServiceInterface. It keeps
// a session, the service mode, an in-memory file system, its properties and method runs, and
// computes every answer from the requests it is sent.
namespace ProtobufInstrument
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Threading.Tasks;

    using Evteto;
    using Google.Protobuf;

    public class Instrument
    {
        private const int ChunkSize = 4096;

        private readonly object _lock = new object();
        private readonly Dictionary<uint, MethodRun> _runs = new Dictionary<uint, MethodRun>();
        private readonly Dictionary<uint, OpenFile> _openFiles = new Dictionary<uint, OpenFile>();
        private ByteString _token;
        private uint _lastHandle;

        public Instrument(MInstrumentInfo info)
        {
            Info = info;
            foreach (EFilesystem fileSystem in Enum.GetValues(typeof(EFilesystem)))
            {
                Files[fileSystem] = new Dictionary<string, byte[]>();
            }
        }

        public MInstrumentInfo Info { get; }

        public IDictionary<string, MProperty> Properties { get; } = new Dictionary<string, MProperty>();

        public IDictionary<EFilesystem, IDictionary<string, byte[]>> Files { get; } =
            new Dictionary<EFilesystem, IDictionary<string, byte[]>>();

        /// <summary>
        /// The user in service mode, or null.
        /// </summary>
        public string ServiceUser { get; private set; }

        public IList<string> SoftwareUpdates { get; } = new List<string>();

        /// <summary>
        /// What a method does: gets the method name and comment, returns the result files it writes
        /// to the results file system. None when not set.
        /// </summary>
        public Func<string, string, IDictionary<string, byte[]>> MethodWork { get; set; }

        /// <summary>
        /// How long a method runs, in milliseconds: seconds, as an instrument's method does, far longer than the program
        /// takes to follow a run it started (it takes the run's notifications only once the start has returned).
        /// </summary>
        public int MethodDuration { get; set; } = 3000;

        /// <summary>
        /// Every how many milliseconds of a run the instrument notifies that the method is running;
        /// it does not when 0 (it only notifies the end).
        /// </summary>
        public int RunningNotificationInterval { get; set; }

        /// <summary>
        /// Raised for each notification the instrument sends, e.g. when a method ends.
        /// </summary>
        public event Action<MNotification> Notify;

        public MResponse Answer(MRequest request)
        {
            var response = new MResponse { Id = request.Id };
            lock (_lock)
            {
                switch (request.PayloadCase)
                {
                    case MRequest.PayloadOneofCase.Opensessionrequest:
                        var session = new byte[16];
                        new Random().NextBytes(session);
                        _token = ByteString.CopyFrom(SessionToken(session));
                        response.Opensessionresponse = new MOpenSessionResponse { Session = ByteString.CopyFrom(session), Success = true };
                        break;
                    case MRequest.PayloadOneofCase.Closesessionrequest:
                        var closed = IsSession(request.Closesessionrequest.Session);
                        if (closed)
                        {
                            _token = null;
                            ServiceUser = null;
                        }
                        response.Closesessionresponse = new MCloseSessionResponse { Success = closed };
                        break;
                    case MRequest.PayloadOneofCase.Enterservicerequest:
                        var entered = IsSession(request.Enterservicerequest.Session) && request.Enterservicerequest.Username.Length > 0;
                        if (entered)
                        {
                            ServiceUser = request.Enterservicerequest.Username;
                        }
                        response.Enterserviceresponse = new MEnterServiceResponse { Success = entered };
                        break;
                    case MRequest.PayloadOneofCase.Leaveservicerequest:
                        var left = IsSession(request.Leaveservicerequest.Session) && ServiceUser != null;
                        if (left)
                        {
                            ServiceUser = null;
                        }
                        response.Leaveserviceresponse = new MLeaveServiceResponse { Success = left };
                        break;
                    case MRequest.PayloadOneofCase.Getinstrumentinforequest:
                        response.Getinstrumentinforesponse = new MGetInstrumentInfoResponse { Info = Info.Clone(), Success = true };
                        break;
                    case MRequest.PayloadOneofCase.Executemethodrequest:
                        var execute = request.Executemethodrequest;
                        response.Executemethodresponse = new MExecuteMethodResponse { Success = IsSession(execute.Session) };
                        if (response.Executemethodresponse.Success)
                        {
                            response.Executemethodresponse.Handle = Start(execute.Method, execute.Comment);
                        }
                        break;
                    case MRequest.PayloadOneofCase.Getmethodstaterequest:
                        var stateRun = Run(request.Getmethodstaterequest.Handle);
                        response.Getmethodstateresponse = new MGetMethodStateResponse { Success = stateRun != null, State = stateRun?.State ?? EMethodState.KNull };
                        break;
                    case MRequest.PayloadOneofCase.Getmethoderrorequest:
                        var errorRun = Run(request.Getmethoderrorequest.Handle);
                        response.Getmethoderrorresponse = new MGetMethodErrorResponse { Success = errorRun != null, Error = errorRun?.Error ?? EMethodError.KNoError };
                        break;
                    case MRequest.PayloadOneofCase.Getmethodresultsrequest:
                        var resultRun = Run(request.Getmethodresultsrequest.Handle);
                        response.Getmethodresultsresponse = new MGetMethodResultsResponse { Success = resultRun != null };
                        response.Getmethodresultsresponse.Results.AddRange(resultRun?.Results ?? Enumerable.Empty<string>());
                        break;
                    case MRequest.PayloadOneofCase.Cancelmethodrequest:
                        var cancelRun = Run(request.Cancelmethodrequest.Handle);
                        // Cancelling a run that has ended already is granted and changes nothing.
                        var cancelled = cancelRun != null;
                        if (cancelled && cancelRun.State == EMethodState.KRunning)
                        {
                            End(request.Cancelmethodrequest.Handle, cancelRun, EMethodError.KAborded);
                        }
                        response.Cancelmethodresponse = new MCancelMethodResponse { Success = cancelled };
                        break;
                    case MRequest.PayloadOneofCase.Cleanupmethodrequest:
                        response.Cleanupmethodresponse = new MCleanupMethodResponse { Success = _runs.Remove(request.Cleanupmethodrequest.Handle) };
                        break;
                    case MRequest.PayloadOneofCase.Openfilerequest:
                        response.Openfileresponse = Open(request.Openfilerequest);
                        break;
                    case MRequest.PayloadOneofCase.Readfilerequest:
                        response.Readfileresponse = Read(request.Readfilerequest.Handle);
                        break;
                    case MRequest.PayloadOneofCase.Writefilerequest:
                        var writeFile = File(request.Writefilerequest.Handle, true);
                        writeFile?.Content.Write(request.Writefilerequest.Buffer.ToByteArray(), 0, request.Writefilerequest.Buffer.Length);
                        response.Writefileresponse = new MWriteFileResponse { Success = writeFile != null };
                        break;
                    case MRequest.PayloadOneofCase.Closefilerequest:
                        response.Closefileresponse = new MCloseFileResponse { Success = Close(request.Closefilerequest.Handle) };
                        break;
                    case MRequest.PayloadOneofCase.Getlistoffilesrequest:
                        var list = request.Getlistoffilesrequest;
                        response.Getlistoffilesresponse = new MGetListOfFilesResponse { Success = IsSession(list.Session) };
                        if (response.Getlistoffilesresponse.Success)
                        {
                            response.Getlistoffilesresponse.Filenames.AddRange(Files[list.Filesystem].Keys);
                        }
                        break;
                    case MRequest.PayloadOneofCase.Deletefilerequest:
                        var delete = request.Deletefilerequest;
                        response.Deletefileresponse = new MDeleteFileResponse { Success = IsSession(delete.Session) && Files[delete.Filesystem].Remove(delete.Filename) };
                        break;
                    case MRequest.PayloadOneofCase.Backuprequest:
                        var backup = request.Backuprequest;
                        response.Backupresponse = new MBackupResponse { Success = IsSession(backup.Session) };
                        if (response.Backupresponse.Success)
                        {
                            Files[backup.Filesystem][backup.Filename] = Backup();
                        }
                        break;
                    case MRequest.PayloadOneofCase.Restorerequest:
                        var restore = request.Restorerequest;
                        response.Restoreresponse = new MRestoreResponse
                        {
                            Success = IsSession(restore.Session)
                                      && Files[restore.Filesystem].TryGetValue(restore.Filename, out var configuration)
                                      && Restore(configuration)
                        };
                        break;
                    case MRequest.PayloadOneofCase.Getpropertyrequest:
                        var get = request.Getpropertyrequest;
                        response.Getpropertyresponse = new MGetPropertyResponse
                        {
                            Success = IsSession(get.Session) && Properties.ContainsKey(get.Path),
                        };
                        if (response.Getpropertyresponse.Success)
                        {
                            response.Getpropertyresponse.Property = Properties[get.Path].Clone();
                        }
                        break;
                    case MRequest.PayloadOneofCase.Setpropertyrequest:
                        var set = request.Setpropertyrequest;
                        response.Setpropertyresponse = new MSetPropertyResponse
                        {
                            Success = IsSession(set.Session) && Set(set.Path, set.Property)
                        };
                        break;
                    case MRequest.PayloadOneofCase.Getlistofpropertiesrequest:
                        response.Getlistofpropertiesrespose = new MGetListOfPropertiesRespose { Success = IsSession(request.Getlistofpropertiesrequest.Session) };
                        if (response.Getlistofpropertiesrespose.Success)
                        {
                            response.Getlistofpropertiesrespose.Properties.AddRange(Properties.Keys);
                        }
                        break;
                    case MRequest.PayloadOneofCase.Startsoftwareupdaterequest:
                        var update = request.Startsoftwareupdaterequest;
                        var found = IsSession(update.Session) && Files.Values.Any(files => files.ContainsKey(update.Filename));
                        if (found)
                        {
                            SoftwareUpdates.Add(update.Filename);
                        }
                        response.Startsoftwareupdateresponse = new MStartSoftwareUpdateResponse { Success = found };
                        break;
                    case MRequest.PayloadOneofCase.Pingrequest:
                        response.Pingresponse = new MPingResponse { Success = true };
                        break;
                }
            }

            return response;
        }

        /// <summary>
        /// The token the tool sends back: MD5 of the session followed by four zero bytes, as
        /// lower-case hex characters.
        /// </summary>
        private static byte[] SessionToken(byte[] session)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(session.Concat(new byte[4]).ToArray());
                return System.Text.Encoding.ASCII.GetBytes(string.Concat(hash.Select(b => b.ToString("x2"))));
            }
        }

        private bool IsSession(ByteString token)
        {
            return _token != null && _token.Equals(token);
        }

        private uint Start(string method, string comment)
        {
            var handle = ++_lastHandle;
            var run = new MethodRun { State = EMethodState.KRunning };
            _runs[handle] = run;
            NotifyRunning(handle, run);
            Task.Delay(MethodDuration).ContinueWith(_ =>
            {
                var results = MethodWork?.Invoke(method, comment) ?? new Dictionary<string, byte[]>();
                lock (_lock)
                {
                    if (run.State != EMethodState.KRunning)
                    {
                        return;
                    }

                    foreach (var result in results)
                    {
                        Files[EFilesystem.KResults][result.Key] = result.Value;
                        run.Results.Add(result.Key);
                    }

                    End(handle, run, EMethodError.KNoError);
                }
            });
            return handle;
        }

        private void NotifyRunning(uint handle, MethodRun run)
        {
            if (RunningNotificationInterval <= 0)
            {
                return;
            }

            Task.Delay(RunningNotificationInterval).ContinueWith(_ =>
            {
                lock (_lock)
                {
                    if (run.State != EMethodState.KRunning)
                    {
                        return;
                    }

                    Notify?.Invoke(new MNotification { Methodstate = new MNotifyMethodState { Handle = handle, State = run.State } });
                }

                NotifyRunning(handle, run);
            });
        }

        private void End(uint handle, MethodRun run, EMethodError error)
        {
            run.State = EMethodState.KDone;
            run.Error = error;
            Notify?.Invoke(new MNotification { Methodstate = new MNotifyMethodState { Handle = handle, State = run.State } });
        }

        private MethodRun Run(uint handle)
        {
            _runs.TryGetValue(handle, out var run);
            return run;
        }

        private MOpenFileResponse Open(MOpenFileRequest request)
        {
            var files = Files[request.Filesystem];
            var reading = request.Attribute == MOpenFileRequest.Types.AttributType.Read;
            if (!IsSession(request.Session) || (reading && !files.ContainsKey(request.Filename)))
            {
                return new MOpenFileResponse { Success = false };
            }

            var handle = ++_lastHandle;
            _openFiles[handle] = new OpenFile
            {
                Files = files,
                Name = request.Filename,
                Writing = !reading,
                Content = reading ? new MemoryStream(files[request.Filename]) : new MemoryStream()
            };
            return new MOpenFileResponse { Handle = handle, Success = true };
        }

        private MReadFileResponse Read(uint handle)
        {
            var file = File(handle, false);
            if (file == null)
            {
                return new MReadFileResponse { Success = false };
            }

            var buffer = new byte[ChunkSize];
            var count = file.Content.Read(buffer, 0, buffer.Length);
            return new MReadFileResponse { Buffer = ByteString.CopyFrom(buffer, 0, count), Success = true };
        }

        private OpenFile File(uint handle, bool writing)
        {
            _openFiles.TryGetValue(handle, out var file);
            return file != null && file.Writing == writing ? file : null;
        }

        private bool Close(uint handle)
        {
            if (!_openFiles.TryGetValue(handle, out var file))
            {
                return false;
            }

            if (file.Writing)
            {
                file.Files[file.Name] = file.Content.ToArray();
            }

            _openFiles.Remove(handle);
            return true;
        }

        /// <summary>
        /// Only a property that exists can be set, and only with a value of its own type.
        /// </summary>
        protected virtual bool Set(string path, MProperty value)
        {
            if (value == null || !Properties.TryGetValue(path, out var current) || current.ValueTypeCase != value.ValueTypeCase)
            {
                return false;
            }

            Properties[path] = value.Clone();
            return true;
        }

        /// <summary>
        /// The configuration file holds every property as a length-delimited set-property request.
        /// </summary>
        private byte[] Backup()
        {
            using (var stream = new MemoryStream())
            {
                foreach (var property in Properties)
                {
                    new MSetPropertyRequest { Path = property.Key, Property = property.Value }.WriteDelimitedTo(stream);
                }

                return stream.ToArray();
            }
        }

        private bool Restore(byte[] configuration)
        {
            var stream = new MemoryStream(configuration);
            var restored = new List<MSetPropertyRequest>();
            try
            {
                while (stream.Position < stream.Length)
                {
                    restored.Add(MSetPropertyRequest.Parser.ParseDelimitedFrom(stream));
                }
            }
            catch (InvalidProtocolBufferException)
            {
                return false;
            }

            return restored.All(property => Set(property.Path, property.Property));
        }

        private class MethodRun
        {
            public EMethodState State { get; set; }

            public EMethodError Error { get; set; }

            public List<string> Results { get; } = new List<string>();
        }

        private class OpenFile
        {
            public IDictionary<string, byte[]> Files { get; set; }

            public string Name { get; set; }

            public bool Writing { get; set; }

            public MemoryStream Content { get; set; }
        }
    }
}
